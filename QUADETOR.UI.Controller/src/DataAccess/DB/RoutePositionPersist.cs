/*
 * Stores GPS route positions in the RoutePosition table of a SQL Server Compact database, while
 * inherited PersistBase helpers run the commands through the SQL text and parameter hooks this
 * class overrides. New rows are inserted as unsubmitted. FetchAllUnsubmitted reads the rows not
 * yet sent, and MarkAsSubmitted sets IsSubmitted on each row once it has been sent. Purging
 * removes only submitted rows that are older than a cutoff. Any update through UpdateCommand sets
 * IsSubmitted back to 0, so a re-saved position is picked up again. AddMigrationSaveParms pairs
 * with PublicInsertCommand to insert rows read from an existing database, depending on its build.
 */
using System;
using System.Collections.Generic;


using System.Data;
using System.Data.SqlServerCe;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.Controller.Share;

namespace QUADETOR.UI.Controller.DataAccess.DB
{
    #region RoutePositionPersist

    internal class RoutePositionPersist : PersistBase<RoutePosition>
    {
        #region Constants

        private const string SQL_SELECT_COMMAND = "select * from [RoutePosition] where EobrSerialNumber=@eobrSerialNumber";

        /// <summary>
        /// The serial number and GPS timestamp together identify a row for this key lookup, which
        /// reaches the base class through SelectPrimaryKeyCommand.
        /// </summary>
        private const string SQL_SELECT_PRIMARYKEY_COMMAND = "select [Key] from [RoutePosition] where EobrSerialNumber=@eobrSerialNumber and GpsTimestamp=@gpsTimestamp";

        /// <summary>
        /// Has no serial number filter, so it returns unsubmitted rows of every EOBR.
        /// </summary>
        private const string SQL_SELECT_UNSUBMITTED_COMMAND = "select * from [RoutePosition] where IsSubmitted=0";

        private const string SQL_UPDATE_COMMAND =
           "update [RoutePosition] set " +
             "EobrId=@eobrId, " +
             "EobrSerialNumber=@eobrSerialNumber, " +
             "GpsTimestamp=@gpsTimestamp, " +
             "GpsLatitude=@gpsLatitude, " +
             "GpsLongitude=@gpsLongitude, " +
             "Odometer=@odometer, " +
             "IsSubmitted=0 " +
             "where [Key]=@key";

        private const string SQL_UPDATE_SUBMITTED_COMMAND =
          "update [RoutePosition] set " +
            "IsSubmitted=1 " +
            "where [Key]=@key";

        /// <summary>
        /// New positions always start unsubmitted, because IsSubmitted is the literal 0 rather than
        /// a parameter.
        /// </summary>
        private const string SQL_INSERT_COMMAND = "insert into [RoutePosition](" +
                                           "EobrId, " +
                                           "EobrSerialNumber, " +
                                           "GpsTimestamp, " +
                                           "GpsLatitude, " +
                                           "GpsLongitude, " +
                                           "Odometer, " +
                                           "IsSubmitted" +
                                           ") values(" +
                                           "@eobrId, " +
                                           "@eobrSerialNumber, " +
                                           "@gpsTimestamp, " +
                                           "@gpsLatitude, " +
                                           "@gpsLongitude, " +
                                           "@odometer, " +
                                           "0" +
                                           ") ";
        /// <summary>
        /// Same columns as the normal insert, but IsSubmitted comes from a parameter, so an
        /// inserted row can keep the flag it had in its source.
        /// </summary>
        private const string SQL_PUBLICINSERT_COMMAND = "insert into [RoutePosition](" +
                                           "EobrId, " +
                                           "EobrSerialNumber, " +
                                           "GpsTimestamp, " +
                                           "GpsLatitude, " +
                                           "GpsLongitude, " +
                                           "Odometer, " +
                                           "IsSubmitted" +
                                           ") values(" +
                                           "@eobrId, " +
                                           "@eobrSerialNumber, " +
                                           "@gpsTimestamp, " +
                                           "@gpsLatitude, " +
                                           "@gpsLongitude, " +
                                           "@odometer, " +
                                           "@isSubmitted" +
                                           ") ";

