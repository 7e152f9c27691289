using System;
using System.Text;
using System.Runtime.InteropServices;
using System.ComponentModel;

using QUADETOR.UI.Controller.Share;

namespace QUADETOR.UI.Controller.Utility
{
    /// <summary>
    /// Reads platform name, CPU instruction set and architecture, and free storage through coredll.
    /// It can also open a file with its associated program. Each query falls back to a desktop
    /// answer when not running on Windows CE.
    /// </summary>
    class EnvironmentEx
    {
        private const int PROCESSOR_QUERY_INSTRUCTION = 0;
        private const int PROCESSOR_X86_32BIT_INSTRUCTION = 65537;
        private const int PROCESSOR_MIPS_MIPS16_INSTRUCTION = 16842752;
        private const int PROCESSOR_MIPS_MIPSII_INSTRUCTION = 16908288;
        private const int PROCESSOR_MIPS_MIPSIIFP_INSTRUCTION = 16908289;
        private const int PROCESSOR_MIPS_MIPSIV_INSTRUCTION = 16973824;
        private const int PROCESSOR_MIPS_MIPSIVFP_INSTRUCTION = 16973825;
        private const int PROCESSOR_HITACHI_SH3_INSTRUCTION = 67174400;
        private const int PROCESSOR_HITACHI_SH3DSP_INSTRUCTION = 67174401;
        private const int PROCESSOR_HITACHI_SH4_INSTRUCTION = 67239937;
        private const int PROCESSOR_ARM_V4_INSTRUCTION = 83951616;
        private const int PROCESSOR_ARM_V4FP_INSTRUCTION = 83951617;
        private const int PROCESSOR_ARM_V4I_INSTRUCTION = 84017152;
        private const int PROCESSOR_ARM_V4IFP_INSTRUCTION = 84017153;
        private const int PROCESSOR_ARM_V4T_INSTRUCTION = 84082688;
        private const int PROCESSOR_ARM_V4TFP_INSTRUCTION = 84082689;
        private const int PROCESSOR_ARCHITECTURE_INTEL = 0;
        private const int PROCESSOR_ARCHITECTURE_MIPS = 1;
        private const int PROCESSOR_ARCHITECTURE_ALPHA = 2;
        private const int PROCESSOR_ARCHITECTURE_PPC = 3;
        private const int PROCESSOR_ARCHITECTURE_SHX = 4;
        private const int PROCESSOR_ARCHITECTURE_ARM = 5;
        private const int PROCESSOR_ARCHITECTURE_IA64 = 6;
        private const int PROCESSOR_ARCHITECTURE_ALPHA64 = 7;
        private const int PROCESSOR_ARCHITECTURE_UNKNOWN = 65535;

