using System;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;

namespace Brimeto.MGISSDK.Utilities
{
    /// <summary>
    /// The SDK's logger, a thin wrapper over log4net. Log.Instance is the one the code writes to;
    /// an application may set its own logger there. When log4net has not been configured, the
    /// default instance configures it plainly, writing to standard error.
    /// </summary>
    public class Log : ILog
    {
        private static ILog _instance;
        private readonly log4net.ILog _log;

        public Log() : this("Brimeto.MGISSDK")
        {
        }

        public Log(string name)
        {
            // The repository belongs to this assembly, so the SDK's setup does not touch an
            // application's other log4net repositories.
            log4net.Repository.ILoggerRepository repository = log4net.LogManager.GetRepository(typeof(Log).Assembly);
            // The console setup applies only while the repository is unconfigured, so a
            // configuration made before the first Log is created is kept.
            if (!repository.Configured)
            {
                PatternLayout layout = new PatternLayout("%date %-5level %logger - %message%newline");
                // log4net layouts and appenders take effect only after ActivateOptions.
                layout.ActivateOptions();
                ConsoleAppender appender = new ConsoleAppender();
                appender.Target = ConsoleAppender.ConsoleError;
                appender.Layout = layout;
                appender.ActivateOptions();
                BasicConfigurator.Configure(repository, appender);
            }
            // The logger is named after the constructor argument, "Brimeto.MGISSDK" by default.
            _log = log4net.LogManager.GetLogger(typeof(Log).Assembly, name);
        }

        public static ILog Instance
        {
            get
            {
                // Created on first read; setting null makes the next read create a default Log
                // again.
                if (_instance == null)
                    _instance = new Log();
                return _instance;
            }
            set { _instance = value; }
        }

        public virtual void Debug(string message) { _log.Debug(message); }
        public virtual void DebugFormat(string format, params object[] args) { _log.DebugFormat(format, args); }
        public virtual void Info(string message) { _log.Info(message); }
        public virtual void InfoFormat(string format, params object[] args) { _log.InfoFormat(format, args); }
        public virtual void Warn(string message) { _log.Warn(message); }
        public virtual void WarnFormat(string format, params object[] args) { _log.WarnFormat(format, args); }
        public virtual void Error(string message) { _log.Error(message); }
        public virtual void Error(string message, Exception exception) { _log.Error(message, exception); }
        public virtual void ErrorFormat(string format, params object[] args) { _log.ErrorFormat(format, args); }
        public virtual void Fatal(string message) { _log.Fatal(message); }
        public virtual void Fatal(string message, Exception exception) { _log.Fatal(message, exception); }
    }
}
