/*
 * Keeps per-user preferences in UserPreference.config inside the ConfigFiles folder, read and
 * written as XML through Serializer. Load supplies a default instance when nothing can be read,
 * and Save overwrites the file with the current values. Globals.UserPreference caches the single
 * instance it loads.
 */
using System;

using QUADETOR.Shared.Serialization;
using QUADETOR.UI.Controller.Share;

namespace QUADETOR.UI.Controller.Configuration
{
    public class UserPreference
    {
        #region Externally useable constants

        public const String FILENAME = "UserPreference.config";

        #endregion

        #region Accessors

        public String Username
        {
            get { return _username; }
            set { _username = value; }
        }

        public TimeOffsetKind OnDutyOffset
        {
            get { return _onDutyOffset; }
            set { _onDutyOffset = value; }
        }

        public TimeOffsetKind OffDutyOffset
        {
            get { return _offDutyOffset; }
            set { _offDutyOffset = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Never returns null: when the serializer gives nothing back, an instance with default
        /// values is returned. That fallback is not saved until Save is called.
        /// </summary>
        public static UserPreference Load()
        {
            Serializer<UserPreference> serializer = new Serializer<UserPreference>(Globals.CONFIG_FILE_DIRECTORY, SerializationMode.Xml);
            UserPreference userPref = serializer.Load(UserPreference.FILENAME);

            if (userPref == null)
            {
                userPref = new UserPreference();
            }

            return userPref;
        }

        /// <summary>
        /// Writes every property of this instance to the same file name that Load reads.
        /// </summary>
        public void Save()
        {
            Serializer<UserPreference> serializer = new Serializer<UserPreference>(Globals.CONFIG_FILE_DIRECTORY, SerializationMode.Xml);

            serializer.Save(this, UserPreference.FILENAME);
        }

        #endregion

        #region Variables

        private String _username;

        /// <summary>
        /// Both offsets start at TimeOffsetKind.Now until changed or loaded from the file.
        /// </summary>
        private TimeOffsetKind _onDutyOffset = TimeOffsetKind.Now;
        private TimeOffsetKind _offDutyOffset = TimeOffsetKind.Now;
        #endregion
    }
}
