using System;
using System.Collections.Generic;

namespace QUADETOR.UI.Controller.Share
{
    /// <summary>
    /// Time offsets for updating
    /// </summary>
    public enum TimeOffsetKind
    {
        /// <summary>
        /// No offset or null
        /// </summary>
        None,
        /// <summary>
        /// Now is the offset time
        /// </summary>
        Now,
        /// <summary>
        /// 15 minute offset from now
        /// </summary>
        FifeteenMinutes,
        /// <summary>
        /// 30 minute offset from now
        /// </summary>
        ThiryMinutes,
        /// <summary>
        /// An hour from now
        /// </summary>
        OneHour,
        /// <summary>
        /// Use a set time
        /// </summary>
        ExactTime
    }

    /// <summary>
    /// Global State
    /// </summary>
    public enum StateConsts
    {
        /// <summary>
        /// Web Service
        /// </summary>
        QUADETORWebService = 0,
        /// <summary>
        /// Current User
        /// </summary>
        CurrentUser = 1,
        /// <summary>
        /// Current Log for Edit
        /// </summary>
        CurrentEmployeeLog = 2,
        /// <summary>
        /// Retain logs
        /// </summary>
        RetainLogs = 3,
        /// <summary>
        /// List of location codes
        /// </summary>
        LocationCodes = 4,
        /// <summary>
        /// Vehicle motion detector
        /// </summary>
        VehicleMotionDetector = 5,
        /// <summary>
        /// Is extend driving segments enabled
        /// </summary>
        IsExtendDrivingSegmentEnabled = 6,
        /// <summary>
        /// Has the driver extended their driving segment
        /// </summary>
        HasExtendedDrivingSegment = 7,
        /// <summary>
        /// Failure manager.
        /// </summary>
        FailureManager = 8,
        /// <summary>
        /// Mobile clock syncchronization checker.
        /// </summary>
        IsMobileClockSynchronized = 9,
        /// <summary>
        /// Delayed failure report.
        /// </summary>
        DelayedFailureReport = 10,
        /// <summary>
        /// Recent failure report list
        /// </summary>
        RecentFailureReportList = 11,
        /// <summary>
        /// Driving Violation Alert delay watcher
        /// </summary>
        DrivingViolationAlertTime = 12,
        /// <summary>
        /// Road side inspection mode setting
        /// </summary>
        RoadSideInspectionMode = 13,
        /// <summary>
        /// Edit log location setting
        /// </summary>
        PerformEditLogLocations = 14,
        /// <summary>
        /// Log event for edit
        /// </summary>
        LogEventForEdit = 15,
        /// <summary>
        /// Selected log for report
        /// </summary>
        SelectedLogForReport = 16,
        /// <summary>
        /// User list
        /// </summary>
        UserList = 17,
        /// <summary>
        /// Current designated driver
        /// </summary>
        CurrentDesignatedDriver = 18,
        /// <summary>
        /// Current drivers log
        /// </summary>
        CurrentDriversLog = 19,
        /// <summary>
        /// Last Odomter Reading
        /// </summary>
        LastOdometerReading = 20,
        /// <summary>
        /// Last GPS Location
        /// </summary>
        LastGPSLocation = 21,
        /// <summary>
        /// Timestamp of next routing
        /// </summary>
        NextRoutingTimestamp = 22,
        /// <summary>
        /// Current fuel being added
        /// </summary>
        WorkingFuelPurchase = 23,
        /// <summary>
        /// Timestamp of next engine recording
        /// </summary>
        NextEngineRecordingTimestamp = 24,
        /// <summary>
        /// Is this a new user login?
        /// </summary>
        IsNewUserLogin = 25,
        /// <summary>
        /// Eobr Record Processing Timestamp
        /// </summary>
        NextEobrRecordProcessingTimestamp = 26,
        /// <summary>
        /// Eobr Status Report - Last reading
        /// </summary>
        PreviousEobrStatusRecord = 27,
        /// <summary>
        /// Eobr Hard Brake Recording Timetsamp
        /// </summary>
        HardBrakeRecordingTimestamp = 28,
        /// <summary>
        /// Current Eobr configuration settings
        /// </summary>
        CurrentEobrConfig = 29,
        /// <summary>
        /// Ruleset Calc Engine
        /// </summary>
        RulesetCalcEngine = 30,
        /// <summary>
        /// Calc Engine Summary
        /// </summary>
        CalcEngineSummary = 31,
        /// <summary>
        /// Next Hos Server Update
        /// </summary>
        NextHosServerUpdateTimestamp = 32,
        /// <summary>
        /// Type of Next Alert Time Set for Driving type alerts
        /// </summary>
        NextDrivingAlertMessageType = 33,
        /// <summary>
        /// Any locations required but missing
        /// </summary>
        AnyLocationsMissing = 34,
        /// <summary> 
        /// Display Distance as Kilometers
        /// </summary>
        DisplayDistanceAsKilometers = 35, 
        /// <summary>
        /// Cross session vehicle insepction data store
        /// </summary> 
        CurrentVehicleInspection = 36,
        /// <summary>
        /// Holds the time to alert a rest break violation
        /// </summary>
        RestBreakViolationAlertTime = 37,
        /// <summary>
        /// Store rest break alert message type
        /// </summary>
        NextRestBreakAlertMessageType = 38

    }

