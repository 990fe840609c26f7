using System;

using Brimeto.MGISSDK.Data.Common;

namespace Brimeto.MGISSDK.Data.Field
{
    /// <summary>
    /// Holds the open job. Opening a job starts a new session in it (SessionStarted, with the
    /// session); closing it ends the session (SessionClosed).
    /// </summary>
    public class DataManager
    {
        private int _lastSessionID = 0;

        public event ObjectEventHandler SessionStarted;

        public event EventHandler SessionClosed;

        public DataManager()
        {
        }

        public Job CurrentJob { get; private set; }

        /// <summary>
        /// The project the user works in; its jobs are the ones that can be opened.
        /// </summary>
        public Project CurrentProject { get; set; }

        public void OpenJob(Job job)
        {
            CloseJob();

            CurrentJob = job;
            job.CurrentSession = new Session(++_lastSessionID);
            if (SessionStarted != null)
                SessionStarted(this, new ObjectEventArgs(job.CurrentSession));
        }

        public void CloseJob()
        {
            if (CurrentJob == null)
                return;

            if (SessionClosed != null)
                SessionClosed(this, EventArgs.Empty);
            CurrentJob.CurrentSession = null;
            CurrentJob = null;
        }
    }
}
