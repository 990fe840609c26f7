using System;

namespace Brimeto.MGISSDK.Utilities
{
    /// <summary>
    /// The logger behind Log.Instance.
    /// </summary>
    public interface ILog
    {
        void Debug(string message);
        /// <summary>
        /// The Format methods take a composite format string and its arguments, as string.Format
        /// does.
        /// </summary>
        void DebugFormat(string format, params object[] args);
        void Info(string message);
        void InfoFormat(string format, params object[] args);
        void Warn(string message);
        void WarnFormat(string format, params object[] args);
        void Error(string message);
        /// <summary>
        /// Error and Fatal can carry an exception, which is logged with the message.
        /// </summary>
        void Error(string message, Exception exception);
        void ErrorFormat(string format, params object[] args);
        void Fatal(string message);
        void Fatal(string message, Exception exception);
    }
}
