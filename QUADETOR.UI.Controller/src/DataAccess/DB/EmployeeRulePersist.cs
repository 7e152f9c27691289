/*
 * Loads and saves the signed-in employee's hours-of-service rule settings in a SQL Server Compact
 * EmployeeRule table, on top of PersistBase. FetchForUser binds the current user's employee id
 * through AddSelectParms and hands the command to the base ExecuteFetch, which uses
 * CreateEntityFrom to build the entity from the row. Saves go through AddSaveParms, with the
 * insert or update text that the base class reads from the overridden properties. The list of
 * additional rulesets is kept in one text column as comma-separated enum integers; AddSaveParms
 * writes that list and CreateEntityFrom parses it back. AddMigrationSaveParms fills the same
 * insert parameters from a reader over an older database and gives default values to columns the
 * source build lacks.
 */
using System;
using System.Data.SqlServerCe;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.Controller.Share;
using System.Text;

namespace QUADETOR.UI.Controller.DataAccess.DB
{
    /// <summary>
    /// An ADO.NET implementation of the persistence mechanism for an EmployeeRule
    /// </summary>
    internal class EmployeeRulePersist : PersistBase<EmployeeRule>
    {
        #region SQL Strings

        /// <summary>
        /// Returns every column, since CreateEntityFrom reads each field by column name; rows are
        /// filtered by employee id, not by key.
        /// </summary>
        private const string SQL_SELECT_COMMAND = "select * from EmployeeRule where EmployeeId=@employeeId";
        /// <summary>
        /// Returns only the [Key] of the employee's row; the update below finds its row by that key
        /// rather than by employee id.
        /// </summary>
        private const string SQL_SELECT_PRIMARYKEY_COMMAND = "select [Key] from EmployeeRule where EmployeeId=@employeeId";
        /// <summary>
        /// Rewrites every column of the row whose [Key] matches, EmployeeId included; the parameter
        /// names match those AddSaveParms adds, so a column added here needs a parameter there too.
        /// </summary>
        private const string SQL_UPDATE_COMMAND = @"update EmployeeRule set 
EmployeeId=@employeeId, 
Distance=@distance, 
Minutes=@minutes, 
TimezoneType=@timezoneType, 
RulesetType=@rulesetType, 
DriverType=@driverType, 
Is34HourReset=@is34HourReset, 
IsShortHaulException=@isShortHaulException, 
AdditionalRulesets=@additionalRulesets, 
IntCDRuleset=@intCDRuleset, 
IntUSRuleset=@intUSRuleset , 
IsHaulingExplosivesAllowed=@isHaulingExplosivesAllowed, 
IsHaulingExplosivesDefault=@isHaulingExplosivesDefault 
 where [Key]=@key";

        /// <summary>
        /// Uses the same thirteen columns and parameter names as the update, minus the key;
        /// AddMigrationSaveParms also supplies all thirteen parameters, so both must change
        /// together with this text.
        /// </summary>
        private const string SQL_INSERT_COMMAND = @"insert into EmployeeRule( 
EmployeeId, 
Distance, 
Minutes, 
TimezoneType, 
RulesetType, 
DriverType, 
Is34HourReset, 
IsShortHaulException, 
AdditionalRulesets, 
IntCDRuleset, 
IntUSRuleset, 
IsHaulingExplosivesAllowed, 
IsHaulingExplosivesDefault 
) 
 values(
@employeeId, 
@distance, 
@minutes, 
@timezoneType, 
@rulesetType, 
@driverType, 
@is34HourReset, 
@isShortHaulException, 
@additionalRulesets, 
@intCDRuleset, 
@intUSRuleset , 
@isHaulingExplosivesAllowed, 
@isHaulingExplosivesDefault 
) ";

        #endregion

        #region Constructor
        /// <summary>
        /// Passes the user to PersistBase; this class reads the employee id only through
        /// CurrentUser.Credentials.
        /// </summary>
        public EmployeeRulePersist(User user)
            : base(user)
        {
        }

        #endregion


         /// <summary>
        /// Fetches the employee rules for the identified employee.
        /// </summary>
        /// <returns>EmployeeRule</returns>
        public EmployeeRule FetchForUser()
        {
            // Stays null, and is returned as null, when ExecuteFetch throws and HandleException
            // returns instead of rethrowing; the finally block closes the command in every case.
            EmployeeRule obj = null;
            SqlCeCommand command = null;
            try
            {
                command = this.CreateCommand();
                command.CommandText = SQL_SELECT_COMMAND;

                // Binds @employeeId from the current user's credentials, so no argument is needed
                // to identify the employee.
                this.AddSelectParms(command);
                obj = this.ExecuteFetch(command);

            }
            catch (SqlCeException e)
            {
                this.HandleException(e, command);
            }
            catch (Exception e)
            {
                this.HandleException(e, command);
            }
            finally
            {
                this.CloseCommand(command);
            }
            return obj;
        }

