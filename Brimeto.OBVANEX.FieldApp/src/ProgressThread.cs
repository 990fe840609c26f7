using System;
using Brimeto.OBVANEX.FieldApp.Common;
using Android.App;
using System.Threading.Tasks;

namespace Brimeto.OBVANEX.FieldApp
{
    /// <summary>
    /// Shows a non-cancelable indeterminate dialog while the task runs on the thread pool, then
    /// dismisses it and calls onFinished.
    /// </summary>
    public class ProgressThread : IProgress
    {
        public delegate object BackgroundTaskDelegate(IProgress progress, object[] parameters);
        public delegate void OnFinishedDelegate(IProgress progress, object obj);

        private readonly Activity _activity;
        private readonly string _message;
        private readonly BackgroundTaskDelegate _backgroundTaskDelegate;
        private readonly OnFinishedDelegate _onFinishedDelegate;
        private object _result;
        private ProgressDialog _dialog;

        public ProgressThread(Activity activity, string message, BackgroundTaskDelegate backgroundTask, OnFinishedDelegate onFinished)
        {
            _activity = activity;
            _message = message;
            _backgroundTaskDelegate = backgroundTask;
            _onFinishedDelegate = onFinished;
        }

        /// <summary>
        /// Returns at once. It must be called on the UI thread: the dialog is created there, and
        /// the code after await resumes on that context.
        /// </summary>
        public void Start(params object[] parameters)
        {
            StartAsync(parameters);
        }

        private async void StartAsync(params object[] parameters)
        {
            _dialog = new ProgressDialog(_activity);
            _dialog.SetMessage(_message);
            _dialog.Indeterminate = true;
            _dialog.SetCancelable(false);
            _dialog.Show();

            // run bulk of the background task on a background thread
            try
            {
                await Task.Run(() =>
                {
                    // Written on the pool thread and read only after the await completes.
                    _result = _backgroundTaskDelegate(this, parameters);
                });
            }
            catch (Exception ex)
            {
                Brimeto.MGISSDK.Utilities.Log.Instance.Error("Background task failed", ex);
                _dialog.Dismiss();
                return;
            }

            _dialog.Dismiss();

            // If the background delegate throws, execution never gets here: the dialog is dismissed
            // above and onFinished is not called.
            if (_onFinishedDelegate != null)
            {
                _onFinishedDelegate(this, _result);
            }
        }

        /// <summary>
        /// Safe to call from the background delegate, because the update is marshalled to the UI
        /// thread. The null check covers calls made before the dialog exists.
        /// </summary>
        public void SetMessage(string message)
        {
            _activity.RunOnUiThread(() =>
            {
                if (_dialog != null)
                {
                    _dialog.SetMessage(message);
                }
            });
        }
    }
}