		/// <summary>
		///     The SHELLEXECUTEINFO structure contains information used by ShellExecuteEx.
		/// </summary>
		private class SHELLEXECUTEEX
		{
			/// <summary>
			///     Size of this structure, in bytes.
			/// </summary>
			public uint cbSize;
			/// <summary>
			///     Flags that indicate the content and validity of the other structure members.
			/// </summary>
			public uint fMask;
			/// <summary>
			///     An owner window for any message boxes that the system displays for the application.
			/// </summary>
			public IntPtr hwnd;
			/// <summary>
			///     A null-terminated string that specifies the action to be performed. The set of available verbs depends
			/// on the file type. Generally, the actions available from an object's shortcut menu are available verbs.
			/// </summary>
			public IntPtr lpVerb;
			/// <summary>
			///     A pointer to a null-terminated string that specifies the name of the file or object on which to execute the
			/// specified verb. To specify a Shell namespace object, pass the fully-qualified parse name. Note that not all verbs
			/// are supported on all objects. For example, not all document types support the "print" verb.
			/// </summary>
			public IntPtr lpFile;
			/// <summary>
			///     Optional pointer to a null-terminated string that contains the application parameters. The parameters must
			/// be separated by spaces.
			/// </summary>
			public IntPtr lpParameters;
			/// <summary>
			///     Optional pointer to a null-terminated string that specifies the name of the working  directory. If this
			/// member is not specified, the current directory is used as the working directory.
			/// </summary>
			public IntPtr lpDirectory;
			/// <summary>
			///     Flags that specify how an application is to be shown when it is opened.
			/// </summary>
			public int nShow;
			/// <summary>
			///     Members windows 95: Do not use
			/// </summary>
			public IntPtr hInstApp;
			/// <summary>
			///     Optional parameter that specifies an ITEMIDLIST structure that identifies the file to execute.
			/// uses (SEE_MASK_IDLIST)
			/// </summary>
			public IntPtr lpIDList;
			/// <summary>
			///     Optional parameter that specifies a pointer to a string that specifies the name of a file class or GUID.
			/// uses (SEE_MASK_CLASSNAME)
			/// </summary>
			public IntPtr lpClass;
			/// <summary>
			///     not used
			/// </summary>
			public IntPtr hkeyClass;
			/// <summary>
			///     Optional parameter that specifies a keyboard shortcut to be associated with the application. The low-order word
			/// is the virtual key code, and the high-order word is modifier flags (HOTKEYF_ constants).
			/// uses (SEE_MASK_HOTKEY)
			/// </summary>
			public uint dwHotKey;
			/// <summary>
			///     Optional parameter that specifies a handle to an icon used for the file class.
			/// uses (SEE_MASK_ICON)
			/// </summary>
			public IntPtr hIcon;
			/// <summary>
			///     Optional parameter that specifies a handle to a process that is executing the ShellExecuteEx function.
			/// This member is set on return, and is never used as an input value, despite the fact that it is in the input portion
			/// of the structure.
			/// </summary>
			public IntPtr hProcess;
		}

        /// <summary>
        /// Values are taken from the constants above so QueryInstructionSet can write its result
        /// straight into this enum. Values not listed here fall to the default branch of the switch
        /// that maps them.
        /// </summary>
        internal enum CpuInstructionSet
        {
            X86 = PROCESSOR_X86_32BIT_INSTRUCTION,
            SH3 = PROCESSOR_HITACHI_SH3_INSTRUCTION,
            SH4 = PROCESSOR_HITACHI_SH4_INSTRUCTION,
            MIPSV4 = PROCESSOR_MIPS_MIPSIV_INSTRUCTION,
            MIPSV4_FP = PROCESSOR_MIPS_MIPSIVFP_INSTRUCTION,
            MIPSVII = PROCESSOR_MIPS_MIPSII_INSTRUCTION,
            MIPSVII_FP = PROCESSOR_MIPS_MIPSIIFP_INSTRUCTION,
            MIPS16 = PROCESSOR_MIPS_MIPS16_INSTRUCTION,
            ARMV4 = PROCESSOR_ARM_V4_INSTRUCTION,
            ARMV4T = PROCESSOR_ARM_V4T_INSTRUCTION
        }

        /// <summary>
        /// Field order and sizes must match the native structure exactly, because GetSystemInfo
        /// fills it by reference. The address fields are Int32, which fits 32-bit pointers only.
        /// </summary>
        internal struct SYSTEM_INFO
        {
            public UInt16 wProcessorArchitecture;
            public UInt16 wReserved;
            public UInt32 dwPageSize;
            public Int32 lpMinimumApplicationAddress;
            public Int32 lpMaximumApplicationAddress;
            public UInt32 dwActiveProcessorMask;
            public UInt32 dwNumberOfProcessors;
            public UInt32 dwProcessorType;
            public UInt32 dwAllocationGranularity;
            public UInt16 wProcessorLevel;
            public UInt16 wProcessorRevision;
        } ;

        #region "Interop Definitions"

