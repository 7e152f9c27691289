/*
 * Wraps Windows CE coredll.dll functions to report the platform name, the CPU instruction set and
 * the processor architecture, and to open a file through the shell. Each of the three properties
 * first tests Environment.OSVersion.Platform for WinCE and, off CE, returns a fixed answer without
 * any native call: "Win32", CpuInstructionSetId.Desktop or CpuArchitectureId.Intel. On CE,
 * PlatformName lets a Win32Exception escape on failure, while InstructionSetEnum and
 * ArchitectureEnum catch every exception and report Unknown. ShellExecute copies the path into an
 * unmanaged buffer, points a SHELLEXECUTEEX at it and frees the buffer once the call returns; the
 * class keeps no state between calls.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace QUADETOR.Testing.EobrTestAppEmb.Share
{
    class EnvironmentEx
    {
        #region SystemParametersInfo 함수
        /// <summary>
        /// Retrieves or sets the value of one of the system-wide parameters. 
        /// This function can also update the user profile while
        /// setting a parameter.
        /// </summary>
        [DllImport("coredll.dll", SetLastError = true)]
        internal extern static bool SystemParametersInfo(
            SystemParametersInfoAction action,
            int size,
            byte[] buffer,
            SystemParametersInfoFlags winini);

        /// <summary>
        /// Action codes for the first argument of SystemParametersInfo; within this class only
        /// GetPlatformType is passed, by PlatformName.
        /// </summary>
        public enum SystemParametersInfoAction
        {
            GetMouse = 0x0003,
            SetMouse = 0x0004,
            SetDeskWallpaper = 0x0014,
            SetDeskPattern = 0x0015,
            SetWorkArea = 0x002f,
            GetWorkArea = 0x0030,
            GetShowSounds = 0x0038,
            SetShowSounds = 0x0039,
            GetWheelScrollLines = 0x0068,
            SetWheelScrollLines = 0x0069,
            GetFontSmoothingContrast = 0x200C,
            SetFontSmoothingContrast = 0x200D,
            GetScreenSaveTimeout = 0x000E,
            SetScreenSaveTimeout = 0x000F,
            SetBatteryIdleTimeout = 0x00FB,  //Set the time, in seconds, that the 
            //system waits before shutting off the device.
            GetBatteryIdleTimeout = 0x00FC,
            SetExternalIdleTimeout = 0x00FD,
            GetExternalIdleTimeout = 0x00FE,
            SetWakeupIdleTimeout = 0x00FF,
            GetWakeupIdleTimeout = 0x0100,      //Retrieve the time, in seconds,  that the 
            //system waits before shutting off the device.
            GetPlatformType = 0x0101,
            GetOemInfo = 0x0102
        }

        /// <summary>
        /// The Win.ini user profile is updated.
        /// </summary>
        public enum SystemParametersInfoFlags
        {
            /// <summary>
            /// PlatformName passes None because it only reads a value, so nothing is written to the
            /// profile or broadcast.
            /// </summary>
            None = 0,
            UpdateIniFile = 0x01,
            SendChange = 0x02
        }
        #endregion

        #region CoreDll (coredll.dll)

        #region QueryInstructionSet 함수
        /// <summary>
        /// SetLastError = true lets InstructionSetEnum read the error with
        /// Marshal.GetLastWin32Error after a false return.
        /// </summary>
        [DllImport("coredll.dll", SetLastError = true)]
	    internal extern static bool QueryInstructionSet(
            uint dwInstructionSet,
            out CpuInstructionSet CurrentInstructionSet);

        // dwInstructionSet: Specifies an instruction set flag. 
        //The following values are defined.
        // PROCESSOR_QUERY_INSTRUCTION Retrieves the instruction set 
        //supported by the processor.
        // PROCESSOR_X86_32BIT_INSTRUCTION Processor is an x86-based 32-bit processor.
        // PROCESSOR_MIPS_MIPS16_INSTRUCTION Processor can run 16-bit MIPS code.
        // PROCESSOR_MIPS_MIPSII_INSTRUCTION Processor can run MIPS II code.
        // PROCESSOR_MIPS_MIPSII_FP_INSTRUCTION Processor can run MIPS II code 
        //with additional support for floating-point numbers.
        // PROCESSOR_MIPS_MIPSIV_INSTRUCTION Processor can run MIPS IV code.
        // PROCESSOR_MIPS_MIPSIV_FP_INSTRUCTION Processor can run MIPS IV code 
        //with additional support for floating-point numbers.
        // PROCESSOR_HITACHI_SH3_INSTRUCTION Processor is an SH3 processor.
        // PROCESSOR_HITACHI_SH3_DSP_INSTRUCTION Processor has extended instruction 
        //set for digital signal processing.
        // PROCESSOR_HITACHI_SH4_INSTRUCTION Processor is an SH4 processor.
        // PROCESSOR_ARM_V4_INSTRUCTION Processor is an ARMv4 processor.
        // PROCESSOR_ARM_V4I_INSTRUCTION Processor is an ARMv4 processor and supports 
        //the preload signals that were introduced into the ARM architecture as 
        //part of the ARMv5 instruction set.
        // PROCESSOR_ARM_V4T_INSTRUCTION Processor is an ARMv4 processor and supports 
        //Thumb instruction sets.

        internal enum CpuInstructionSet : int
        {
            /// <summary>
            /// These values equal the matching PROCESSOR_*_INSTRUCTION constants below, so the
            /// native result can be switched on directly; results with no member here, such as the
            /// SH3 DSP or ARM V4I codes, reach the default case in InstructionSetEnum and become
            /// Unknown.
            /// </summary>
            X86 = 0x00010001,
            SH3 = 0x04010000,
            SH4 = 0x04020001,
            MIPSV4 = 0x01030000,
            MIPSV4_FP = 0x01030001,
            MIPSVII = 0x01020000,
            MIPSVII_FP = 0x01020001,
            MIPS16 = 0x01010000,
            ARMV4 = 0x05010000,
            ARMV4T = 0x05030000,
        }
        #endregion

        #region GetSystemInfo 함수
        /// <summary>
        /// Fills the structure passed by reference and returns nothing, so ArchitectureEnum can
        /// only see a failure as a thrown exception; of the fields, only wProcessorArchitecture is
        /// read here.
        /// </summary>
        [DllImport("coredll.dll", SetLastError = true)]
        public extern static void GetSystemInfo(ref SYSTEM_INFO SystemInfo);

        /// <summary>
        /// InstructionSetEnum passes this zero flag, so the out parameter receives one of the
        /// values listed in CpuInstructionSet or another code that maps to Unknown.
        /// </summary>
        private const int PROCESSOR_QUERY_INSTRUCTION = 0x00000000;
        private const int PROCESSOR_X86_32BIT_INSTRUCTION = 0x00010001;
        private const int PROCESSOR_MIPS_MIPS16_INSTRUCTION = 0x01010000;
        private const int PROCESSOR_MIPS_MIPSII_INSTRUCTION = 0x01020000;
        private const int PROCESSOR_MIPS_MIPSIIFP_INSTRUCTION = 0x01020001;
        private const int PROCESSOR_MIPS_MIPSIV_INSTRUCTION = 0x01030000;
        private const int PROCESSOR_MIPS_MIPSIVFP_INSTRUCTION = 0x01030001;
        private const int PROCESSOR_HITACHI_SH3_INSTRUCTION = 0x04010000;
        private const int PROCESSOR_HITACHI_SH3DSP_INSTRUCTION = 0x04010001;
        private const int PROCESSOR_HITACHI_SH4_INSTRUCTION = 0x04020001;
        private const int PROCESSOR_ARM_V4_INSTRUCTION = 0x05010000;
        private const int PROCESSOR_ARM_V4FP_INSTRUCTION = 0x05010001;
        private const int PROCESSOR_ARM_V4I_INSTRUCTION = 0x05020000;
        private const int PROCESSOR_ARM_V4IFP_INSTRUCTION = 0x05020001;
        private const int PROCESSOR_ARM_V4T_INSTRUCTION = 0x05030000;
        private const int PROCESSOR_ARM_V4TFP_INSTRUCTION = 0x05030001;

        /// <summary>
        /// Compared against SYSTEM_INFO.wProcessorArchitecture in ArchitectureEnum; only ARM, SHX,
        /// Intel and MIPS get their own result, so Alpha, PPC, IA64, Alpha64 and the 0xFFFF value
        /// all map to Unknown.
        /// </summary>
        private const int PROCESSOR_ARCHITECTURE_INTEL = 0;
        private const int PROCESSOR_ARCHITECTURE_MIPS = 1;
        private const int PROCESSOR_ARCHITECTURE_ALPHA = 2;
        private const int PROCESSOR_ARCHITECTURE_PPC = 3;
        private const int PROCESSOR_ARCHITECTURE_SHX = 4;
        private const int PROCESSOR_ARCHITECTURE_ARM = 5;
        private const int PROCESSOR_ARCHITECTURE_IA64 = 6;
        private const int PROCESSOR_ARCHITECTURE_ALPHA64 = 7;
        private const int PROCESSOR_ARCHITECTURE_UNKNOWN = 0xFFFF;

        /// <summary>
        /// Field order and widths must mirror the native structure because GetSystemInfo writes
        /// into it by reference; C# gives structs sequential layout by default, so reordering or
        /// resizing a field shifts every field after it.
        /// </summary>
        internal struct SYSTEM_INFO 
        {
            public ushort wProcessorArchitecture;
            public ushort wReserved;
            public uint dwPageSize;
            public int lpMinimumApplicationAddress;
            public int lpMaximumApplicationAddress;
            public uint dwActiveProcessorMask;
            public uint dwNumberOfProcessors;
            public uint dwProcessorType;
            public uint dwAllocationGranularity;
            public ushort wProcessorLevel;
            public ushort wProcessorRevision;
        }
        #endregion

        #region ShellExecuteEx 함수
        [DllImport("coredll.dll", SetLastError = true)]
        private extern static int ShellExecuteEx(SHELLEXECUTEEX ex);

        /// <summary>
        /// String members are IntPtr rather than string, so ShellExecute supplies its own unmanaged
        /// UTF-16 buffer for lpFile and leaves the rest at IntPtr.Zero.
        /// </summary>
        class SHELLEXECUTEEX
        {
            public uint cbSize;
            public uint fMask;
            public IntPtr hwnd;
            public IntPtr lpVerb;
            public IntPtr lpFile;
            public IntPtr lpParameters;
            public IntPtr lpDirectory;
            public int nShow;
            public IntPtr hInstApp;
            public IntPtr lpIDList;
            public IntPtr lpClass;
            public IntPtr hkeyClass;
            public uint dwHotKey;
            public IntPtr hIcon;
            public IntPtr hProcess;
        }
        #endregion

        #region LocalAlloc 함수
        /// <summary>
        /// ShellExecute uses this pair to hold the path in unmanaged memory, allocating before
        /// ShellExecuteEx and freeing straight after it.
        /// </summary>
        [DllImport("coredll.dll", SetLastError = true)]
        private extern static IntPtr LocalAlloc(int flags, int size);

        [DllImport("coredll.dll", SetLastError = true)]
        private extern static void LocalFree(IntPtr ptr);

        #endregion
        #endregion

        public static string PlatformName
        {
            get 
            {
                if (Environment.OSVersion.Platform == PlatformID.WinCE)
                {
                    // 48 bytes hold 24 UTF-16 characters, the terminating null included; the same
                    // length is passed as the size so the native side knows the buffer limit.
                    byte[] pNameBytes = new byte[48];

                    if (SystemParametersInfo(
                        SystemParametersInfoAction.GetPlatformType,
                        pNameBytes.Length,
                        pNameBytes,
                        SystemParametersInfoFlags.None) == false)
                    {
                        // The last Win32 error is read at once, before any other native call can
                        // overwrite it.
                        throw new Win32Exception(
                            Marshal.GetLastWin32Error(), "Retrieving platform name failed");
                    }

                    String pName = System.Text.Encoding.Unicode.GetString(pNameBytes, 0, 
                        pNameBytes.Length);
                    // For a name of three characters, bytes 0 to 5 hold it and bytes 6 and 7 stay
                    // zero, so IndexOf returns 3 and Substring(0, 3) gives the name; if no null
                    // occurs in the 24 characters, IndexOf returns -1 and Substring throws
                    // ArgumentOutOfRangeException.
                    return pName.Substring(0, pName.IndexOf('\0'));
                }
                return "Win32";
            }
        }

        #region InstructionSetEnum
        public static CpuInstructionSetId InstructionSetEnum
        {
            get
            {
                // Desktop is the answer for any non-CE platform, since the native query is only
                // attempted on CE.
                CpuInstructionSetId setId = CpuInstructionSetId.Desktop;
                if (Environment.OSVersion.Platform == PlatformID.WinCE)
                {
                    // This starting value is replaced by the out argument of QueryInstructionSet
                    // before the switch reads it.
                    CpuInstructionSet instructionSet = CpuInstructionSet.X86;
                    try
                    {
                        // A false return is turned into a Win32Exception, which the catch below
                        // converts to Unknown, so a failed query reports Unknown instead of
                        // throwing.
                        if (QueryInstructionSet(
                            PROCESSOR_QUERY_INSTRUCTION, out instructionSet) == false)
                        {
                            throw new Win32Exception(
                                Marshal.GetLastWin32Error(), "Executing QueryInstructionSet failed");
                        }

                        switch (instructionSet)
                        {
                            case CpuInstructionSet.MIPS16:
                                setId = CpuInstructionSetId.MIPS16;
                                break;
                            case CpuInstructionSet.MIPSV4:
                                setId = CpuInstructionSetId.MIPSV4;
                                break;
                            case CpuInstructionSet.MIPSV4_FP:
                                setId = CpuInstructionSetId.MIPSV4_FP;
                                break;
                            case CpuInstructionSet.MIPSVII:
                                setId = CpuInstructionSetId.MIPSVII;
                                break;
                            case CpuInstructionSet.MIPSVII_FP:
                                setId = CpuInstructionSetId.MIPSVII_FP;
                                break;
                            case CpuInstructionSet.X86:
                                setId = CpuInstructionSetId.X86;
                                break;
                            case CpuInstructionSet.ARMV4:
                                setId = CpuInstructionSetId.ARMV4;
                                break;
                            case CpuInstructionSet.ARMV4T:
                                setId = CpuInstructionSetId.ARMV4T;
                                break;
                            case CpuInstructionSet.SH3:
                                setId = CpuInstructionSetId.SH3;
                                break;
                            case CpuInstructionSet.SH4:
                                setId = CpuInstructionSetId.SH4;
                                break;
                            // Every named CpuInstructionSet member has a case above, so only codes
                            // outside the enum, for example 0x05020000 for ARM V4I, arrive here.
                            default:
                                setId = CpuInstructionSetId.Unknown;
                                break;
                        }

                    }
                    catch (Exception)
                    {
                        // Catches the Win32Exception thrown above as well as any failure to call
                        // into coredll.dll, for example a missing entry point.
                        setId = CpuInstructionSetId.Unknown;
                    }
                }
                return setId;
            }
        }
        #endregion

        #region
        public static CpuArchitectureId ArchitectureEnum
        {
            get
            {
                CpuArchitectureId cpuArchId = CpuArchitectureId.Unknown;
                if (Environment.OSVersion.Platform == PlatformID.WinCE)
                {
                    SYSTEM_INFO sysInfo = new SYSTEM_INFO();
                    try
                    {
                        GetSystemInfo(ref sysInfo);
                        // The ushort field is compared with int constants; for example a value of
                        // 5 matches PROCESSOR_ARCHITECTURE_ARM and yields CpuArchitectureId.ARM.
                        switch (sysInfo.wProcessorArchitecture)
                        {
                            case PROCESSOR_ARCHITECTURE_ARM:
                                cpuArchId = CpuArchitectureId.ARM;
                                break;
                            case PROCESSOR_ARCHITECTURE_SHX:
                                cpuArchId = CpuArchitectureId.SHX;
                                break;
                            case PROCESSOR_ARCHITECTURE_INTEL:
                                cpuArchId = CpuArchitectureId.Intel;
                                break;
                            case PROCESSOR_ARCHITECTURE_MIPS:
                                cpuArchId = CpuArchitectureId.MIPS;
                                break;
                            default:
                                cpuArchId = CpuArchitectureId.Unknown;
                                break;
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception from the native call, such as a missing coredll.dll entry
                        // point, reports Unknown rather than propagating.
                        cpuArchId = CpuArchitectureId.Unknown;
                    }
                }
                else
                {
                    // Off CE the answer is Intel without querying, while InstructionSetEnum
                    // reports Desktop in the same case.
                    cpuArchId = CpuArchitectureId.Intel;
                }
                return cpuArchId;
            }
        }
        #endregion

        /// <summary>
        /// Does nothing for a null or empty path; otherwise opens it through ShellExecuteEx, and
        /// the void return gives the caller no word on whether that succeeded.
        /// </summary>
        public static void ShellExecute(String filePath)
        {
            if (filePath != null && filePath.Length > 0)
            {
                // Two bytes per UTF-16 code unit plus two for the null terminator: a path of 10
                // characters needs 22 bytes.
                int allocSize = filePath.Length * 2 + 2;
                IntPtr filePtr = LocalAlloc(0x40, allocSize);

                // Encoding.Unicode yields exactly Length * 2 bytes, so copying allocSize - 2 bytes
                // writes the whole path and leaves the last two bytes for the terminator.
                Marshal.Copy(Encoding.Unicode.GetBytes(filePath), 0, filePtr, 
                    allocSize - 2);

                SHELLEXECUTEEX shellEx = new SHELLEXECUTEEX();
                // 60 is 15 fields of 4 bytes each, which matches the 32-bit layout of
                // SHELLEXECUTEEX.
                shellEx.cbSize = 60;
                // All fields other than cbSize, nShow and lpFile are cleared, so no verb,
                // parameters, directory or mask flags are sent.
                shellEx.dwHotKey = 0;
                shellEx.fMask = 0;
                shellEx.hIcon = IntPtr.Zero;
                shellEx.hInstApp = IntPtr.Zero;
                shellEx.hProcess = IntPtr.Zero;
                shellEx.lpClass = IntPtr.Zero;
                shellEx.lpDirectory = IntPtr.Zero;
                shellEx.lpIDList = IntPtr.Zero;
                shellEx.lpParameters = IntPtr.Zero;
                shellEx.lpVerb = IntPtr.Zero;
                shellEx.nShow = 1;
                shellEx.lpFile = filePtr;

                // LocalFree runs only after ShellExecuteEx has returned, because the native call
                // reads the path through lpFile.
                ShellExecuteEx(shellEx);
                LocalFree(filePtr);
            }
        }
    }
}