        /// <summary>
        /// Creates a new <cref>EmployeeRule</cref> object from the SqlDataReader.
        /// </summary>
        /// <param name="reader">The SqlDataReader to create the new object from</param>
        /// <returns>A new <cref>EmployeeRule</cref> object</returns>
        protected override EmployeeRule CreateEntityFrom(SqlCeDataReader reader)
        {
            // The base builds the entity first, and the lines below add the EmployeeRule fields;
            // each ReadValue call carries its own fallback, such as 0.5 for distance, 10 for
            // minutes or US70Hour for the ruleset type.
            EmployeeRule obj = base.CreateEntityFrom(reader);
            // Now fill in the fields specific for the sub class.
            obj.PrimaryKey = this.ReadValue(reader, "key", -1);
            obj.DrivingStartDistanceMiles = this.ReadValue(reader, "distance", (decimal)0.5);
            obj.DrivingStopTimeMinutes = this.ReadValue(reader, "minutes", 10);
            // Enum columns are stored as integers, so each is read as an int with the enum default
            // cast to int, then cast back to the enum.
            obj.HomeTerminalTimeZone = (TimeZoneEnum)this.ReadValue(reader, "timezoneType", (int)TimeZoneEnum.CentralStandardTime);
            obj.DriverType = (DriverTypeEnum)this.ReadValue(reader, "driverType", (int)DriverTypeEnum.PropertyCarrying);
            obj.RulesetTypeEnum = (RuleSetTypeEnum)this.ReadValue(reader, "rulesetType", (int)RuleSetTypeEnum.US70Hour);
            obj.Is34HourResetAllowed = this.ReadValue(reader, "is34HourReset", false);
            obj.IsShortHaulException = this.ReadValue(reader, "IsShortHaulException", false);
            obj.IsHaulingExplosivesAllowed = this.ReadValue(reader, "isHaulingExplosivesAllowed", false);
            obj.IsHaulingExplosivesDefault = this.ReadValue(reader, "isHaulingExplosivesDefault", false);

            // Stored as comma-separated integers with a trailing comma, as AddSaveParms writes
            // them; null or empty means there are no additional rulesets.
            string addlRulesets = this.ReadValue(reader, "AdditionalRulesets", (string)null);

            if (!string.IsNullOrEmpty(addlRulesets))
            {
                string[] rulesets = addlRulesets.Split(',');
                foreach (string rs in rulesets)
                {
                    // Skips the empty piece that the trailing comma leaves: "3,7," splits into
                    // "3", "7" and "", which gives two rulesets.
                    if (string.IsNullOrEmpty(rs))
                    {
                        continue;
                    }
                    // A piece that is not a number makes Convert.ToInt32 throw; the integer is
                    // cast to the enum without a range check.
                    RuleSetTypeEnum enumType = (RuleSetTypeEnum)System.Convert.ToInt32(rs);
                    obj.AddRuleset(enumType);
                }
            }

            // Both international rulesets fall back to RuleSetTypeEnum.Null, the same value
            // AddMigrationSaveParms stores for older builds.
            obj.InternationalCDRuleset = (RuleSetTypeEnum)this.ReadValue(reader, "intCDRuleset", (int)RuleSetTypeEnum.Null);
            obj.InternationalUSRuleset = (RuleSetTypeEnum)this.ReadValue(reader, "intUSRuleset", (int)RuleSetTypeEnum.Null);
            
            return obj;
        }

        /// <summary>
        /// Adds the select parameters to the provided command.
        /// </summary>
        /// <param name="command">The command to add the parameters to</param>
        protected override void AddSelectParms(SqlCeCommand command)
        {
            // Declared as String, matching the text employee id taken from the user's credentials.
            this.AddParm(command, "@employeeId", System.Data.DbType.String, this.CurrentUser.Credentials.EmployeeId);
        }

