/*
 * Maps FuelPurchase objects to rows of the FuelPurchase table in a SQL Server Compact database,
 * building on PersistBase for creating, running and closing commands. Save and PurgeOldRecords
 * come from the base class, and this class supplies the SQL text they need through the overridden
 * properties at the end. Each row has an IsSubmitted flag. Inserts and updates set it to 0,
 * MarkAsSubmitted sets it to 1, and FetchAllUnsubmitted reads the rows still at 0. The purge
 * deletes only rows that are already submitted, and AddMigrationSaveParms binds values copied from
 * another database's reader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlServerCe;

using QUADETOR.Shared.ProxyData;

namespace QUADETOR.UI.Controller.DataAccess.DB
{
    class FuelPurchasePersist : PersistBase<FuelPurchase>
    {
        private const string SQL_SELECT_COMMAND = "select * from [FuelPurchase]";

        /// <summary>
        /// Finds a row's key by matching its PurchaseDate value only.
        /// </summary>
        private const string SQL_SELECT_PRIMARYKEY_COMMAND =
            "select [Key] from [FuelPurchase] where PurchaseDate=@purchaseDate";

        private const string SQL_SELECT_UNSUBMITTED_COMMAND =
            "select * from [FuelPurchase] where IsSubmitted=0";

        /// <summary>
        /// Any edit resets IsSubmitted to 0, so an edited purchase counts as unsubmitted again and
        /// is picked up by the next FetchAllUnsubmitted.
        /// </summary>
        private const string SQL_UPDATE_COMMAND =
            "update [FuelPurchase] set FuelAmount=@FuelAmount, " +
            " FuelClassification=@FuelClassification, " +
            " FuelUnit=@FuelUnit, " +
            " FuelCost=@FuelCost, " +
            " InvoiceNumber=@InvoiceNumber, " +
            " PurchaseDate=@PurchaseDate, " +
            " StateCode=@StateCode, " +
            " VendorName=@VendorName, " +
            " TractorNumber=@TractorNumber, " +
            " IsSubmitted=0 " +
            " where [Key]=@key";

        private const string SQL_UPDATE_SUBMITTED_COMMAND =
            "update [FuelPurchase] set IsSubmitted=1 " +
            " where [Key]=@key";

        /// <summary>
        /// A new row always starts as unsubmitted, because the flag is a literal 0 rather than a
        /// parameter.
        /// </summary>
        private const string SQL_INSERT_COMMAND = "insert into [FuelPurchase]("+
            " FuelAmount, " +
            " FuelClassification, " +
            " FuelUnit, " +
            " FuelCost, " +
            " InvoiceNumber, " +
            " PurchaseDate, " +
            " StateCode, " +
            " VendorName, " +
            " TractorNumber, " +
            " IsSubmitted) values(" +
             " @FuelAmount, " +
             " @FuelClassification, " +
             " @FuelUnit, " +
             " @FuelCost, " +
             " @InvoiceNumber, " +
             " @PurchaseDate, " +
             " @StateCode, " +
             " @VendorName, " +
             " @TractorNumber, " +
             " 0) ";

        private const string SQL_PUBLICINSERT_COMMAND = "insert into [FuelPurchase](" +
            " FuelAmount, " +
            " FuelClassification, " +
            " FuelUnit, " +
            " FuelCost, " +
            " InvoiceNumber, " +
            " PurchaseDate, " +
            " StateCode, " +
            " VendorName, " +
            " TractorNumber, " +
            " IsSubmitted) values(" +
             " @FuelAmount, " +
             " @FuelClassification, " +
             " @FuelUnit, " +
             " @FuelCost, " +
             " @InvoiceNumber, " +
             " @PurchaseDate, " +
             " @StateCode, " +
             " @VendorName, " +
             " @TractorNumber, " +
             " @isSubmitted) ";

        /// <summary>
        /// Rows still at IsSubmitted=0 are kept however old they are. Only submitted rows with a
        /// date strictly before the cutoff are deleted.
        /// </summary>
        private const string SQL_PURGE_COMMAND =
            "delete [FuelPurchase] where PurchaseDate < @cutoffDate AND IsSubmitted=1 ";

        public FuelPurchasePersist() : base(null) {}

        public List<FuelPurchase> FetchAllUnsubmitted()
        {
            // Stays null if the fetch throws, so callers get null instead of an empty list unless
            // HandleException rethrows.
            List<FuelPurchase> returnList = null;

            SqlCeCommand command = null;
            try
            {
                command = this.CreateCommand();
                command.CommandText = SQL_SELECT_UNSUBMITTED_COMMAND;
                returnList = this.ExecuteFetchList(command);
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
                // Runs on success and on error, so the command is always closed.
                this.CloseCommand(command);
            }

            return returnList;
        }

        /// <summary>
        /// Each item gets its own command, in list order. A null list throws at the foreach.
        /// </summary>
        public void MarkAsSubmitted(List<FuelPurchase> unsubmittedItems)
        {
            foreach (FuelPurchase item in unsubmittedItems)
            {
                MarkAsSubmitted(item);
            }
        }

        private void MarkAsSubmitted(FuelPurchase fuelPurchase)
        {
            SqlCeCommand command = null;
            try
            {
                command = this.CreateCommand();

                // Calls the base version rather than this class's override, so only the parameters
                // the base adds are bound. The update text needs only @key.
                base.AddSaveParms(command, fuelPurchase);

                command.CommandText = SQL_UPDATE_SUBMITTED_COMMAND;

                this.ExecuteUpdate(command);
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
                this.CloseCommand(command);
            }
        }

        protected override FuelPurchase CreateEntityFrom(SqlCeDataReader reader)
        {
            FuelPurchase obj = base.CreateEntityFrom(reader);

            // The third argument to each ReadValue call is its fallback. A missing key reads as
            // -1, cost as -1.0, amount as 0.0, strings as null and the date as DateTime.MinValue.
            obj.PrimaryKey = this.ReadValue(reader, "key", -1);
            obj.FuelAmount = this.ReadValue(reader, "FuelAmount", 0.0M);
            // The stored integer is cast straight to the enum, and 0 is the fallback.
            obj.FuelClassification = (FuelClassificationEnum)this.ReadValue(reader, "FuelClassification", 0);
            obj.FuelCost = this.ReadValue(reader, "FuelCost", -1.0M);
            obj.FuelUnit = (FuelUnitEnum)this.ReadValue(reader, "FuelUnit", 0);
            obj.VendorName = this.ReadValue(reader, "VendorName", (string)null);
            obj.TractorNumber = this.ReadValue(reader, "TractorNumber", (string)null);
            obj.InvoiceNumber = this.ReadValue(reader, "InvoiceNumber", (string)null);
            obj.StateCode = this.ReadValue(reader, "StateCode", (string)null);
            obj.PurchaseDate = this.ReadValue(reader, "PurchaseDate", DateTime.MinValue);

            return obj;
        }

        /// <summary>
        /// The select commands used here have no placeholders, so nothing is bound.
        /// </summary>
        protected override void AddSelectParms(SqlCeCommand command)
        {

        }

        protected override void AddSaveParms(SqlCeCommand command, FuelPurchase obj)
        {
            // The base parameters are added first. The names below must match the @ placeholders
            // in the insert and update text.
            base.AddSaveParms(command, obj);

            AddParm(command, "@FuelAmount", System.Data.DbType.Decimal, obj.FuelAmount);
            AddParm(command, "@FuelClassification", System.Data.DbType.Int32, obj.FuelClassification);
            AddParm(command, "@FuelUnit", System.Data.DbType.Int32, obj.FuelUnit);
            AddParm(command, "@FuelCost", System.Data.DbType.Decimal, obj.FuelCost);
            AddParm(command, "@InvoiceNumber", System.Data.DbType.String, obj.InvoiceNumber);
            AddParm(command, "@PurchaseDate", System.Data.DbType.DateTime, obj.PurchaseDate);
            AddParm(command, "@StateCode", System.Data.DbType.String, obj.StateCode);
            AddParm(command, "@VendorName", System.Data.DbType.String, obj.VendorName);
            AddParm(command, "@TractorNumber", System.Data.DbType.String, obj.TractorNumber);
        }

        /// <summary>
        /// Binds one parameter per column, copying each value from the given reader.
        /// </summary>
        public void AddMigrationSaveParms(SqlCeCommand command, SqlCeDataReader reader, Version currentVersion, Version destinationVersion)
        {
            AddParm(command, "fuelAmount", System.Data.DbType.Decimal, reader);
            AddParm(command, "fuelUnit", System.Data.DbType.Int32, reader);
            AddParm(command, "fuelClassification", System.Data.DbType.Int32, reader);
            AddParm(command, "purchaseDate", System.Data.DbType.DateTime, reader);
            AddParm(command, "stateCode", System.Data.DbType.String, reader);
            AddParm(command, "vendorName", System.Data.DbType.String, reader);
            AddParm(command, "invoiceNumber", System.Data.DbType.String, reader);
            AddParm(command, "fuelCost", System.Data.DbType.Decimal, reader);
            AddParm(command, "isSubmitted", System.Data.DbType.Boolean, reader);

            // The source build decides where the tractor number comes from. A build of 3065 or
            // lower binds an empty string, and a build of 3066 or higher copies the column from
            // the reader.
            if (currentVersion.Build > 3065) {
                AddParm(command, "tractorNumber", System.Data.DbType.String, reader);
            } else {
                AddParm(command, "@tractorNumber", System.Data.DbType.String, string.Empty);
            }
        }

        /// <summary>
        /// The only command property here that is public. It pairs with AddMigrationSaveParms,
        /// which supplies the isSubmitted value this text expects.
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
    }
}
