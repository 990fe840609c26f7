using System;
using System.Collections.Generic;
using System.Threading;

namespace Brimeto.BRANELOR.GalneNix.CoralReef.Connections
{
    /// <summary>
    /// Runs queued work in order on one thread of its own. Work queued before Start or after Stop
    /// waits for the next Start; Dispose drops it.
    /// </summary>
    public class WorkQueue : IDisposable
    {
        private readonly Queue<Action> _queue = new Queue<Action>();
        private readonly object _lock = new object();
        private Thread _thread;
        private bool _disposed;

        public bool IsOnWorkQueueThread
        {
            get
            {
                var thread = _thread;
                return thread != null && thread == Thread.CurrentThread;
            }
        }

        public void Start()
        {
            lock (_lock)
            {
                if (_thread != null || _disposed)
                {
                    return;
                }

                _thread = new Thread(Run) { Name = "WorkQueue", IsBackground = true };
                _thread.Start();
            }
        }

        /// <summary>
        /// Lets the work item that is running finish, then stops the thread. Called from the queue's
        /// own thread it returns at once and the thread ends after the current item.
        /// </summary>
        public void Stop()
        {
            Thread thread;
            lock (_lock)
            {
                thread = _thread;
                _thread = null;
                Monitor.PulseAll(_lock);
            }

            if (thread != null && thread != Thread.CurrentThread)
            {
                thread.Join();
            }
        }

        public void Enqueue(Action action)
        {
            lock (_lock)
            {
                if (_disposed)
                {
                    return;
                }

                _queue.Enqueue(action);
                Monitor.PulseAll(_lock);
            }
        }

        public void Enqueue<T>(Action<T> action, T arg)
        {
            Enqueue(() => action(arg));
        }

        public void Enqueue<T1, T2>(Action<T1, T2> action, T1 arg1, T2 arg2)
        {
            Enqueue(() => action(arg1, arg2));
        }

        public void Dispose()
        {
            Stop();
            lock (_lock)
            {
                _disposed = true;
                _queue.Clear();
            }
        }

        private void Run()
        {
            var self = Thread.CurrentThread;
            while (true)
            {
                Action action;
                lock (_lock)
                {
                    while (_thread == self && _queue.Count == 0)
                    {
                        Monitor.Wait(_lock);
                    }

                    if (_thread != self)
                    {
                        return;
                    }

                    action = _queue.Dequeue();
                }

                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    Log.Instance(this).Error(ex.Message, ex);
                }
            }
        }
    }
}
