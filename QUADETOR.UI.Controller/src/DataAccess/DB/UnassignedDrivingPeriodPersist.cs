/*
 * Stores unassigned driving periods, each with start and stop times, GPS locations, distance and
 * odometer readings, in the UnassignedDrivingPeriod table of a SQL Server Compact database through
 * PersistBase. Each row carries two flags. IsSubmitted is set by MarkAsSubmitted and IsClaimed by
 * MarkAsClaimed; both start at 0 on insert and are reset to 0 by an update. The fetch methods and
 * the base SelectCommand return only rows with neither flag set, and GetRelatedData is run on each
 * fetched list. A purge removes old rows only once one of the flags is set.
 */
using System;
using System.Collections.Generic;


using System.Data;
using System.Data.SqlServerCe;
using QUADETOR.UI.Controller.Share;

namespace QUADETOR.UI.Controller.DataAccess.DB
{
  #region UnassignedDrivingPeriodPersist

  internal class UnassignedDrivingPeriodPersist : PersistBase<QUADETOR.Shared.ProxyData.UnassignedDrivingPeriod>
  {
    #region Constants

    private const string SQL_SELECT_COMMAND = "select * from UnassignedDrivingPeriod";

    /// <summary>
    /// Returns rows that are neither submitted nor claimed. It is also returned as SelectCommand,
    /// so base fetches see the same rows.
    /// </summary>
    private const string SQL_SELECTUNSUBMITTED_COMMAND = "select * from UnassignedDrivingPeriod where IsSubmitted = 0 and IsClaimed = 0";
    private const string SQL_SELECTBYDATE_COMMAND = "select * from UnassignedDrivingPeriod where StartTime >= @dtStartDate and IsSubmitted = 0 and IsClaimed = 0";

    /// <summary>
    /// EOBR serial number and start time together identify a row for the key lookup.
    /// </summary>
    private const string SQL_SELECT_PRIMARYKEY_COMMAND = "select [Key] from UnassignedDrivingPeriod where EobrSerialNumber=@eobrSerialNumber and StartTime=@startTime";


    private const string SQL_UPDATE_COMMAND = 
      "update UnassignedDrivingPeriod set " +
      "EobrIdentifier=@eobrIdentifier, " +
      "EobrSerialNumber=@eobrSerialNumber, " +
      "StartTime=@startTime, " +
      "StartGPSTimestamp=@startGPSTimestamp, " +
      "StartLatitudeDegrees=@startLatitudeDegrees, " +
      "StartLongitudeDegrees=@startLongitudeDegrees, " +
      "StopTime=@stopTime, " +
      "StopGPSTimestamp=@stopGPSTimestamp, " +
      "StopLatitudeDegrees=@stopLatitudeDegrees, " +
      "StopLongitudeDegrees=@stopLongitudeDegrees, " +
      "Distance=@distance, " +
      "StartOdometer=@startOdometer, " +
      "StopOdometer=@stopOdometer, " +
      "IsSubmitted=0, " +
      "IsClaimed=0 " +
      "where [Key]=@key";

    private const string SQL_UPDATE_SUBMITTED_COMMAND =
      "update UnassignedDrivingPeriod set " +
        "IsSubmitted=1 " +
        "where [Key]=@key";

    /// <summary>
    /// Claiming is separate from submitting. Either flag alone keeps a row out of the fetch queries
    /// and lets it be purged once it is old enough.
    /// </summary>
    private const string SQL_UPDATE_CLAIMED_COMMAND =
      "update UnassignedDrivingPeriod set " +
        "IsClaimed=1 " +
        "where [Key]=@key";

