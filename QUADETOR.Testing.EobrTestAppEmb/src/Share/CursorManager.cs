/*
 * Sets Cursor.Current to the wait cursor when ShowWaitCursor creates an instance and to
 * Cursors.Default in Dispose; the earlier cursor is not saved, so disposing an inner instance of
 * nested uses already returns to the default cursor.
 */
using System;
using System.Windows.Forms;

namespace QUADETOR.Testing.EobrTestAppEmb.Share
{
    /// <summary>
    /// 대기 cursor로 변경하여
    /// Using Block을 벗어나면 기본 cursor로 복귀하는 Class
    /// </summary>
    public class CursorManager : IDisposable
    {
        public static CursorManager ShowWaitCursor()
        {
            CursorManager manager = new CursorManager();
            manager.DisplayWaitCursor();
            return manager;
        }

        #region IDisposable 멤버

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