        private const string SQL_PURGE_COMMAND = "delete [RoutePosition] where GpsTimestamp < @cutoffDate AND IsSubmitted=1 ";

        #endregion

        #region Constructors

        /// <summary>
        /// Chains with a null serial number. Works for the calls that don't filter by serial:
        /// FetchAllUnsubmitted, MarkAsSubmitted and purging.
        /// </summary>
        public RoutePositionPersist()
            : this((string) null)
        {
        }

        public RoutePositionPersist(string eobrSerialNbr)
        {
            this.EobrSerialNumber = eobrSerialNbr;
        }

        #endregion

        #region Public Properties

        private string EobrSerialNumber { get; set; }
        private DateTime GpsTimestamp { get; set; }

        #endregion

        #region Add Methods

        /// <summary>
        /// Returns unsubmitted positions of all EOBRs. The list stays null if the command fails and
        /// HandleException returns instead of throwing, so callers must allow for null.
        /// </summary>
        public List<RoutePosition> FetchAllUnsubmitted()
        {
            List<RoutePosition> routePositionList = null;

            SqlCeCommand command = null;

            try
            {
                command = this.CreateCommand();
                
                command.CommandText = SQL_SELECT_UNSUBMITTED_COMMAND;
                
                routePositionList = this.ExecuteFetchList(command);
            }
            catch (SqlCeException sce)
            {
                this.HandleException(sce, command);
            }
            catch (Exception ex)
            {
                this.HandleException(ex, command);
            }
            finally
            {
                // Runs on success and on failure, so the command is closed in both cases.
                this.CloseCommand(command);
            }

            return routePositionList;
        }

        /// <summary>
        /// Marks each position with its own update command, in list order. A null list throws when
        /// enumerated, and an empty list does nothing.
        /// </summary>
        public void MarkAsSubmitted(List<QUADETOR.Shared.ProxyData.RoutePosition> routePositionList)
        {
            foreach (QUADETOR.Shared.ProxyData.RoutePosition routePosition in routePositionList)
            {
                this.MarkAsSubmitted(routePosition);
            }
        }

        private void MarkAsSubmitted(QUADETOR.Shared.ProxyData.RoutePosition routePosition)
        {
            SqlCeCommand command = null;

            try
            {
                command = this.CreateCommand();

                // Need key parameter
                base.AddSaveParms(command, routePosition);

                // Calling base.AddSaveParms above, rather than this class's override, keeps the
                // field parameters off a statement that uses only the key.
                command.CommandText = SQL_UPDATE_SUBMITTED_COMMAND;

                this.ExecuteUpdate(command);
            }
            catch (SqlCeException sce)
            {
                this.HandleException(sce, command);
            }
            catch (Exception ex)
            {
                this.HandleException(ex, command);
            }
            finally
            {
                this.CloseCommand(command);
            }
        }

        #endregion

        #region PersistBase<RoutePosition> Overrides

        /// <summary>
        /// Maps one reader row to a RoutePosition. The defaults passed to ReadValue are -1 for the
        /// key, null for the strings, DateTime.MinValue for the timestamp, and 0 for latitude,
        /// longitude and odometer.
        /// </summary>
        protected override RoutePosition CreateEntityFrom(SqlCeDataReader reader)
        {
            RoutePosition routePosition = base.CreateEntityFrom(reader);

            routePosition.PrimaryKey = this.ReadValue(reader, "key", -1);
            routePosition.EobrId = this.ReadValue(reader, "eobrId", (string)null);
            routePosition.EobrSerialNumber = this.ReadValue(reader, "eobrSerialNumber", (string)null);
            routePosition.GpsTimestamp = this.ReadValue(reader, "gpsTimestamp", DateTime.MinValue);
            routePosition.GpsLatitude = this.ReadValue(reader, "gpsLatitude", 0.0m);
            routePosition.GpsLongitude = this.ReadValue(reader, "gpsLongitude", 0.0m);
            routePosition.Odometer = this.ReadValue(reader, "odometer", 0.0m);

            return routePosition;
        }

