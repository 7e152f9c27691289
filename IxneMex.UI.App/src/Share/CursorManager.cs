using System;
using System.Windows.Forms;

namespace IxneMex.UI.App.Share
{
    /*********************************************************************
     * 
     *  This class displays a temporary cursor, like the 'wait' cursor.
     *  Its lifetime is managed by the 'using' keyword, like this:
     *   
     *      using (CursorManager.ShowWaitCursor()) { }
     *      
     * Notice that the result of ShowWaitCursor is set to an essentially
     * empty block {}.  This forces the compiler to provide code that 
     * destroys the CursorManager object, and thus removes the busy 
     * cursor.
     * 
     * ******************************************************************/
    public class CursorManager : IDisposable
    {
        /// <summary>
        /// Sets the wait cursor at once; the returned object puts the default cursor back when
        /// disposed.
        /// </summary>
        public static CursorManager ShowWaitCursor()
        {
            CursorManager manager = new CursorManager();
            manager.DisplayWaitCursor();
            return manager;
        }

        #region IDisposable Members

        /// <summary>
        /// Always restores Cursors.Default rather than whatever cursor was showing before, so
        /// nested uses end the wait cursor early.
        /// </summary>
        public void Dispose()
        {
            DisplayNormalCursor();
        }

        #endregion

        private void DisplayWaitCursor()
        {
            Cursor.Current = Cursors.WaitCursor;
        }

        private void DisplayNormalCursor()
        {
            Cursor.Current = Cursors.Default;
        }

    }
}
