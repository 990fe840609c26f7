using System;
using System.Collections.Concurrent;
using log4net;
using log4net.Core;

namespace Brimeto.BRANELOR.GalneNix.CoralReef
{
    /// <summary>
    /// The library's logging entry: Log.Instance(this) logs under the caller's runtime type,
    /// Log.Instance&lt;T&gt;(this) under T. Backed by log4net.
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// There is one Logger per type, created on first request and reused after. Under a race
        /// GetOrAdd may run the factory twice, but only one result is kept.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, Logger> _loggers = new ConcurrentDictionary<Type, Logger>();

        public static Logger Instance(object owner)
        {
            // A null owner logs under the Log type itself.
            return Get(owner == null ? typeof(Log) : owner.GetType());
        }

        public static Logger Instance<T>(object owner)
        {
            // Only T picks the logger. The owner argument is not read, so a subclass instance
            // still logs under T.
            return Get(typeof(T));
        }

        private static Logger Get(Type type)
        {
            return _loggers.GetOrAdd(type, t => new Logger(LogManager.GetLogger(t)));
        }
    }

    /// <summary>
    /// A log4net ILog with Trace added (log4net's TRACE level).
    /// </summary>
    public class Logger
    {
        private readonly ILog _log;

        public Logger(ILog log)
        {
            _log = log;
        }

        public bool IsTraceEnabled
        {
            get { return _log.Logger.IsEnabledFor(Level.Trace); }
        }

        public bool IsDebugEnabled
        {
            get { return _log.IsDebugEnabled; }
        }

        public void Trace(object message)
        {
            // ILog has no Trace method, so this goes through the underlying logger. Passing
            // typeof(Logger) as the boundary type lets log4net report the caller's location, not
            // this wrapper.
            _log.Logger.Log(typeof(Logger), Level.Trace, message, null);
        }

        public void TraceFormat(string format, params object[] args)
        {
            // Checked first, so the message is not formatted when trace is off.
            if (IsTraceEnabled)
            {
                _log.Logger.Log(typeof(Logger), Level.Trace, string.Format(format, args), null);
            }
        }

        public void Debug(object message)
        {
            _log.Debug(message);
        }

        public void Debug(object message, Exception exception)
        {
            _log.Debug(message, exception);
        }

        public void DebugFormat(string format, params object[] args)
        {
            _log.DebugFormat(format, args);
        }

        public void Info(object message)
        {
            _log.Info(message);
        }

        public void InfoFormat(string format, params object[] args)
        {
            _log.InfoFormat(format, args);
        }

        public void Warn(object message)
        {
            _log.Warn(message);
        }

        public void Error(object message)
        {
            _log.Error(message);
        }

        public void Error(object message, Exception exception)
        {
            _log.Error(message, exception);
        }

        public void ErrorFormat(string format, params object[] args)
        {
            _log.ErrorFormat(format, args);
        }
    }
}