        /// <summary>
        /// Binds the constructor's serial number and the GpsTimestamp property for the select
        /// statements.
        /// </summary>
        protected override void AddSelectParms(SqlCeCommand command)
        {
            this.AddParm(command, "@eobrSerialNumber", DbType.String, this.EobrSerialNumber);
            this.AddParm(command, "@gpsTimestamp", DbType.DateTime, this.GpsTimestamp);
        }

        /// <summary>
        /// Adds the field parameters after the base ones, which hold the key used by updates, so
        /// one parameter set serves both InsertCommand and UpdateCommand.
        /// </summary>
        protected override void AddSaveParms(SqlCeCommand command, RoutePosition obj)
        {
            base.AddSaveParms(command, obj);

            this.AddParm(command, "@eobrId", DbType.String, obj.EobrId);
            this.AddParm(command, "@eobrSerialNumber", DbType.String, obj.EobrSerialNumber);
            this.AddParm(command, "@gpsTimestamp", DbType.DateTime, obj.GpsTimestamp);
            this.AddParm(command, "@gpsLatitude", DbType.Decimal, obj.GpsLatitude);
            this.AddParm(command, "@gpsLongitude", DbType.Decimal, obj.GpsLongitude);
            this.AddParm(command, "@odometer", DbType.Decimal, obj.Odometer);
        }

        /// <summary>
        /// Fills the parameters of PublicInsertCommand from a reader over existing rows;
        /// destinationVersion is not read.
        /// </summary>
        public void AddMigrationSaveParms(SqlCeCommand command, SqlCeDataReader reader, Version currentVersion, Version destinationVersion)
        {
          this.AddParm(command, "eobrId", DbType.String, reader);
          this.AddParm(command, "gpsTimestamp", DbType.DateTime, reader);
          this.AddParm(command, "gpsLatitude", DbType.Decimal, reader);
          this.AddParm(command, "gpsLongitude", DbType.Decimal, reader);
          this.AddParm(command, "odometer", DbType.Decimal, reader);
          this.AddParm(command, "isSubmitted", DbType.Boolean, reader);
          // The serial number is read only for builds newer than RELEASE_3054. Rows from older
          // builds get an empty string.
          if (currentVersion.Build > ReleaseVersions.RELEASE_3054)
          {
            this.AddParm(command, "eobrSerialNumber", DbType.String, reader);
          }
          else
          {
            this.AddParm(command, "@eobrSerialNumber", DbType.String, string.Empty);
          }
        }

        #endregion

        #region PersistBase<RoutePosition> Properties

        /// <summary>
        /// Unlike the other command properties it is public, and its parameters match the ones
        /// AddMigrationSaveParms adds.
        /// </summary>
        public override string PublicInsertCommand
        {
          get { return SQL_PUBLICINSERT_COMMAND; }
        }
        protected override string SelectPrimaryKeyCommand
        {
            get { return SQL_SELECT_PRIMARYKEY_COMMAND; }
        }
        
        protected override string InsertCommand
        {
            get
            {
                return RoutePositionPersist.SQL_INSERT_COMMAND;
            }
        }

        protected override string UpdateCommand
        {
            get
            {
                return RoutePositionPersist.SQL_UPDATE_COMMAND;
            }
        }

        /// <summary>
        /// Used by the inherited PurgeOldRecords, which RoutePositionFacade calls with a cutoff
        /// date.
        /// </summary>
        protected override string PurgeCommand
        {
            get { return SQL_PURGE_COMMAND; }
        }

        #endregion
    }
    #endregion
}