        /// <summary>
        /// Adds the save parameters to the provided command.
        /// </summary>
        /// <param name="command">The command to add the parameters to</param>
        /// <param name="obj">The object being saved</param>
        protected override void AddSaveParms(SqlCeCommand command, EmployeeRule obj)
        {
            // Base parameters are added first; the employee id comes from the current user and not
            // from obj, so a save always ties the row to the signed-in employee.
            base.AddSaveParms(command, obj);
            this.AddParm(command, "@employeeId", System.Data.DbType.String, CurrentUser.Credentials.EmployeeId);
            this.AddParm(command, "@distance", System.Data.DbType.Decimal, obj.DrivingStartDistanceMiles);
            this.AddParm(command, "@minutes", System.Data.DbType.Int32, obj.DrivingStopTimeMinutes);
            // Enums go in as Int32 parameters, the same integers that CreateEntityFrom casts back.
            this.AddParm(command, "@timezoneType", System.Data.DbType.Int32, obj.HomeTerminalTimeZone);
            this.AddParm(command, "@rulesetType", System.Data.DbType.Int32, obj.RulesetTypeEnum);
            this.AddParm(command, "@driverType", System.Data.DbType.Int32, obj.DriverType);
            this.AddParm(command, "@is34HourReset", System.Data.DbType.Boolean, obj.Is34HourResetAllowed);
            this.AddParm(command, "@isShortHaulException", System.Data.DbType.Boolean, obj.IsShortHaulException);
            this.AddParm(command, "@isHaulingExplosivesAllowed", System.Data.DbType.Boolean, obj.IsHaulingExplosivesAllowed);
            this.AddParm(command, "@isHaulingExplosivesDefault", System.Data.DbType.Boolean, obj.IsHaulingExplosivesDefault);

            string addlRulesets = null;
            // A null or empty AdditionalRulesets array saves a null column, which CreateEntityFrom
            // reads back as no additional rulesets.
            if (obj.AdditionalRulesets != null && obj.AdditionalRulesets.Length > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (RuleSetTypeEnum rs in obj.AdditionalRulesets)
                {
                    sb.Append((int)rs);
                    // Every value, including the last, is followed by a comma, so rulesets 3 and 7
                    // become "3,7,".
                    sb.Append(",");
                }
                addlRulesets = sb.ToString();
            }

            this.AddParm(command, "@additionalRulesets", System.Data.DbType.String, addlRulesets);
            this.AddParm(command, "@intCDRuleset", System.Data.DbType.Int32, obj.InternationalCDRuleset);
            this.AddParm(command, "@intUSRuleset", System.Data.DbType.Int32, obj.InternationalUSRuleset);
        }

        /// <summary>
        /// Builds the insert parameters for copying one EmployeeRule row out of an older database.
        /// The first eight columns always come from the reader; the later ones come from it only
        /// when currentVersion.Build is above the given threshold, and otherwise take fixed
        /// defaults.
        /// </summary>
        public void AddMigrationSaveParms(SqlCeCommand command, SqlCeDataReader reader, Version currentVersion, Version destinationVersion)
        {
            this.AddParm(command, "employeeId", System.Data.DbType.Guid, reader);
            this.AddParm(command, "distance", System.Data.DbType.Decimal, reader);
            this.AddParm(command, "minutes", System.Data.DbType.Int32, reader);
            this.AddParm(command, "timezoneType", System.Data.DbType.Int32, reader);
            this.AddParm(command, "rulesetType", System.Data.DbType.Int32, reader);
            this.AddParm(command, "driverType", System.Data.DbType.Int32, reader);
            this.AddParm(command, "is34HourReset", System.Data.DbType.Boolean, reader);
            this.AddParm(command, "isShortHaulException", System.Data.DbType.Boolean, reader);

            // At build 3352 or lower the additional rulesets column is not read and null is
            // stored, which reads back as no additional rulesets.
            if (currentVersion.Build > 3352)
            {
                this.AddParm(command, "additionalRulesets", System.Data.DbType.String, reader);
            }
            else
            {
                this.AddParm(command, "@additionalRulesets", System.Data.DbType.String, System.DBNull.Value);
            }

            // At build 3490 or lower both international rulesets are stored as
            // RuleSetTypeEnum.Null, the same default that CreateEntityFrom uses.
            if (currentVersion.Build > 3490)
            {
                this.AddParm(command, "intCDRuleset", System.Data.DbType.Int32, reader);
                this.AddParm(command, "intUSRuleset", System.Data.DbType.Int32, reader);
            }
            else
            {
                this.AddParm(command, "@intCDRuleset", System.Data.DbType.Int32, RuleSetTypeEnum.Null);
                this.AddParm(command, "@intUSRuleset", System.Data.DbType.Int32, RuleSetTypeEnum.Null);
            }

            // At build 4800 or lower both explosives flags are stored as false, matching the read
            // defaults.
            if (currentVersion.Build > 4800)
            {
                this.AddParm(command, "isHaulingExplosivesAllowed", System.Data.DbType.Boolean, reader);
                this.AddParm(command, "isHaulingExplosivesDefault", System.Data.DbType.Boolean, reader);
            }
            else
            {
                this.AddParm(command, "@isHaulingExplosivesAllowed", System.Data.DbType.Boolean, false);
                this.AddParm(command, "@isHaulingExplosivesDefault", System.Data.DbType.Boolean, false);
            }
        }


        /// <summary>
        /// Returns the InsertCommand text.
        /// </summary>
        public override string PublicInsertCommand
        {
            // Returns the same insert text as InsertCommand but is public, so a caller that fills
            // parameters through AddMigrationSaveParms can pair the two.
            get { return SQL_INSERT_COMMAND; }
        }

        #region Properties that return the sql strings

        /// <summary>
        /// Specified SQL command
        /// </summary>
        protected override string SelectPrimaryKeyCommand
        {
            get { return SQL_SELECT_PRIMARYKEY_COMMAND; }
        }

        /// <summary>
        /// Specified SQL command
        /// </summary>
        protected override string InsertCommand
        {
            get { return SQL_INSERT_COMMAND; }
        }
        /// <summary>
        /// Specified SQL command
        /// </summary>
        protected override String UpdateCommand
        {
            get { return SQL_UPDATE_COMMAND; }
        }
        #endregion
    }
}
