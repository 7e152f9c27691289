using System.ComponentModel;
using System.Runtime.InteropServices;

namespace QUADETOR.UI.Controller.Utility
{
	//				This structures are filled with information by calling functions
	//					GetStoreInformation.
	//					The size entry specifies the size of the Store (not including database volume) reported in
	//					bytes.  The free entry specifies the number of bytes in the store which are unused and free.

	public struct ObjectStoreInformation
    {
		/// <summary>
		/// Field order must match the native structure filled by GetStoreInformation.
		/// </summary>
		public int StoreSize;
		public int FreeSize;

        [DllImport("coredll", EntryPoint = "GetStoreInformation", SetLastError=true)]
        extern static int GetStoreInformationCE(out ObjectStoreInformation lpsi);

        /// <summary>
        /// Get the object store information including both the total storage size and the free storage size 
        /// </summary>
        /// <returns>the structure of the store information</returns>
        public static ObjectStoreInformation GetStoreInformation()
        {
            // Any exception from the native call, including a missing coredll on a desktop, is
            // rethrown as a Win32Exception carrying the last Win32 error code.
            try
            {
                ObjectStoreInformation si = new ObjectStoreInformation();
                GetStoreInformationCE(out si);
                return si;
            }
            catch (System.Exception)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error(), "Error retrieving ObjectStoreInformation.");
            }
        }
    }
}
