namespace QUADETOR.Testing.EobrTestAppEmb.Share
{
    public enum HardwarePlatformId
    {
        /// <summary>
        /// Null is the "not yet determined" sentinel that Globals.HardwarePlatform relies on for
        /// caching.
        /// </summary>
        Null = 0,
        Win32 = 1,
        SmartPhone = 2,
        PocketPC = 3,
        Unsupported = 4
    };

    public enum EobrConnectionStatus
    {
        Null = 0,
        Connected = 1,
        Disconnected = 2,
        Failure = 3
    };

    public enum CpuInstructionSetId
    {
        /// <summary>
        /// Unknown and Desktop use 99 and 98 so they stay clear of the numeric codes below.
        /// </summary>
        Unknown = 99,       // INSTRUCTION_SET_UNKNOWN

        Desktop = 98,       // INSTRUCTION_SET_DESKTOP 

        // NOTE: The following definitions come from HaliVersion.h on Wince 5.0 :
        X86 = 0,         // INTERNAL INFO Only: change HalIsValidInstructionSet() in HAL callback.c for setting
        SH3 = 1,         // SH3
        SH4 = 2,         // SH4

        MIPSV4 = 3,          // MIPS IV
        MIPSV4_FP = 4,          // MIPS IV + Floating Point
        /// <summary>
        /// The derived entries evaluate to 5 and 6, which continue the sequence before MIPS16 = 7.
        /// </summary>
        MIPSVII = (MIPSV4 + 2),    // MIPS VII      
        MIPSVII_FP = (MIPSV4 + 3), //   VII                 + FP       
        MIPS16 = 7, //   MIPS16, no FP       

        ARMV4 = 8,         // ARM v4
        /// <summary>
        /// ARMV4T evaluates to 9.
        /// </summary>
        ARMV4T = (ARMV4 + 1)  // ARM v4 thumb
    }

    public enum CpuArchitectureId
    {
        Unknown = 0,
        /// <summary>
        /// These must match the platform's processor architecture codes.
        /// </summary>
        Intel = 1,         // PROCESSOR_ARCHITECTURE_INTEL
        MIPS = 2,          // PROCESSOR_ARCHITECTURE_MIPS (technically == R-Series, not MIPS
        ARM = 3,          // PROCESSOR_ARCHITECTURE_ARM        
        SHX = 4,          // PROCESSOR_ARCHITECTURE_SHX        
        ARMV4T = 5,  
           
    };

    public enum TimeOffsetKind
    {
        None,
        Now,
        FifeteenMinutes,
        ThiryMinutes,
        OneHour,
        ExactTime
    }
}
