namespace QUADETOR.UI.Controller
{
    /// <summary>
    /// Carries a text message for startup progress notifications; the only data it holds is
    /// Message.
    /// </summary>
    public class SystemStartupProgressEventArgs 
    {
        public SystemStartupProgressEventArgs()
        {}

        /// <summary>
        /// Get or sets a message associated with the event.
        /// </summary>
        public string Message { get; set; }
    }
}