    /// <summary>
    /// New rows always start with both flags at 0.
    /// </summary>
    private const string SQL_INSERT_COMMAND = "insert into UnassignedDrivingPeriod( " +
                                      "EobrIdentifier, " +
                                      "EobrSerialNumber, " +
                                      "StartTime, " +
                                      "StartGPSTimestamp, " +
                                      "StartLatitudeDegrees, " +
                                      "StartLongitudeDegrees, " +
                                      "StopTime, " +
                                      "StopGPSTimestamp, " +
                                      "StopLatitudeDegrees, " +
                                      "StopLongitudeDegrees, " +
                                      "Distance, " +
                                      "StartOdometer, " +
                                      "StopOdometer, " +
                                      "IsSubmitted, " +
                                      "IsClaimed" +
                                      ") values(" +
                                      "@eobrIdentifier, " +
                                      "@eobrSerialNumber, " +
                                      "@startTime, " +
                                      "@startGPSTimestamp, " +
                                      "@startLatitudeDegrees, " +
                                      "@startLongitudeDegrees, " +
                                      "@stopTime, " +
                                      "@stopGPSTimestamp, " +
                                      "@stopLatitudeDegrees, " +
                                      "@stopLongitudeDegrees, " +
                                      "@distance, " +
                                      "@startOdometer, " +
                                      "@stopOdometer, " +
                                      "0, " +
                                      "0" +
                                      ") ";
    /// <summary>
    /// Takes both flags as parameters, so rows inserted through AddMigrationSaveParms keep their
    /// submitted and claimed state.
    /// </summary>
    private const string SQL_PUBLICINSERT_COMMAND = "insert into UnassignedDrivingPeriod(" +
                                      "EobrIdentifier, " +
                                      "EobrSerialNumber, " +
                                      "StartTime, " +
                                      "StartGPSTimestamp, " +
                                      "StartLatitudeDegrees, " +
                                      "StartLongitudeDegrees, " +
                                      "StopTime, " +
                                      "StopGPSTimestamp, " +
                                      "StopLatitudeDegrees, " +
                                      "StopLongitudeDegrees, " +
                                      "Distance, " +
                                      "StartOdometer, " +
                                      "StopOdometer, " +
                                      "IsSubmitted, " +
                                      "IsClaimed" +
                                      ") values(" +
                                      "@eobrIdentifier, " +
                                      "@eobrSerialNumber, " +
                                      "@startTime, " +
                                      "@startGPSTimestamp, " +
                                      "@startLatitudeDegrees, " +
                                      "@startLongitudeDegrees, " +
                                      "@stopTime, " +
                                      "@stopGPSTimestamp, " +
                                      "@stopLatitudeDegrees, " +
                                      "@stopLongitudeDegrees, " +
                                      "@distance, " +
                                      "@startOdometer, " +
                                      "@stopOdometer, " +
                                      "@isSubmitted, " +
                                      "@isClaimed" +
                                      ") ";

    /// <summary>
    /// The {0} must be replaced with a comma-separated list of keys before the command runs; the
    /// text is not valid SQL until then.
    /// </summary>
    private const string SQL_DELETE_COMMAND = "delete from UnassignedDrivingPeriod where [Key] IN ({0}) ";

    private const string SQL_PURGE_COMMAND = "delete from UnassignedDrivingPeriod where startTime < @cutoffDate and (isSubmitted=1 or isClaimed=1)";

    #endregion

    #region Constructors

    /// <summary>
    /// The user is passed to PersistBase.
    /// </summary>
    public UnassignedDrivingPeriodPersist(Share.User user) : base(user)
    {
    }

    #endregion

    #region Methods

    /// <summary>
    /// Marks each period with a separate update, in list order. A null list throws when enumerated,
    /// and an empty list does nothing.
    /// </summary>
    public void MarkAsSubmitted(List<QUADETOR.Shared.ProxyData.UnassignedDrivingPeriod> unassignedDrivingPeriodList)
    {
      foreach (QUADETOR.Shared.ProxyData.UnassignedDrivingPeriod unassignedDrivingPeriod in unassignedDrivingPeriodList)
      {
        this.MarkAsSubmitted(unassignedDrivingPeriod);
      }
    }