        /// <summary>
        /// These values are passed to SystemParametersInfo unchanged, so each one must equal the
        /// native action code.
        /// </summary>
        public enum SystemParametersInfoAction
        {
            GetMouse = 3,
            SetMouse = 4,
            SetDeskWallpaper = 0x14,
            SetDeskPattern = 0x15,
            SetWorkArea = 0x2f,
            GetWorkArea = 0x30,
            GetShowSounds = 0x38,
            SetShowSounds = 0x39,
            GetWheelScrollLines = 0x68,
            SetWheelScrollLines = 0x69,
            GetFontSmoothingContrast = 0x200c,
            SetFontSmoothingContrast = 0x200d,
            GetScreenSaveTimeout = 14,
            SetScreenSaveTimeout = 15,
            SetBatteryIdleTimeout = 0xfb,
            GetBatteryIdleTimeout = 0xfc,
            SetExternalIdleTimeout = 0xfd,
            GetExternalIdleTimeout = 0xfe,
            SetWakeupIdleTimeout = 0xff,
            GetWakeupIdleTimeout = 0x100,
            GetPlatformType = 0x101,
            GetOemInfo = 0x102
        }

        public enum SystemParametersInfoFlags
        {
            None = 0,
            UpdateIniFile = 1,
            SendChange = 2
        }

        /// <summary>
        /// Buffer size and contents depend on the action. For GetPlatformType the buffer receives a
        /// null-terminated UTF-16 string.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SystemParametersInfo", SetLastError = true)]
        internal static extern bool SystemParametersInfo(
           SystemParametersInfoAction action,
           int size,
           byte[] buffer,
           SystemParametersInfoFlags winini);

        #endregion

        [DllImport("coredll.dll", EntryPoint = "QueryInstructionSet", SetLastError = true)]
        internal static extern bool QueryInstructionSet(uint dwInstructionSet, out CpuInstructionSet CurrentInstructionSet);
      
        [DllImport("coredll.dll", EntryPoint = "GetSystemInfo", SetLastError = true)]
        public static extern void GetSystemInfo(ref SYSTEM_INFO SystemInfo);

        [DllImport("coredll.dll", EntryPoint = "ShellExecuteEx", SetLastError = true)]
        private static extern int ShellExecuteEx(SHELLEXECUTEEX ex);

        [DllImport("coredll.dll", EntryPoint = "LocalAlloc", SetLastError = true)]
        private static extern IntPtr LocalAlloc(int flags, int size);

        [DllImport("coredll.dll", EntryPoint = "LocalFree", SetLastError = true)]
        private static extern void LocalFree(IntPtr ptr);

