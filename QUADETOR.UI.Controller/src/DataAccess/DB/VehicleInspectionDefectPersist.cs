/*
 * Stores and reads the defects of one vehicle inspection in the VehicleInspectionDefect table
 * through the generic persistence base. The owning inspection key is fixed when the object is
 * built and is bound into every select and every save. Because of this, one instance reads and
 * writes the defects of a single inspection. Each defect is stored as the integer value of its
 * InspectionDefectEnum and cast back to the enum when read.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.Controller.Share;
using QUADETOR.UI.Controller.Utility;

namespace QUADETOR.UI.Controller.DataAccess.DB
{
    internal class VehicleInspectionDefectPersist : PersistBase<VehicleInspectionDefect>
    {
        private const string SQL_SELECT_COMMAND = @"select * from [VehicleInspectionDefect] where VehicleInspectionKey=@VehicleInspectionKey";
        private const string SQL_SELECT_PRIMARYKEY_COMMAND = @"select [Key] from [VehicleInspectionDefect] where VehicleInspectionKey=@VehicleInspectionKey AND Defect=@Defect";
        /// <summary>
        /// The update changes only the defect type, so the row stays attached to its inspection.
        /// </summary>
        private const string SQL_UPDATE_COMMAND = @"update [VehicleInspectionDefect] set Defect=@Defect  where [Key]=@key";
        private const string SQL_INSERT_COMMAND = @"insert into [VehicleInspectionDefect](  Defect,  VehicleInspectionKey  ) values( @Defect,  @VehicleInspectionKey) ";
        /// <summary>
        /// Same text as the insert command, exposed publicly through PublicInsertCommand.
        /// </summary>
        private const string SQL_PUBLICINSERT_COMMAND = @"insert into [VehicleInspectionDefect](  Defect,  VehicleInspectionKey  ) values( @Defect,  @VehicleInspectionKey) ";
        private const string SQL_DELETE_COMMAND = @"delete from [VehicleInspectionDefect] where [Key] IN ({0})";

        /// <summary>
        /// Stays -1 when the user-only constructor is used, so selects then match
        /// VehicleInspectionKey -1 and saves write -1.
        /// </summary>
        private int _vehicleInspectionKey = -1;

        public VehicleInspectionDefectPersist(User user)
            : base(user)
        {
        }

        public VehicleInspectionDefectPersist(User user, int vehicleInspectionKey)
            : base(user)
        {
            _vehicleInspectionKey = vehicleInspectionKey;
        }

        protected override VehicleInspectionDefect CreateEntityFrom(SqlCeDataReader reader)
        {
            VehicleInspectionDefect item = base.CreateEntityFrom(reader);

            item.PrimaryKey = ReadValue(reader, "key", -1);
            // The column is read as an int with default 0 and cast to the enum; a stored number
            // with no matching member still casts without error.
            item.InspectionDefectType = (InspectionDefectEnum)ReadValue(reader, "Defect", 0);
            return item;
        }

        /// <summary>
        /// Restricts the select to the inspection this instance was built for.
        /// </summary>
        protected override void AddSelectParms(SqlCeCommand command)
        {
            AddParm(command, "@VehicleInspectionKey", DbType.Int32, _vehicleInspectionKey);
        }

        /// <summary>
        /// The inspection key comes from this instance, not from obj. For example, an instance
        /// built with key 42 stores every defect it saves under inspection 42.
        /// </summary>
        protected override void AddSaveParms(SqlCeCommand command, VehicleInspectionDefect obj)
        {
            base.AddSaveParms(command, obj);
            AddParm(command, "@VehicleInspectionKey", DbType.Int32, _vehicleInspectionKey);
            AddParm(command, "@Defect", DbType.Int32, obj.InspectionDefectType);
        }
        
        /// <summary>
        /// Copies both columns from the current reader row, rather than from an entity and the
        /// instance field.
        /// </summary>
        public void AddMigrationSaveParms(SqlCeCommand command, SqlCeDataReader reader,
                Version currentVersion, Version destinationVersion)
        {
            AddParm(command, "@VehicleInspectionKey", DbType.Int32, reader);
            AddParm(command, "@Defect", DbType.Int32, reader);
        }
        public override string PublicInsertCommand { get { return SQL_PUBLICINSERT_COMMAND; } }
        protected override string SelectCommand { get { return SQL_SELECT_COMMAND; } }
        protected override string SelectPrimaryKeyCommand { get { return SQL_SELECT_PRIMARYKEY_COMMAND; } }
        protected override string InsertCommand { get { return SQL_INSERT_COMMAND; } }
        protected override string UpdateCommand { get { return SQL_UPDATE_COMMAND; } }
        protected override string DeleteCommand { get { return SQL_DELETE_COMMAND; } }
    }
}