    private void MarkAsSubmitted(QUADETOR.Shared.ProxyData.UnassignedDrivingPeriod unassignedDrivingPeriod)
    {
      SqlCeCommand command = null;

      try
      {
        command = this.CreateCommand();

        // Need key parameter
        base.AddSaveParms(command, unassignedDrivingPeriod);

        // The key from base.AddSaveParms is the only parameter this statement needs; the override
        // would add the whole field set.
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

    /// <summary>
    /// Sets IsClaimed on one period by its key, in the same way MarkAsSubmitted sets IsSubmitted.
    /// Exceptions go to HandleException, and the command is closed in every case.
    /// </summary>
    public void MarkAsClaimed(QUADETOR.Shared.ProxyData.UnassignedDrivingPeriod unassignedDrivingPeriod)
    {
      SqlCeCommand command = null;

      try
      {
        command = this.CreateCommand();

        // Need key parameter
        base.AddSaveParms(command, unassignedDrivingPeriod);

        command.CommandText = SQL_UPDATE_CLAIMED_COMMAND;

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

    /// <summary>
    /// Starts from an empty list. If the fetch fails and HandleException returns, the caller gets
    /// an empty list rather than null.
    /// </summary>
    public List<QUADETOR.Shared.ProxyData.UnassignedDrivingPeriod> FetchAllUnsubmitted()
    {
      List<QUADETOR.Shared.ProxyData.UnassignedDrivingPeriod> unassignedDrivingPeriodList = new List<QUADETOR.Shared.ProxyData.UnassignedDrivingPeriod>();

      SqlCeCommand command = null;

      try
      {
        command = this.CreateCommand();
        command.CommandText = SQL_SELECTUNSUBMITTED_COMMAND;
        unassignedDrivingPeriodList = this.ExecuteFetchList(command);
    	  // Runs inside the same try block, so a failure here is handled like a fetch failure, and
    	  // the list already fetched is still returned.
    	  this.GetRelatedData(unassignedDrivingPeriodList);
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
      return unassignedDrivingPeriodList;
    }

    /// <summary>
    /// Returns unsubmitted, unclaimed periods that started at or after date. For example, with date
    /// at 08:00 a period starting at 08:00 is returned, but one starting at 07:59 is not.
    /// </summary>
    public List<QUADETOR.Shared.ProxyData.UnassignedDrivingPeriod> FetchUnsubmittedByDate(DateTime date)
    {
        List<QUADETOR.Shared.ProxyData.UnassignedDrivingPeriod> unassignedDrivingPeriodList = new List<QUADETOR.Shared.ProxyData.UnassignedDrivingPeriod>();
  
        SqlCeCommand command = null;

        try
        {
            command = this.CreateCommand();
            command.CommandText = SQL_SELECTBYDATE_COMMAND;
            
            // Added here by hand, because AddSelectParms adds nothing.
            this.AddParm(command, "@dtStartDate", DbType.DateTime, date);
            unassignedDrivingPeriodList = this.ExecuteFetchList(command);
            this.GetRelatedData(unassignedDrivingPeriodList);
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
        return unassignedDrivingPeriodList;
    }

    #endregion

    #region PersistBase<UnassignedDrivingPeriod> Overrides

    /// <summary>
    /// Builds the period and two GpsLocation objects from one row. The defaults passed to ReadValue
    /// are -1 for the key, the coordinates, the distance and the odometers, DateTime.MinValue for
    /// the times, and null for the strings.
    /// </summary>
    protected override QUADETOR.Shared.ProxyData.UnassignedDrivingPeriod CreateEntityFrom(SqlCeDataReader reader)
    {
      QUADETOR.Shared.ProxyData.UnassignedDrivingPeriod unassignedDrivingPeriod = base.CreateEntityFrom(reader);

      unassignedDrivingPeriod.PrimaryKey = this.ReadValue(reader, "key", -1);
      unassignedDrivingPeriod.EobrIdentifier = this.ReadValue(reader, "eobrIdentifier", (string)null);
      unassignedDrivingPeriod.EobrSerialNumber = this.ReadValue(reader, "eobrSerialNumber", (string)null);
      unassignedDrivingPeriod.StartTime = this.ReadValue(reader, "startTime", DateTime.MinValue);
      
      QUADETOR.Shared.ProxyData.GpsLocation gpsLocation = null;

      gpsLocation = new QUADETOR.Shared.ProxyData.GpsLocation();
      gpsLocation.TimestampUtc = this.ReadValue(reader, "startGPSTimestamp", DateTime.MinValue);
      gpsLocation.LatitudeDegrees = this.ReadValue(reader, "startLatitudeDegrees", -1m);
      gpsLocation.LongitudeDegrees = this.ReadValue(reader, "startLongitudeDegrees", -1m);
      unassignedDrivingPeriod.StartLocation = gpsLocation;

      unassignedDrivingPeriod.StopTime = this.ReadValue(reader, "stopTime", DateTime.MinValue);

      gpsLocation = null;

      // A second GpsLocation is created for the stop location, so StartLocation and StopLocation
      // never share an instance.
      gpsLocation = new QUADETOR.Shared.ProxyData.GpsLocation();
      gpsLocation.TimestampUtc = this.ReadValue(reader, "stopGPSTimestamp", DateTime.MinValue);
      gpsLocation.LatitudeDegrees = this.ReadValue(reader, "stopLatitudeDegrees", -1m);
      gpsLocation.LongitudeDegrees = this.ReadValue(reader, "stopLongitudeDegrees", -1m);
      unassignedDrivingPeriod.StopLocation = gpsLocation;

      unassignedDrivingPeriod.Distance = this.ReadValue(reader, "distance", -1m);
      unassignedDrivingPeriod.StartOdometer = this.ReadValue(reader, "startOdometer", -1m);
      unassignedDrivingPeriod.StopOdometer = this.ReadValue(reader, "stopOdometer", -1m);

      return unassignedDrivingPeriod;
    }
    
    /// <summary>
    /// Empty because the select statements this class uses have no parameters;
    /// FetchUnsubmittedByDate adds its own.
    /// </summary>
    protected override void AddSelectParms(SqlCeCommand command)
    {}

    /// <summary>
    /// Adds the base parameters, including the key, and then every field, so the same set serves
    /// both insert and update.
    /// </summary>
    protected override void AddSaveParms(SqlCeCommand command, QUADETOR.Shared.ProxyData.UnassignedDrivingPeriod obj)
    {
      base.AddSaveParms(command, obj);

      this.AddParm(command, "@eobrIdentifier", DbType.String, obj.EobrIdentifier);
      this.AddParm(command, "@eobrSerialNumber", DbType.String, obj.EobrSerialNumber);
      this.AddParm(command, "@startTime", DbType.DateTime, obj.StartTime);
      
      // A start location that is null or reports IsEmpty is written as DB null in all three of its
      // columns.
      if (obj.StartLocation != null && !obj.StartLocation.IsEmpty())
      {
        this.AddParm(command, "@startGpsTimestamp", DbType.DateTime, obj.StartLocation.TimestampUtc);
        this.AddParm(command, "@startLatitudeDegrees", DbType.Decimal, obj.StartLocation.LatitudeDegrees);
        this.AddParm(command, "@startLongitudeDegrees", DbType.Decimal, obj.StartLocation.LongitudeDegrees);
      }
      else
      {
        this.AddParm(command, "@startGpsTimestamp", DbType.DateTime, DBNull.Value);
        this.AddParm(command, "@startLatitudeDegrees", DbType.Decimal, DBNull.Value);
        this.AddParm(command, "@startLongitudeDegrees", DbType.Decimal, DBNull.Value);
      }

      this.AddParm(command, "@stopTime", DbType.DateTime, obj.StopTime);

      // Same rule for the stop location.
      if (obj.StopLocation != null && !obj.StopLocation.IsEmpty())
      {
        this.AddParm(command, "@stopGpsTimestamp", DbType.DateTime, obj.StopLocation.TimestampUtc);
        this.AddParm(command, "@stopLatitudeDegrees", DbType.Decimal, obj.StopLocation.LatitudeDegrees);
        this.AddParm(command, "@stopLongitudeDegrees", DbType.Decimal, obj.StopLocation.LongitudeDegrees);
      }
      else
      {
        this.AddParm(command, "@stopGpsTimestamp", DbType.DateTime, DBNull.Value);
        this.AddParm(command, "@stopLatitudeDegrees", DbType.Decimal, DBNull.Value);
        this.AddParm(command, "@stopLongitudeDegrees", DbType.Decimal, DBNull.Value);
      }

      this.AddParm(command, "@distance", DbType.Decimal, obj.Distance);
      this.AddParm(command, "@startOdometer", DbType.Decimal, obj.StartOdometer);
      this.AddParm(command, "@stopOdometer", DbType.Decimal, obj.StopOdometer);
    }

    /// <summary>
    /// Fills the parameters of PublicInsertCommand from a reader over existing rows. What can be
    /// read depends on the build of the source; destinationVersion is not read.
    /// </summary>
    public void AddMigrationSaveParms(SqlCeCommand command, SqlCeDataReader reader, Version currentVersion, Version destinationVersion)
    {
      this.AddParm(command, "eobrIdentifier", DbType.String, reader);
      this.AddParm(command, "startTime", DbType.DateTime, reader);
      this.AddParm(command, "startGpsTimestamp", DbType.DateTime, reader);
      this.AddParm(command, "startLatitudeDegrees", DbType.Decimal, reader);
      this.AddParm(command, "startLongitudeDegrees", DbType.Decimal, reader);
      this.AddParm(command, "stopTime", DbType.DateTime, reader);
      this.AddParm(command, "stopGpsTimestamp", DbType.DateTime, reader);
      this.AddParm(command, "stopLatitudeDegrees", DbType.Decimal, reader);
      this.AddParm(command, "stopLongitudeDegrees", DbType.Decimal, reader);
      this.AddParm(command, "distance", DbType.Decimal, reader);
      this.AddParm(command, "isSubmitted", DbType.Boolean, reader);
      this.AddParm(command, "isClaimed", DbType.Boolean, reader);
      // Builds up to and including RELEASE_3054 have no serial number to read, so those rows get
      // an empty string.
      if (currentVersion.Build > ReleaseVersions.RELEASE_3054)
      {
        this.AddParm(command, "eobrSerialNumber", DbType.String, reader);
      }
      else
      {
        this.AddParm(command, "@eobrSerialNumber", DbType.String, string.Empty);
      }
      // Odometers are read only for builds above 3324; older rows store DB null for both. For
      // example, build 3324 gets nulls, while build 3325 reads both values.
      if (currentVersion.Build > 3324)
      {
        this.AddParm(command, "startOdometer", DbType.Decimal, reader);
        this.AddParm(command, "stopOdometer", DbType.Decimal, reader);
      }
      else
      {
        this.AddParm(command, "@startOdometer", DbType.Decimal, DBNull.Value);
        this.AddParm(command, "@stopOdometer", DbType.Decimal, DBNull.Value);
      }
    }
    #endregion

    #region PersistBase<UnassignedDrivingPeriod> Properties

    /// <summary>
    /// Pairs with AddMigrationSaveParms, which supplies both flag parameters this statement needs.
    /// </summary>
    public override string PublicInsertCommand
    {
      get { return SQL_PUBLICINSERT_COMMAND; }
    }
    protected override string SelectPrimaryKeyCommand
    {
      get { return SQL_SELECT_PRIMARYKEY_COMMAND; }
    }

    /// <summary>
    /// Makes base selects use the unsubmitted, unclaimed query instead of the full-table one.
    /// </summary>
    protected override string SelectCommand
    {
      get { return SQL_SELECTUNSUBMITTED_COMMAND; }
    }

    protected override string InsertCommand
    {
      get { return UnassignedDrivingPeriodPersist.SQL_INSERT_COMMAND; }
    }

    protected override string UpdateCommand
    {
      get { return UnassignedDrivingPeriodPersist.SQL_UPDATE_COMMAND; }
    }

    protected override string DeleteCommand
    {
      get { return SQL_DELETE_COMMAND; }
    }

    /// <summary>
    /// Used by the inherited purge, so only flagged rows older than the cutoff are deleted.
    /// </summary>
    protected override string PurgeCommand
    {
        get { return SQL_PURGE_COMMAND; }
    }

    #endregion
  }
  #endregion
}