        [DllImport("coredll.dll", EntryPoint="GetDiskFreeSpaceEx", SetLastError=true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GetDiskFreeSpaceEx(
            string lpDirectoryName,   // directory name
            out UInt64 lpFreeBytesAvailable,    // bytes available to caller
            out UInt64 lpTotalNumberOfBytes,    // bytes on disk
            out UInt64 lpTotalNumberOfFreeBytes // free bytes on disk
            );

        /// <summary>
        /// On Windows CE this returns the device's platform string. Anywhere else it returns
        /// "Win32" without calling native code.
        /// </summary>
        public static string PlatformName
        {
            get
            {
                if (Environment.OSVersion.Platform == PlatformID.WinCE)
                {
                    // 48 bytes hold 24 UTF-16 characters, the terminating null included.
                    byte[] bytes = new byte[48];
                    // Failure is reported as a Win32Exception that carries the native error code.
                    // SetLastError on the import is what makes that code available.
                    if (!SystemParametersInfo(SystemParametersInfoAction.GetPlatformType, bytes.Length, bytes, SystemParametersInfoFlags.None))
                        throw new System.ComponentModel.Win32Exception(
                            Marshal.GetLastWin32Error(),
                            "Retrieving platform name failed"
                           );

                    string platformName = System.Text.Encoding.Unicode.GetString(bytes, 0, bytes.Length);
                    // Cuts the string at the first null. If the buffer holds no null, IndexOf
                    // returns -1 and Substring throws ArgumentOutOfRangeException.
                    return platformName.Substring(0, platformName.IndexOf("\0"));
                }
                else
                    return "Win32";
            }
        }

        /// <summary>
        /// Off Windows CE this is always Desktop. On Windows CE any failure, or an instruction set
        /// not listed, gives Unknown rather than an exception.
        /// </summary>
        public static CpuInstructionSetId InstructionSetEnum
        {
            get
            {
                CpuInstructionSetId cpuInstructionSetId = CpuInstructionSetId.Desktop;

                if (Environment.OSVersion.Platform == PlatformID.WinCE)
                {
                    EnvironmentEx.CpuInstructionSet cpuInstructionSet = EnvironmentEx.CpuInstructionSet.X86;
                    try
                    {
                        // The query value asks for the current instruction set, which comes back
                        // through the out parameter.
                        if (!EnvironmentEx.QueryInstructionSet(PROCESSOR_QUERY_INSTRUCTION, out cpuInstructionSet))
                            throw new System.ComponentModel.Win32Exception(
                                Marshal.GetLastWin32Error(),
                                "Executing QueryInstructionSet failed"
                               );

                        switch (cpuInstructionSet)
                        {
                            case (EnvironmentEx.CpuInstructionSet.ARMV4):
                                cpuInstructionSetId = CpuInstructionSetId.ARMV4;
                                break;

                            case (EnvironmentEx.CpuInstructionSet.ARMV4T):
                                cpuInstructionSetId = CpuInstructionSetId.ARMV4T;
                                break;

                            case (EnvironmentEx.CpuInstructionSet.MIPS16):
                                cpuInstructionSetId = CpuInstructionSetId.MIPS16;
                                break;

                            case (EnvironmentEx.CpuInstructionSet.MIPSV4):
                                cpuInstructionSetId = CpuInstructionSetId.MIPSV4;
                                break;

                            case (EnvironmentEx.CpuInstructionSet.MIPSV4_FP):
                                cpuInstructionSetId = CpuInstructionSetId.MIPSV4_FP;
                                break;

                            case (EnvironmentEx.CpuInstructionSet.MIPSVII):
                                cpuInstructionSetId = CpuInstructionSetId.MIPSVII;
                                break;

                            case (EnvironmentEx.CpuInstructionSet.MIPSVII_FP):
                                cpuInstructionSetId = CpuInstructionSetId.MIPSVII_FP;
                                break;

                            case (EnvironmentEx.CpuInstructionSet.SH3):
                                cpuInstructionSetId = CpuInstructionSetId.SH3;
                                break;

                            case (EnvironmentEx.CpuInstructionSet.SH4):
                                cpuInstructionSetId = CpuInstructionSetId.SH4;
                                break;

                            case (EnvironmentEx.CpuInstructionSet.X86):
                                cpuInstructionSetId = CpuInstructionSetId.X86;
                                break;

                            default:
                                cpuInstructionSetId = CpuInstructionSetId.Unknown;
                                break;
                        }
                    }
                    catch (Exception)
                    {
                        cpuInstructionSetId = CpuInstructionSetId.Unknown;
                    }
                }
                return (cpuInstructionSetId);
            }
        }

        /// <summary>
        /// Off Windows CE this always reports Intel. On Windows CE only ARM, SHX, Intel and MIPS
        /// are mapped, and anything else, or an exception, gives Unknown.
        /// </summary>
        public static CpuArchitectureId ArchitectureEnum
        {
            get
            {
                CpuArchitectureId cpuArchitectureId = CpuArchitectureId.Unknown;

                if (Environment.OSVersion.Platform == PlatformID.WinCE)
                {
                    EnvironmentEx.SYSTEM_INFO si = new EnvironmentEx.SYSTEM_INFO();
                    try
                    {
                        EnvironmentEx.GetSystemInfo(ref si);
                        // The native field is a 16-bit value, compared against the architecture
                        // constants declared at the top of the class.
                        switch (si.wProcessorArchitecture)
                        {
                            case (PROCESSOR_ARCHITECTURE_ARM):
                                cpuArchitectureId = CpuArchitectureId.ARM;
                                break;

                            case (PROCESSOR_ARCHITECTURE_SHX):			// Hitachi SH3 and SH4
                                cpuArchitectureId = CpuArchitectureId.SHX;
                                break;

                            case (PROCESSOR_ARCHITECTURE_INTEL):		// Intel (incl. some Geode boards)
                                cpuArchitectureId = CpuArchitectureId.Intel;
                                break;

                            case (PROCESSOR_ARCHITECTURE_MIPS):			// MIPS
                                cpuArchitectureId = CpuArchitectureId.MIPS;
                                break;

                            default:
                                cpuArchitectureId = CpuArchitectureId.Unknown;
                                break;
                        }
                    }
                    catch (Exception)
                    {
                        cpuArchitectureId = CpuArchitectureId.Unknown;
                    }
                }
                else
                    cpuArchitectureId = CpuArchitectureId.Intel;

                return (cpuArchitectureId);
            }
        }

        /// <summary>
        /// Opens the file with its associated program, shown normally. A null or empty path does
        /// nothing.
        /// </summary>
        public static void ShellExecute(string filePath )
		{
            if (filePath != null && filePath.Length > 0)
            {
                // Convert input string to unmanaged array of WCHAR
                int strBytes = (filePath.Length * 2) + 2;
                IntPtr wstring = LocalAlloc(0x40, strBytes);
                // Copies only the character bytes. The last two allocated bytes are not written
                // here and hold the terminator.
                Marshal.Copy(System.Text.Encoding.Unicode.GetBytes(filePath), 0, wstring, strBytes - 2);

                SHELLEXECUTEEX ex = new SHELLEXECUTEEX();
                // 60 is fifteen 4-byte members, matching the structure's size on 32-bit Windows
                // CE.
                ex.cbSize = (uint)60;
                ex.dwHotKey = (uint)0;
                ex.fMask = (uint)0;
                ex.hIcon = System.IntPtr.Zero;
                ex.hInstApp = System.IntPtr.Zero;
                ex.hProcess = System.IntPtr.Zero;
                ex.lpClass = System.IntPtr.Zero;
                ex.lpDirectory = System.IntPtr.Zero;
                ex.lpIDList = System.IntPtr.Zero;
                ex.lpParameters = System.IntPtr.Zero;
                ex.lpVerb = System.IntPtr.Zero;
                // nShow of 1 asks for the window to be shown normally. With fMask at 0 no optional
                // members are used.
                ex.nShow = 1;
                ex.lpFile = wstring;
                // The unmanaged string must stay allocated until this call returns, so it is freed
                // only afterwards.
                ShellExecuteEx(ex);

                // Free the previously allocated unmanaged memory
                LocalFree(wstring);
            }
		}

        /// <summary>
        /// Returns false, with bytesAvailable at 0, when not on Windows CE, when the native call
        /// fails, or when it throws.
        /// </summary>
        public static bool GetFreeStorageSpace(out ulong bytesAvailable)
        {
            bool result = false;
            bytesAvailable = 0;
            try
            {
                if (Environment.OSVersion.Platform == PlatformID.WinCE)
                {
                    ulong totalBytes = 0;
                    UInt64 freeBytesAvailable = 0;
                    UInt64 totalFreeBytes = 0;
                    // Queries the root volume. The out arguments are bound in the order the import
                    // declares them.
                    result = GetDiskFreeSpaceEx("\\", out freeBytesAvailable, out totalBytes, out totalFreeBytes );
                    if (result)
                    {
                        bytesAvailable = freeBytesAvailable;
                        result = true;
                    }
                }
            }
            catch (Exception)
            {
            }
            return (result);
        }
    }
}
