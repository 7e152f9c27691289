/*
 * Starts the program only when no other instance holds the named mutex. Main asks
 * IsInstanceRunning, which picks the desktop or mobile native CreateMutex by
 * Globals.HardwarePlatform; the two checks differ only in the library they call. A first instance
 * shows the splash, sets the display name, hooks logging of unhandled exceptions and runs
 * MainApp's message loop. A later instance returns at once and exits.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using QUADETOR.UI.Controller;
using QUADETOR.UI.Controller.Configuration;

namespace QUADETOR.UI.App 
{
	static class Startup 
	{
        /// <summary>
        /// Last-error code that CreateMutex leaves when the named mutex already exists; the call
        /// still returns a valid handle in that case.
        /// </summary>
        private const int NATIVE_ERROR_ALREADY_EXISTS = 183;

        /// <summary>
        /// SetLastError keeps the native error so that Marshal.GetLastWin32Error can read it right
        /// after the call.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CreateMutex", SetLastError = true)]
        public static extern IntPtr CreateMutexWin32(IntPtr lpMutexAttributes, bool InitialOwner, string MutexName);

        [DllImport("kernel32.dll", EntryPoint = "ReleaseMutex", SetLastError = true)]
        public static extern bool ReleaseMutexWin32(IntPtr hMutex);

        [DllImport("coredll.dll", EntryPoint = "CreateMutex", SetLastError = true)]
        public static extern IntPtr CreateMutexMobile(IntPtr lpMutexAttributes, bool InitialOwner, string MutexName);

        [DllImport("coredll.dll", EntryPoint = "ReleaseMutex", SetLastError = true)]
        public static extern bool ReleaseMutexMobile(IntPtr hMutex);

		/// <summary>
		/// MTA thread; the splash and message boxes are shown on this thread's message loop.
		/// </summary>
		[MTAThread]
		static void Main() 
		{
            // The check runs before the exception handler is hooked, so a mutex failure thrown
            // here is not logged.
            if (!IsInstanceRunning())
            {
                SplashScreen.ShowSplashScreen();
                Globals.ApplicationDisplayName = "J.J. AlleLor";
                // The handler only writes a message and, when the object is an Exception, its
                // details to ErrorLog.
                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(OnUnhandledException);
                Application.Run(new MainApp());
            }
		}

        public static void OnUnhandledException(Object sender, UnhandledExceptionEventArgs e) 
        {
            Exception ex = e.ExceptionObject as Exception;
            QUADETOR.UI.Controller.Utility.ErrorLog.RecordMessage("Startup: Unhandled Exception detected");
            if (ex != null)
            {
                QUADETOR.UI.Controller.Utility.ErrorLog.RecordException(ex);
            }
        }

        private static bool IsInstanceRunning()
        {
            if (Globals.HardwarePlatform == QUADETOR.UI.Controller.Share.HardwarePlatformId.Win32)
            {
                return IsInstanceRunningWin32();
            }
            else
            {
                return IsInstanceRunningMobile();
            }
        }

        private static bool IsInstanceRunningWin32()
        {
            // Asks for initial ownership. The handle is kept in no field, and the mutex stays
            // alive while this process holds it.
            IntPtr hMutexOneInstance = CreateMutexWin32(IntPtr.Zero, true, "AlleLor");

            if (hMutexOneInstance == IntPtr.Zero)
            {
                throw new ApplicationException("Failure creating mutex: " + Marshal.GetLastWin32Error().ToString("X"));
            }

            if (Marshal.GetLastWin32Error() == NATIVE_ERROR_ALREADY_EXISTS)
            {
                return true;
            }

            return false;
        }

        private static bool IsInstanceRunningMobile()
        {
            IntPtr hMutexOneInstance = CreateMutexMobile(IntPtr.Zero, true, "AlleLor");

            if (hMutexOneInstance == IntPtr.Zero)
            {
                throw new ApplicationException("Failure creating mutex: " + Marshal.GetLastWin32Error().ToString("X"));
            }

            if (Marshal.GetLastWin32Error() == NATIVE_ERROR_ALREADY_EXISTS)
            {
                return true;
            }

            return false;
        }
	}
}
