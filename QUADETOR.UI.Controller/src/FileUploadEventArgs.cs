/*
 * Carries upload progress to its handlers, with a maximum size, the amount sent so far and a
 * message, as plain settable properties with no checks between them.
 */
namespace QUADETOR.UI.Controller
{
    public class FileUploadEventArgs
    {
        private long _maxSize;
        private long _totalSent;
        /// <summary>
        /// Starts as an empty string rather than null, so Message can be read without a null check
        /// until it is set to null.
        /// </summary>
        private string _message = string.Empty;

        public FileUploadEventArgs() { }

        public long MaxSize
        {
            get { return _maxSize; }
            set { _maxSize = value; }
        }

        public long TotalSent
        {
            get { return _totalSent; }
            set { _totalSent = value; }
        }

        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }
    }
}
