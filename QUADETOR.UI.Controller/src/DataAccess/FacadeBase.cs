using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.Controller;
using QUADETOR.UI.Controller.Configuration;
using QUADETOR.UI.Controller.DataAccess.DB;
using QUADETOR.UI.Controller.Share;

namespace QUADETOR.UI.Controller.DataAccess
{
    /// <summary>
    /// Передает запросы на изменение / запросы на извлечение уровню доступа. 
    /// Отделяет уровень UI от знания деталей уровня доступа.
    /// </summary>
    public class FacadeBase
    {
        /// <summary>
        /// Shared by every facade instance, because the field is static. Once it is set, Globals is
        /// no longer consulted.
        /// </summary>
        static string _databaseFilePath;
        User _user;
        
        //============================================================================================================
        // D E F A U L T       C O N S T R U C T O R
        //============================================================================================================
        public FacadeBase()
        {}
        //============================================================================================================
        // C O N S T R U C T O R
        //============================================================================================================
        public FacadeBase(User user)
        {
            // The user is only stored here. Facades built with the default constructor have a null
            // CurrentUser.
            _user = user;
        }


        //============================================================================================================
        // P U B L I C    P R O P E R T I E S
        //============================================================================================================
        public static string DatabaseFilePath
        {
            // Reads Globals only while the field is null, so a value assigned through the setter
            // takes precedence. Assigning null makes the next read fall back to Globals again.
            get
            {
                // Lazy initialization.
                if (_databaseFilePath == null)
                    _databaseFilePath = Globals.DatabaseFilePath;
                return _databaseFilePath;
            }
            set
            {
                _databaseFilePath = value;
            }
        }

        //============================================================================================================
        // P R O T E C T E D    P R O P E R T I E S
        //============================================================================================================
        protected User CurrentUser
        {
            get
            {
                return _user;
            }
            set
            {
                _user = value;
            }
        }
    }
}
