using System;
using System.Collections.Generic;
using Android.Content;
using GalaSoft.MvvmLight.Views;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// Navigates by page key: starts the activity configured for the key from the foreground
    /// activity, which takes the key from CustomActivityBase.NextPageKey when it resumes.
    /// </summary>
    public class CustomNavigationService : INavigationService
    {
        public const string ParameterKeyName = "ParameterKey";

        private readonly Dictionary<string, Type> _pagesByKey = new Dictionary<string, Type>();
        private readonly Dictionary<string, object> _parametersByKey = new Dictionary<string, object>();

        public string CurrentPageKey
        {
            get
            {
                var activity = CustomActivityBase.CurrentActivity;
                return activity == null ? null : activity.ActivityKey;
            }
        }

        public void Configure(string key, Type activityType)
        {
            _pagesByKey[key] = activityType;
        }

        public void GoBack()
        {
            CustomActivityBase.GoBack();
        }

        public void NavigateTo(string pageKey)
        {
            NavigateTo(pageKey, null);
        }

        /// <summary>
        /// The parameter is kept here and the intent carries its id; the new page reads it back
        /// with GetAndRemoveParameter.
        /// </summary>
        public void NavigateTo(string pageKey, object parameter)
        {
            Type activityType;
            if (!_pagesByKey.TryGetValue(pageKey, out activityType))
            {
                // Keys never passed to Configure throw; configuring a key again replaces its type.
                throw new ArgumentException(string.Format("No such page: {0}", pageKey), "pageKey");
            }

            Context context = CustomActivityBase.CurrentActivity;
            // With no activity in the foreground the application context starts the activity, and
            // Android then requires the NewTask flag.
            var intent = new Intent(context ?? Android.App.Application.Context, activityType);
            if (context == null)
            {
                intent.AddFlags(ActivityFlags.NewTask);
            }
            if (parameter != null)
            {
                // A fresh id for each navigation keeps parameters of separate navigations apart;
                // only this string travels in the intent.
                string id = Guid.NewGuid().ToString();
                _parametersByKey[id] = parameter;
                intent.PutExtra(ParameterKeyName, id);
            }

            // Must be set before StartActivity, because the new activity takes it when it resumes.
            CustomActivityBase.NextPageKey = pageKey;
            (context ?? Android.App.Application.Context).StartActivity(intent);
        }

        public object GetAndRemoveParameter(Intent intent)
        {
            string id = intent == null ? null : intent.GetStringExtra(ParameterKeyName);
            object parameter;
            if (id == null || !_parametersByKey.TryGetValue(id, out parameter))
            {
                return null;
            }
            // Removed so a parameter is handed out once; a second read returns null.
            _parametersByKey.Remove(id);
            return parameter;
        }
    }
}
