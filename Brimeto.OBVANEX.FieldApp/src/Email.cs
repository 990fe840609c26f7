using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Brimeto.OBVANEX.FieldApp.Common;

namespace Brimeto.OBVANEX.FieldApp
{
    public class Email
    {
        private readonly Activity _activity;
        private readonly string _address;
        private readonly string _subject;
        private readonly string _message;
        private readonly List<string> _filenames = new List<string>();

        public Email(Activity activity, string address, string subject, string message)
        {
            _activity = activity;
            _address = address;
            _subject = subject;
            _message = message;
        }

        public void AddFile(string filename)
        {
            // The filename must be an absolute path, because it becomes a file Uri that Send
            // parses.
            _filenames.Add("file://" + filename);
        }

        public void Send()
        {
            // Only two or more files use ActionSendMultiple. ExtraStream must match the action: a
            // list of Uris for multiple, a single Uri otherwise.
            var action = _filenames.Count > 1 ? Intent.ActionSendMultiple : Intent.ActionSend;

            var emailIntent = new Intent(action);
            // The rfc822 type limits the chooser to email apps.
            emailIntent.SetType("message/rfc822");
            // ExtraEmail expects a string array, even for a single address.
            emailIntent.PutExtra(Intent.ExtraEmail, new[] { _address });
            emailIntent.PutExtra(Intent.ExtraSubject, _subject);
            emailIntent.PutExtra(Intent.ExtraText, _message);

            if (_filenames.Count > 1)
            {
                var uris = new List<IParcelable>();
                foreach (var filename in _filenames)
                {
                    uris.Add((IParcelable)Uri.Parse(filename));
                }
                emailIntent.PutParcelableArrayListExtra(Intent.ExtraStream, uris);
            }
            else if (_filenames.Count > 0)
            {
                emailIntent.PutExtra(Intent.ExtraStream, (IParcelable)Uri.Parse(_filenames[0]));
            }
            
            // Called before StartActivity, since the activity may pause as soon as the mail app
            // opens.
            ApplicationController.Instance.StartingExternalActivity();

            _activity.StartActivity(emailIntent);
        }
    }
}
