using System;

using QUADETOR.UI.Controller.DataAccess.DB;
using QUADETOR.UI.Controller.Configuration;

using QUADETOR.UI.Controller.Share;
using QUADETOR.UI.Controller.Utility;

using QUADETOR.Shared.ProxyData;

using System.ServiceModel;

namespace QUADETOR.UI.Controller.DataAccess
{
    /// <summary>
    /// Class wil be responsible for performing data access methods for
    /// user related functions
    /// </summary>    
    public class UserFacade : FacadeBase
    {
        public UserFacade(User user)
            : base(user)
        { }

        /// <summary>
        /// fetch login credentials matching this username
        /// </summary>
        public LoginCredentials Fetch(string userName)
        {
            UserPersist persist = new UserPersist(CurrentUser);
            return persist.Fetch(userName);
        }

        /// <summary>
        /// save this set of login credentials
        /// </summary>
        public void Save(LoginCredentials loginCredentials)
        {
            UserPersist persist = new UserPersist(CurrentUser);
            persist.Save(loginCredentials);
        }

        /// <summary>
        /// set the current user's last logout timestamp, and save to persistence
        /// </summary>
        public void Logout()
        {
            // Stored in UTC, matching the Utc-named property that UserPersist writes as NULL when
            // it is MinValue.
            CurrentUser.Credentials.LastLogoutTimestampUtc = DateTime.UtcNow;
            Save(CurrentUser.Credentials);
        }


	/// <summary>
        /// authenticate against the locally stored login.  When the password matches,
        /// the last login timestamp is updated and saved.
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <returns>the matching login credentials; null: invalid credentials</returns>
        public LoginCredentials IsAuthenticated(string username, string password)
        {
            // An unknown user name yields null, the same result as a wrong password.
            LoginCredentials login = Fetch(username);

	    if (login != null)
	    {
		// This is an exact, case-sensitive string match against the stored value.
		if (login.Password == password)
		{
		    login.LastLoginTimestampUtc = DateTime.UtcNow;
		    // The login timestamp is saved only on a match; a failed attempt writes nothing.
		    Save(login);
		}
		else
		{
		    login = null;
		}
	    }

	    return login;
        }
    } // public class UserFacade
}
