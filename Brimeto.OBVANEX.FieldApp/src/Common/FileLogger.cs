using System.IO;
using Brimeto.MGISSDK.Utilities;
using log4net.Appender;
using log4net.Layout;
using log4net.Repository.Hierarchy;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// The app's logger: Log.Instance, writing also to a log file in the data folder that rolls
    /// over to one backup.
    /// </summary>
    public class FileLogger : Log
    {
        public const string LogFileName = "FieldApp.log";

        private readonly string _folder;
        private readonly string _logFile;

        public FileLogger(string folder) : base("FieldApp")
        {
            _folder = folder;
            _logFile = Path.Combine(folder, LogFileName);

            PatternLayout layout = new PatternLayout("%date %-5level %logger - %message%newline%exception");
            layout.ActivateOptions();
            RollingFileAppender appender = new RollingFileAppender();
            appender.File = _logFile;
            appender.AppendToFile = true;
            appender.RollingStyle = RollingFileAppender.RollingMode.Size;
            appender.MaximumFileSize = "1MB";
            appender.MaxSizeRollBackups = 1;
            appender.StaticLogFileName = true;
            appender.LockingModel = new FileAppender.MinimalLock();
            appender.Layout = layout;
            appender.ActivateOptions();
            var hierarchy = (Hierarchy)log4net.LogManager.GetRepository(typeof(Log).Assembly);
            hierarchy.Root.AddAppender(appender);
        }

        /// <summary>
        /// Copies the log and its backup under the given name into the data folder's Export folder
        /// (the backup with "0" added to the name); a copy that has no source is returned as null.
        /// </summary>
        public void CopyLogs(string name, out string file, out string file0)
        {
            string exportFolder = Path.Combine(_folder, "Export");
            Directory.CreateDirectory(exportFolder);
            file = Copy(_logFile, Path.Combine(exportFolder, name));
            file0 = Copy(_logFile + ".1", Path.Combine(exportFolder, Path.GetFileNameWithoutExtension(name) + "0" + Path.GetExtension(name)));
        }

        private static string Copy(string source, string target)
        {
            if (!File.Exists(source))
            {
                return null;
            }
            File.Copy(source, target, true);
            return target;
        }
    }
}
