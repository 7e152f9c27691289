/*
 * Reads and writes vehicle inspection rows in a SQL Server CE table for the user given at
 * construction, supplying the SQL text, parameter binding and row mapping that the PersistBase
 * overrides need for saving, fetching and purging. Each fetch here follows one pattern: create a
 * command, set its text and parameters, execute it, pass any exception to HandleException, and
 * close the command in a finally block. After an inspection row is read, its defects are loaded
 * through VehicleInspectionDefectPersist, and saving writes a non-empty defect list back the same
 * way. Rows move from unsubmitted to submitted through MarkAsSubmitted, and the purge statement
 * deletes only submitted rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using QUADETOR.UI.Controller.Share;

using QUADETOR.Shared.ProxyData;

namespace QUADETOR.UI.Controller.DataAccess.DB
{
    internal class VehicleInspectionPersist : PersistBase<VehicleInspection>
    {
        #region Constants for Sql Commands

        private const string SQL_SELECT_COMMAND = "select * from [VehicleInspection]";
        /// <summary>
        /// Looks up a row's key by its exact InspectionTimestamp, so it returns the key of every
        /// row that shares that timestamp; the base class gets it through SelectPrimaryKeyCommand.
        /// </summary>
        private const string SQL_SELECT_PRIMARYKEY_COMMAND = "select [Key] from [VehicleInspection] where InspectionTimestamp=@inspectionTimestamp";
        /// <summary>
        /// IsSubmitted=0 selects rows that MarkAsSubmitted has not yet flagged; rows saved again
        /// through SQL_UPDATE_COMMAND also return to this set.
        /// </summary>
        private const string SQL_SELECT_UNSUBMITTED_COMMAND = "select * from [VehicleInspection] where IsSubmitted=0";
        private const string SQL_SELECT_ALLFORUSER_COMMAND = "select * from [VehicleInspection] where CreatedByUserKey=@CreatedByUserKey";
        /// <summary>
        /// top(1) with ORDER BY InspectionTimestamp DESC yields only the newest inspection this
        /// user made for the given EOBR serial number, or no row at all.
        /// </summary>
        private const string SQL_SELECT_RECENTTRACTORFORUSER_COMMAND = "select top(1) * from [VehicleInspection] where CreatedByUserKey=@CreatedByUserKey AND EobrSerialNumber=@eobrSerialNumber ORDER BY InspectionTimestamp DESC";
        /// <summary>
        /// Same newest-first rule as the tractor query, but matched on TrailerNumber.
        /// </summary>
        private const string SQL_SELECT_RECENTTRAILERFORUSER_COMMAND = "select top(1) * from [VehicleInspection] where CreatedByUserKey=@CreatedByUserKey AND TrailerNumber=@trailerNumber ORDER BY InspectionTimestamp DESC";
        /// <summary>
        /// Every update writes IsSubmitted=0, so editing an inspection that was already submitted
        /// puts it back among the unsubmitted rows and keeps it out of the purge until it is marked
        /// again.
        /// </summary>
        private const string SQL_UPDATE_COMMAND = "update [VehicleInspection] set EobrSerialNumber=@EobrSerialNumber," +
               " EobrTractorNumber=@EobrTractorNumber, TrailerNumber=@TrailerNumber, InspectionTimestamp=@InspectionTimestamp, IsConditionSatisfactory=@IsConditionSatisfactory, " +
               " AreDefectsCorrected=@AreDefectsCorrected, AreCorrectionsNotNeeded=@AreCorrectionsNotNeeded, ReviewedByName=@ReviewedByName, ReviewedByDate=@ReviewedByDate, " +
               " ReviewedByEmployeeId=@ReviewedByEmployeeId, Notes=@Notes, IsPoweredUnit=@IsPoweredUnit, CreatedByUserKey=@CreatedByUserKey, " +
               " InspectionType=@InspectionType, CertifiedByName=@CertifiedByName, CertifiedByDate=@CertifiedByDate, SubmitTimestamp=@SubmitTimestamp, IsSubmitted=0" +
               " where [Key]=@key";
        private const string SQL_UPDATE_SUBMITTED_COMMAND = "update [VehicleInspection] set IsSubmitted=1" +
               " where [Key]=@key";
        private const string SQL_INSERT_COMMAND = "insert into [VehicleInspection](" +
               " EobrSerialNumber, EobrTractorNumber, TrailerNumber, InspectionTimestamp, IsConditionSatisfactory, " +
               " AreDefectsCorrected, AreCorrectionsNotNeeded, ReviewedByName, ReviewedByDate," +
               " ReviewedByEmployeeId, Notes, IsPoweredUnit, CreatedByUserKey, InspectionType, CertifiedByName, CertifiedByDate, SubmitTimestamp, IsSubmitted ) values(" +
               "  @EobrSerialNumber, @EobrTractorNumber, @TrailerNumber, @InspectionTimestamp, @IsConditionSatisfactory, @AreDefectsCorrected, " +
               " @AreCorrectionsNotNeeded, @ReviewedByName, @ReviewedByDate, @ReviewedByEmployeeId, @Notes, @IsPoweredUnit, @CreatedByUserKey, " +
               " @InspectionType, @CertifiedByName, @CertifiedByDate, null, 0) ";
        private const string SQL_PUBLICINSERT_COMMAND = "insert into [VehicleInspection](" +
               " EobrSerialNumber, EobrTractorNumber, TrailerNumber, InspectionTimestamp, IsConditionSatisfactory, " +
               " AreDefectsCorrected, AreCorrectionsNotNeeded, ReviewedByName, ReviewedByDate," +
               " ReviewedByEmployeeId, Notes, IsPoweredUnit, CreatedByUserKey, InspectionType, CertifiedByName, CertifiedByDate, SubmitTimestamp, IsSubmitted ) values(" +
               "  @EobrSerialNumber, @EobrTractorNumber, @TrailerNumber, @InspectionTimestamp, @IsConditionSatisfactory, @AreDefectsCorrected, " +
               " @AreCorrectionsNotNeeded, @ReviewedByName, @ReviewedByDate, @ReviewedByEmployeeId, @Notes, @IsPoweredUnit, @CreatedByUserKey, " +
               " @InspectionType, @CertifiedByName, @CertifiedByDate, @SubmitTimestamp, @IsSubmitted) ";


        /// <summary>
        /// Deletes submitted rows strictly older than the cutoff, while unsubmitted rows stay
        /// however old they are. With a cutoff at midnight, a submitted row stamped one second
        /// before midnight is removed and one stamped exactly at midnight stays.
        /// </summary>
        private const string SQL_PURGE_COMMAND = "delete [VehicleInspection] where InspectionTimestamp < @cutoffDate AND IsSubmitted=1 ";

        #endregion

        public VehicleInspectionPersist(User user)
            : base(user)
        {
        }

        /// <summary>
        /// Prefer the Facade for public acess
        /// </summary>
        /// <returns></returns>
        public List<VehicleInspection> FetchAllUnsubmitted()
        {
            // Stays null if HandleException returns without throwing, so callers can receive null
            // instead of an empty list.
            List<VehicleInspection> vehicleInspectionList = null;
            SqlCeCommand command = null;

            try
            {
                command = CreateCommand();

                command.CommandText = SQL_SELECT_UNSUBMITTED_COMMAND;

                vehicleInspectionList = ExecuteFetchList(command);
            }
            catch (SqlCeException ex)
            {
                HandleException(ex, command);
            }
            catch (Exception ex)
            {
                HandleException(ex, command);
            }

            finally
            {
                // Also runs when CreateCommand itself failed, in which case CloseCommand receives
                // null.
                CloseCommand(command);
            }

            return vehicleInspectionList;
        }

        /// <summary>
        /// Prefer the Facade for public acess
        /// </summary>
        public void MarkAsSubmitted(List<VehicleInspection> unsubmittedItems)
        {
            // Each item is updated with its own command. A null list throws here before any
            // update, and if HandleException returns after one item fails, the loop goes on to the
            // next item.
            foreach (VehicleInspection item in unsubmittedItems)
            {
                MarkAsSubmitted(item);
            }
        }

        private void MarkAsSubmitted(VehicleInspection VehicleInspection)
        {
            SqlCeCommand command = null;
            try
            {
                command = CreateCommand();

                // Calls the base version directly and skips this class's override, because the
                // statement references only @key and does not need the inspection's field
                // parameters.
                base.AddSaveParms(command, VehicleInspection);

                command.CommandText = SQL_UPDATE_SUBMITTED_COMMAND;

                ExecuteUpdate(command);
            }
            catch (SqlCeException ex)
            {
                HandleException(ex, command);
            }
            catch (Exception ex)
            {
                HandleException(ex, command);
            }
            finally
            {
                CloseCommand(command);
            }
        }

        #region Persist Implementation

        protected override VehicleInspection CreateEntityFrom(SqlCeDataReader reader)
        {
            // The base class builds the instance first, and each column below then sets one
            // property; the third ReadValue argument is the fallback value.
            VehicleInspection inspection = base.CreateEntityFrom(reader);

            // -1 is the fallback key, so an entity without a readable key carries -1 into its
            // defect lookup.
            inspection.PrimaryKey = ReadValue(reader, "key", -1);
            inspection.AreCorrectionsNotNeeded = ReadValue(reader, "AreCorrectionsNotNeeded", false);
            inspection.AreDefectsCorrected = ReadValue(reader, "AreDefectsCorrected", false);
            inspection.CertifiedByDate = ReadValue(reader, "CertifiedByDate", DateTime.MinValue);
            inspection.CertifiedByName = ReadValue(reader, "CertifiedByName", null as string);
            inspection.EobrSerialNumber = ReadValue(reader, "EobrSerialNumber", null as string);
            inspection.EobrTractorNumber = ReadValue(reader, "EobrTractorNumber", null as string);
            inspection.InspectionTimestamp = ReadValue(reader, "InspectionTimestamp", DateTime.MinValue);
            // Stored as an integer and cast back to InspectionTypeEnum, so the fallback 0 becomes
            // the enum value 0.
            inspection.InspectionType = (InspectionTypeEnum)ReadValue(reader, "InspectionType", 0);
            inspection.IsConditionSatisfactory = ReadValue(reader, "IsConditionSatisfactory", false);
            // Unlike the other flags, IsPoweredUnit falls back to true.
            inspection.IsPoweredUnit = ReadValue(reader, "IsPoweredUnit", true);
            inspection.Notes = ReadValue(reader, "Notes", null as string);
            inspection.ReviewedByName = ReadValue(reader, "ReviewedByName", null as string);
            inspection.ReviewedByDate = ReadValue(reader, "ReviewedByDate", DateTime.MinValue);
            inspection.ReviewedByEmployeeId = ReadValue(reader, "ReviewedByEmployeeId", null as string);
            inspection.TrailerNumber = ReadValue(reader, "TrailerNumber", null as string);
            inspection.SubmitTimestamp = ReadValue(reader, "SubmitTimestamp", DateTime.MinValue);

            return inspection;
        }

        protected override void AddSelectParms(SqlCeCommand command)
        {
            // No parms for select all
        }

        protected override void AddSaveParms(SqlCeCommand command, VehicleInspection obj)
        {
            base.AddSaveParms(command, obj);

            // The owner comes from CurrentUser rather than from obj, so each save records the
            // current user as creator, even for a row another user created.
            AddParm(command, "@CreatedByUserKey", DbType.Int32, CurrentUser.Credentials.PrimaryKey);
            AddParm(command, "@AreCorrectionsNotNeeded", DbType.Boolean, obj.AreCorrectionsNotNeeded);
            AddParm(command, "@AreDefectsCorrected", DbType.Boolean, obj.AreDefectsCorrected);
            AddParm(command, "@CertifiedByDate", DbType.DateTime, obj.CertifiedByDate);
            AddParm(command, "@CertifiedByName", DbType.String, obj.CertifiedByName);
            AddParm(command, "@EobrSerialNumber", DbType.String, obj.EobrSerialNumber);
            AddParm(command, "@EobrTractorNumber", DbType.String, obj.EobrTractorNumber);
            AddParm(command, "@InspectionTimestamp", DbType.DateTime, obj.InspectionTimestamp);
            // The enum is bound as DbType.Int32, matching the integer cast in CreateEntityFrom.
            AddParm(command, "@InspectionType", DbType.Int32, obj.InspectionType);
            AddParm(command, "@IsConditionSatisfactory", DbType.Boolean, obj.IsConditionSatisfactory);
            AddParm(command, "@IsPoweredUnit", DbType.Boolean, obj.IsPoweredUnit);
            AddParm(command, "@Notes", DbType.String, obj.Notes);
            AddParm(command, "@ReviewedByName", DbType.String, obj.ReviewedByName);
            AddParm(command, "@ReviewedByDate", DbType.DateTime, obj.ReviewedByDate);
            AddParm(command, "@ReviewedByEmployeeId", DbType.String, obj.ReviewedByEmployeeId);
            AddParm(command, "@TrailerNumber", DbType.String, obj.TrailerNumber);
            // SQL_INSERT_COMMAND ignores this parameter and writes null; of the two statements
            // that use AddSaveParms, only the update reads it.
            AddParm(command, "@SubmitTimestamp", DbType.DateTime, obj.SubmitTimestamp);
         }

        public void AddMigrationSaveParms(SqlCeCommand command, SqlCeDataReader reader, Version currentVersion, Version destinationVersion)
        {
            // Unlike AddSaveParms, the creator key comes from the reader, not from CurrentUser.
            AddParm(command, "@CreatedByUserKey", DbType.Int32, reader);
            AddParm(command, "@AreCorrectionsNotNeeded", DbType.Boolean, reader);
            AddParm(command, "@AreDefectsCorrected", DbType.Boolean, reader);
            AddParm(command, "@CertifiedByDate", DbType.DateTime, reader);
            AddParm(command, "@CertifiedByName", DbType.String, reader);
            AddParm(command, "@EobrSerialNumber", DbType.String, reader);
            AddParm(command, "@EobrTractorNumber", DbType.String, reader);
            AddParm(command, "@InspectionTimestamp", DbType.DateTime, reader);
            AddParm(command, "@InspectionType", DbType.Int32, reader);
            AddParm(command, "@IsConditionSatisfactory", DbType.Boolean, reader);
            AddParm(command, "@IsPoweredUnit", DbType.Boolean, reader);
            AddParm(command, "@Notes", DbType.String, reader);
            AddParm(command, "@ReviewedByName", DbType.String, reader);
            AddParm(command, "@ReviewedByDate", DbType.DateTime, reader);
            AddParm(command, "@ReviewedByEmployeeId", DbType.String, reader);
            AddParm(command, "@TrailerNumber", DbType.String, reader);
            AddParm(command, "@SubmitTimestamp", DbType.DateTime, reader);
            // IsSubmitted is bound here as a flag, matching the column.
            AddParm(command, "@IsSubmitted", DbType.Boolean, reader);
        }

        protected override void GetRelatedData(List<VehicleInspection> inspectionList)
        {
            // The base class's related data is loaded before the defects, and a null or empty list
            // skips the defect loop.
            base.GetRelatedData(inspectionList);

            if (inspectionList != null && inspectionList.Count > 0)
            {
                foreach (VehicleInspection inspection in inspectionList)
                {
                    // Issues one defect query per inspection, so a list of n inspections costs n
                    // extra queries.
                    this.GetAdditionalData(inspection);
                }
            }
        }

        private void GetAdditionalData(VehicleInspection inspection)
        {
            // The null check lets FetchTractorForUser and FetchTrailerForUser hand over an
            // ExecuteFetch result without testing it first.
            if (inspection != null)
            {
                VehicleInspectionDefectPersist persist = new VehicleInspectionDefectPersist(CurrentUser, inspection.PrimaryKey);
                List<VehicleInspectionDefect> defectList = persist.FetchList();

                // A null result leaves the defects the entity already holds in place.
                if (defectList != null)
                {
                    inspection.DefectList.VehicleInspectionDefects = defectList.ToArray();
                }
            }
        }

        protected override void SaveRelatedData(VehicleInspection inspection)
        {
            base.SaveRelatedData(inspection);

            // An empty defect list skips the defect save entirely, so no defect persist is created
            // for this inspection.
            if (!inspection.DefectList.IsEmpty)
            {
                // The defects are tied to inspection.PrimaryKey, so this relies on the key already
                // being set when this method is called.
                VehicleInspectionDefectPersist defects = new VehicleInspectionDefectPersist(this.CurrentUser, inspection.PrimaryKey);

                // Copies the array into a List because the defect persist's Save takes a list.
                List<VehicleInspectionDefect> localDefects = new List<VehicleInspectionDefect>(inspection.DefectList.VehicleInspectionDefects);
                
                defects.Save(localDefects);
            }
        }

        /// <summary>
        /// Filters on usr rather than CurrentUser; the facade passes its own current user here.
        /// </summary>
        public VehicleInspection FetchTractorForUser(User usr, string eobrSerialNumber)
        {
            VehicleInspection inspection = null;
            SqlCeCommand command = null;

            try
            {
                command = CreateCommand();

                command.CommandText = SQL_SELECT_RECENTTRACTORFORUSER_COMMAND;

                AddParm(command, "@CreatedByUserKey", DbType.Int32, usr.Credentials.PrimaryKey);
                AddParm(command, "@eobrSerialNumber", DbType.String, eobrSerialNumber);

                inspection = ExecuteFetch(command);
                // Defects are attached explicitly for this single-row fetch.
                GetAdditionalData(inspection);

            }
            catch (SqlCeException ex)
            {
                HandleException(ex, command);
            }
            catch (Exception ex)
            {
                HandleException(ex, command);
            }

            finally
            {
                CloseCommand(command);
            }

            // Stays null if HandleException returns after a failure.
            return inspection;
        }

        /// <summary>
        /// Mirrors FetchTractorForUser, but matches on trailer number instead of EOBR serial
        /// number.
        /// </summary>
        public VehicleInspection FetchTrailerForUser(User usr, string trailerNumber)
        {
            VehicleInspection inspection = null;
            SqlCeCommand command = null;

            try
            {
                command = CreateCommand();

                command.CommandText = SQL_SELECT_RECENTTRAILERFORUSER_COMMAND;

                AddParm(command, "@CreatedByUserKey", DbType.Int32, usr.Credentials.PrimaryKey);
                AddParm(command, "@trailerNumber", DbType.String, trailerNumber);

                inspection = ExecuteFetch(command);
                GetAdditionalData(inspection);

            }
            catch (SqlCeException ex)
            {
                HandleException(ex, command);
            }
            catch (Exception ex)
            {
                HandleException(ex, command);
            }

            finally
            {
                CloseCommand(command);
            }

            return inspection;
        }

        /// <summary>
        /// Public, unlike the other command properties, and paired with AddMigrationSaveParms,
        /// which binds every parameter this statement names.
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
            get { return SQL_INSERT_COMMAND; }
        }

        protected override string UpdateCommand
        {
            get { return SQL_UPDATE_COMMAND; }
        }

        protected override string PurgeCommand
        {
            get { return SQL_PURGE_COMMAND; }
        }

        #endregion

    }
}
