using System.Windows.Forms;

namespace QUADETOR.UI.App
{
    /// <summary>
    /// Carries the message arguments to the new thread, where the form is built and run.
    /// </summary>
    internal class UserMessageBoxLauncher
    {
        private string _message;

        private string _caption;
        private MessageBoxIcon _icon = MessageBoxIcon.Information;

        internal UserMessageBoxLauncher(string message,
            string caption, MessageBoxIcon icon)
        {
            this._message = message;
            this._caption = caption;
            this._icon = icon;
        }

        public void Display()
        {
            // Created on the thread that runs it, so the form belongs to this thread's message
            // loop.
            UserMessageBox ums = new UserMessageBox(this._message, this._caption, this._icon);
            Application.Run(ums);
        }

    }
}
