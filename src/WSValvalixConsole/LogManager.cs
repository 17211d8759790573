namespace LogHelp
{
    public class LogManager
    {
        /// <summary>
        /// Severity levels for a log entry.
        /// </summary>
        public enum TypeLog
        {
            Error,
            Information,
            Warning
        }
    }
}
