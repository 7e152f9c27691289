using System.Windows.Forms;

namespace QUADETOR.UI.App
{
    /// <summary>
    /// Carries the message arguments to Display, where the form is built and shown.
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
            // Shown modeless on the calling (UI) thread, so the form belongs to the main message
            // loop; a second UI thread is unstable under Mono.
            UserMessageBox ums = new UserMessageBox(this._message, this._caption, this._icon);
            ums.Show();
        }

    }
}