    /// <summary>
    /// Event Statuses for a log.
    /// </summary>
    public enum LogSourceStatusEnum
    {
        /// <summary>
        /// Null is the zero value, so a log whose source was never set reads as Null rather than as
        /// one of the real sources. Keep it first; adding a member above it would shift every
        /// stored value.
        /// </summary>
        Null,
        /// <summary>
        /// Unsubmitted Log retrieved from Device
        /// </summary>
        LocalUnsubmitted,
        /// <summary>
        /// Device Log that had been submitted to server in at least one batch
        /// </summary>
        LocalSubmitted,
        /// <summary>
        /// Log retrieved from DMO
        /// </summary>
        DMOServerLog
    }

    /// <summary>
    /// Connection status for Eobr
    /// </summary>
    public enum EobrConnectionStatus
    {
        /// <summary>
        /// Null is the zero value, so a status that was never assigned reads as Null, not
        /// Disconnected. Code checking for a live link should test for Connected rather than for
        /// "not Disconnected".
        /// </summary>
        Null,
        Connected,
        Disconnected,
        /// <summary>
        /// Failure is separate from Disconnected, so callers can tell a recorder fault from a plain
        /// loss of link. Appending new members after it keeps the existing numeric values.
        /// </summary>
        Failure
    }

    /// <summary>
    /// CPU InstructionSet Ids
    /// </summary>
    public enum CpuInstructionSetId
    {
        /// <summary>
        /// Unknown and Desktop sit at 99 and 98, away from the device values 0 to 9, so they can be
        /// added without colliding with a device value. Note that zero is X86, not Unknown, so an
        /// unassigned field of this type reads as X86.
        /// </summary>
        Unknown = 99,
        Desktop = 98,
        //http://msdn2.microsoft.com/en-us/library/ms897577.aspx     
        X86 = 0,
        SH3 = 1,
        SH4 = 2,
        MIPSV4 = 3,
        MIPSV4_FP = 4,
        MIPSVII = 5,
        MIPSVII_FP = 6,
        MIPS16 = 7,
        ARMV4 = 8,
        /// <summary>
        /// ARMV4T is 9 here but 5 in CpuArchitectureId. Converting between the two enums by numeric
        /// cast would give the wrong member, so map them by name.
        /// </summary>
        ARMV4T = 9
    };

    /// <summary>
    /// CPU ArchitectureIds
    /// http://msdn2.microsoft.com/en-us/library/ms897577.aspx     
    /// </summary>
    public enum CpuArchitectureId
    {
        /// <summary>
        /// Unknown is zero, so a default or unset value of this type reads as Unknown, unlike
        /// CpuInstructionSetId.
        /// </summary>
        Unknown = 0,
        Intel = 1,
        MIPS = 2,
        ARM = 3,
        SHX = 4,
        /// <summary>
        /// The values are explicit because they may be compared with or cast from raw numbers.
        /// Renumbering would change what stored or received values mean.
        /// </summary>
        ARMV4T = 5
    };

    /// <summary>
    /// Hardware Type
    /// </summary>
    public enum HardwarePlatformId
    {
        /// <summary>
        /// No hardware type
        /// </summary>
        Null = 0,
        /// <summary>
        /// Win32 Desktop
        /// </summary>
        Win32,
        /// <summary>
        /// Win32Smart phone
        /// </summary>
        SmartPhone,
        /// <summary>
        /// Pocket PC device
        /// </summary>
        PocketPC,
        /// <summary>
        /// Platform device drivers not matching the platforms required
        /// </summary>
        Unsupported
    }

    /// <summary>
    /// Compliance effective dates by type
    /// </summary>
    public enum LogCheckerComplianceDatesTypeEnum
    {
        /// <summary>
        /// No Date Type Set
        /// </summary>
        Null,
        /// <summary>
        /// July 1 2013. Implementation of 30 minute break
        /// </summary>
        July2013_8HourDriving = 3,
        /// <summary>
        /// July 1 2013. Implementation of 24 hour reset
        /// </summary>
        July2013_34HourReset

    }
} //end namespace
