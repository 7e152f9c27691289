-- Schema of the empty template database DataFiles/EmptyDB/QUADETOR.sdf (SQLite file under the SQL CE name),
-- made at build time by EmptyDB.targets with sqlite3. Tables and columns are the ones the persist classes
-- (src/DataAccess/DB/*Persist.cs) and DBMigrationFacade read and write.
-- [Key] INTEGER PRIMARY KEY AUTOINCREMENT stands for SQL CE's IDENTITY. Text and GUID columns are COLLATE NOCASE,
-- since SQL CE compares text without regard to case.
-- zsVersion: the build number is above every release the migration code compares a source database with (up to 4800),
-- so a database made from this template keeps all its columns when a later template migrates it.

CREATE TABLE zsVersion (currentMajor int NOT NULL, currentMinor int NOT NULL, currentBuild int NOT NULL, currentRevision int NOT NULL);

CREATE TABLE Company ([Key] INTEGER PRIMARY KEY AUTOINCREMENT, ActivationCode nvarchar(100) COLLATE NOCASE, CompanyName nvarchar(100) COLLATE NOCASE,
  Username nvarchar(100) COLLATE NOCASE, Password nvarchar(200) COLLATE NOCASE, DailyLogStartTime int, LogPurgeDayCount int, IsActivated bit,
  EobrDiscoveryPasskey nvarchar(100) COLLATE NOCASE, EobrCommunicationMode int, EobrSleepModeMinutes int, EobrCollectionRateSeconds int,
  AllowDriversCompleteDVIR bit, GeneratePreTripDVIRWithDefectAlert bit, ActivationDate datetime);

CREATE TABLE [User] ([Key] INTEGER PRIMARY KEY AUTOINCREMENT, EmployeeId uniqueidentifier COLLATE NOCASE, CompanyKey int,
  EmployeeCode nvarchar(50) COLLATE NOCASE, FullName nvarchar(100) COLLATE NOCASE, UserName nvarchar(50) COLLATE NOCASE,
  Password nvarchar(100) COLLATE NOCASE, LastLoginTimestamp datetime, LastLogoutTimestamp datetime);

CREATE TABLE EmployeeRule ([Key] INTEGER PRIMARY KEY AUTOINCREMENT, EmployeeId uniqueidentifier COLLATE NOCASE, Distance numeric(18,4), Minutes int,
  TimezoneType int, RulesetType int, DriverType int, Is34HourReset bit, IsShortHaulException bit, AdditionalRulesets nvarchar(200) COLLATE NOCASE,
  IntCDRuleset int, IntUSRuleset int, IsHaulingExplosivesAllowed bit, IsHaulingExplosivesDefault bit);

CREATE TABLE LocationCode ([Key] INTEGER PRIMARY KEY AUTOINCREMENT, CompanyKey int, Code nvarchar(50) COLLATE NOCASE, Location nvarchar(200) COLLATE NOCASE);

CREATE TABLE RoutePosition ([Key] INTEGER PRIMARY KEY AUTOINCREMENT, EobrId nvarchar(50) COLLATE NOCASE, EobrSerialNumber nvarchar(50) COLLATE NOCASE,
  GpsTimestamp datetime, GpsLatitude numeric(18,6), GpsLongitude numeric(18,6), Odometer numeric(18,2), IsSubmitted bit);

CREATE TABLE UnassignedDrivingPeriod ([Key] INTEGER PRIMARY KEY AUTOINCREMENT, EobrIdentifier nvarchar(50) COLLATE NOCASE,
  EobrSerialNumber nvarchar(50) COLLATE NOCASE, StartTime datetime, StartGPSTimestamp datetime, StartLatitudeDegrees numeric(18,6),
  StartLongitudeDegrees numeric(18,6), StopTime datetime, StopGPSTimestamp datetime, StopLatitudeDegrees numeric(18,6),
  StopLongitudeDegrees numeric(18,6), Distance numeric(18,2), StartOdometer numeric(18,2), StopOdometer numeric(18,2), IsSubmitted bit, IsClaimed bit);

CREATE TABLE UnassignedEobrFailurePeriod ([Key] INTEGER PRIMARY KEY AUTOINCREMENT, EobrIdentifier nvarchar(50) COLLATE NOCASE,
  EobrSerialNumber nvarchar(50) COLLATE NOCASE, StartTime datetime, StopTime datetime, Message nvarchar(500) COLLATE NOCASE, IsSubmitted bit);

CREATE TABLE EngineRecord ([Key] INTEGER PRIMARY KEY AUTOINCREMENT, DriverEmployeeId nvarchar(50) COLLATE NOCASE, EobrSerialNumber nvarchar(50) COLLATE NOCASE,
  EobrTractorNumber nvarchar(50) COLLATE NOCASE, EobrTimestamp datetime, GpsTimestamp datetime, GpsLatitude numeric(18,6), GpsLongitude numeric(18,6),
  Speedometer numeric(18,2), Odometer numeric(18,2), Tachometer numeric(18,2), EobrOverallStatus int, RecordType int,
  FuelEconomyInstant numeric(18,2), FuelEconomyAverage numeric(18,2), CruiseControlSet bit, FuelUseTotal numeric(18,2), BrakePressure numeric(18,2),
  TransmissionSelected nvarchar(20) COLLATE NOCASE, TransmissionAttained nvarchar(20) COLLATE NOCASE, IsSubmitted bit);

CREATE TABLE EobrDevice ([Key] INTEGER PRIMARY KEY AUTOINCREMENT, SerialNumber nvarchar(50) COLLATE NOCASE, TractorNumber nvarchar(50) COLLATE NOCASE,
  DatabusType int, SleepModeMinutes int, DataCollectionRate int, FirmwareVersion nvarchar(50) COLLATE NOCASE, DiscoveryPasskey nvarchar(100) COLLATE NOCASE,
  OdometerCalibrationDate datetime, EobrOdometer numeric(18,2), DashboardOdometer numeric(18,2), SpeedometerThreshold numeric(18,2),
  TachometerThreshold numeric(18,2), HardBrakeThreshold numeric(18,2), IsSubmitted bit);

CREATE TABLE EmployeeLog ([Key] INTEGER PRIMARY KEY AUTOINCREMENT, UserKey int, LogDate datetime, TotalLogDistance numeric(18,2), HasReturnedToLocation bit,
  DriverType int, Ruleset int, Timezone int, MobileStartTimestamp datetime, MobileEndTimestamp datetime, MobileRecordedDistance numeric(18,2),
  MobileEOBRIdentifier nvarchar(50) COLLATE NOCASE, TractorNumbers nvarchar(200) COLLATE NOCASE, TrailerNumbers nvarchar(200) COLLATE NOCASE,
  ShipmentInfo nvarchar(500) COLLATE NOCASE, LogSourceStatusEnum int, IsShortHaulExceptionUsed bit, CanadaDeferralType int,
  WeeklyResetStartTimestamp datetime, IsWeeklyResetUsed bit, IsWeeklyResetUsedOverridden bit, IsHaulingExplosives bit);

CREATE TABLE LogEvent ([Key] INTEGER PRIMARY KEY AUTOINCREMENT, EmployeeLogKey int, StartTime datetime, DutyStatusEnum int, IsStartTimeValidated bit,
  LocationName nvarchar(200) COLLATE NOCASE, OdometerReading numeric(18,2), EndOdometerReading numeric(18,2), GPSTimestamp datetime,
  LatitudeDegrees numeric(18,6), LongitudeDegrees numeric(18,6), GPSDecodedLocation nvarchar(200) COLLATE NOCASE, RulesetType int);

CREATE TABLE LogFailureReport ([Key] INTEGER PRIMARY KEY AUTOINCREMENT, EmployeeLogKey int, Category int, StartTime datetime, StopTime datetime,
  Message nvarchar(500) COLLATE NOCASE);

CREATE TABLE LogTeamDriver ([Key] INTEGER PRIMARY KEY AUTOINCREMENT, EmployeeLogKey int, StartTime datetime, EndTime datetime,
  EmployeeCode nvarchar(50) COLLATE NOCASE, DisplayName nvarchar(100) COLLATE NOCASE);

CREATE TABLE FuelPurchase ([Key] INTEGER PRIMARY KEY AUTOINCREMENT, FuelAmount numeric(18,3), FuelClassification int, FuelUnit int, FuelCost numeric(18,2),
  InvoiceNumber nvarchar(50) COLLATE NOCASE, PurchaseDate datetime, StateCode nvarchar(10) COLLATE NOCASE, VendorName nvarchar(100) COLLATE NOCASE,
  TractorNumber nvarchar(50) COLLATE NOCASE, IsSubmitted bit);

CREATE TABLE LogCheckerComplianceDates ([Key] INTEGER PRIMARY KEY AUTOINCREMENT, ComplianceDate datetime, ItemEnum int,
  Description nvarchar(200) COLLATE NOCASE);

CREATE TABLE VehicleInspection ([Key] INTEGER PRIMARY KEY AUTOINCREMENT, EobrSerialNumber nvarchar(50) COLLATE NOCASE,
  EobrTractorNumber nvarchar(50) COLLATE NOCASE, TrailerNumber nvarchar(50) COLLATE NOCASE, InspectionTimestamp datetime, IsConditionSatisfactory bit,
  AreDefectsCorrected bit, AreCorrectionsNotNeeded bit, ReviewedByName nvarchar(100) COLLATE NOCASE, ReviewedByDate datetime,
  ReviewedByEmployeeId nvarchar(50) COLLATE NOCASE, Notes nvarchar(1000) COLLATE NOCASE, IsPoweredUnit bit, CreatedByUserKey int, InspectionType int,
  CertifiedByName nvarchar(100) COLLATE NOCASE, CertifiedByDate datetime, SubmitTimestamp datetime, IsSubmitted bit);

CREATE TABLE VehicleInspectionDefect ([Key] INTEGER PRIMARY KEY AUTOINCREMENT, VehicleInspectionKey int, Defect int);

INSERT INTO zsVersion (currentMajor, currentMinor, currentBuild, currentRevision) VALUES (1, 0, 5000, 0);
