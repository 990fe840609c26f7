// The Android host runner (stand-in for the part of a phone that starts an app): creates the Application, starts
// the app's [Activity(MainLauncher = true)] activity and runs every activity on one UI thread (the thread that
// calls it), takes a person's actions and prints the screen as text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Brimeto.MGISSDK.Utilities;
using Brimeto.OBVANEX.FieldApp.Common;

namespace HostRunner
{
    public class Phone
    {
        private readonly List<string> _toasts = new List<string>();
        private int _intentsShown;

        /// <summary>
        /// Starts the app. Settings (KEY=VALUE) are set as environment variables first, as the stand-ins read
        /// them; FIELDAPP_SERVICE_URL is written into the app's settings as the sign-in and sync service.
        /// </summary>
        public static Phone Boot(IEnumerable<string> settings)
        {
            foreach (string setting in settings)
            {
                int equals = setting.IndexOf('=');
                System.Environment.SetEnvironmentVariable(setting.Substring(0, equals), setting.Substring(equals + 1));
            }
            var phone = new Phone();
            // The phone's camera app is installed: loading it lets intents find its activity.
            RuntimeHelpers.RunClassConstructor(typeof(Camera.CameraActivity).TypeHandle);
            Looper.PrepareMainLooper();
            Application.Install(new Application());

            string serviceUrl = System.Environment.GetEnvironmentVariable("FIELDAPP_SERVICE_URL");
            if (serviceUrl != null)
            {
                new XmlSettingsStore(Path.Combine(Application.Context.FilesDir.AbsolutePath, AndroidSettingsStore.FileName)).Save("ServiceUrl", serviceUrl);
            }

            Type launcher = typeof(Brimeto.OBVANEX.FieldApp.App).Assembly.GetTypes()
                .Single(t => t.GetCustomAttributes<ActivityAttribute>(false).Any(a => a.MainLauncher));
            Toast.ToastShown += (sender, toast) => phone._toasts.Add(toast.Text);
            ActivityHost.Start(new Intent(Application.Context, launcher));
            phone.Settle();
            return phone;
        }

        /// <summary>
        /// Runs one action (tap ID, type ID TEXT, item ID N, menu ID, back, up, dialog BUTTON, draw ID, web ID URL, wait MS, screen)
        /// and returns the screen after it.
        /// </summary>
        public string Do(string action)
        {
            string[] words = action.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            _toasts.Clear();
            _intentsShown = ActivityHost.ExternalIntents.Count;
            switch (words.Length == 0 ? "screen" : words[0])
            {
                case "tap":
                    var tapped = FindView<View>(words[1]);
                    if (!tapped.Enabled)
                    {
                        throw new ActionException(words[1] + " is disabled");
                    }
                    if (!tapped.PerformClick() && !(tapped is CompoundButton))
                    {
                        throw new ActionException(words[1] + " does nothing when tapped");
                    }
                    break;
                case "type":
                    var field = FindView<View>(words[1]);
                    if (field is SearchView)
                    {
                        ((SearchView)field).SetQuery(words.Length > 2 ? words[2] : string.Empty, false);
                        break;
                    }
                    // A person taps the field first: it takes the focus, then the text.
                    var editText = FindView<EditText>(words[1]);
                    editText.RequestFocus();
                    editText.Text = words.Length > 2 ? words[2] : string.Empty;
                    break;
                case "item":
                    var list = FindView<AdapterView>(words[1]);
                    int row = int.Parse(words[2]);
                    if (row < 0 || row >= list.Count)
                    {
                        throw new ActionException(string.Format("{0} has no row {1}", words[1], row));
                    }
                    list.PerformItemClick(row);
                    break;
                case "menu":
                    ActivityHost.Current.PerformOptionsItem(Id(words[1]));
                    break;
                case "up":
                    ActivityHost.Current.PerformOptionsItem(Android.Resource.Id.Home);
                    break;
                case "back":
                    var dialog = Dialog.ShowingDialogs.LastOrDefault();
                    if (dialog != null)
                    {
                        dialog.DispatchKey(Keycode.Back);
                    }
                    else
                    {
                        ActivityHost.Back();
                    }
                    break;
                case "dialog":
                    ClickDialogButton(action.Trim().Substring(6).Trim());
                    break;
                case "draw":
                    // A finger stroke across the view, from its left quarter to its right quarter.
                    var pad = FindView<View>(words[1]);
                    pad.DispatchTouchEvent(new MotionEvent(MotionEventActions.Down, pad.Width / 4f, pad.Height / 2f));
                    pad.DispatchTouchEvent(new MotionEvent(MotionEventActions.Move, pad.Width / 2f, pad.Height / 3f));
                    pad.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up, pad.Width * 3 / 4f, pad.Height / 2f));
                    break;
                case "web":
                    // The map page opens a URL (a callback: on a tap), as its script would.
                    FindView<Android.Webkit.WebView>(words[1]).NavigateFrom(words[2]);
                    break;
                case "wait":
                    Looper.MainLooper.RunFor(TimeSpan.FromMilliseconds(int.Parse(words[1])));
                    break;
                case "screen":
                    break;
                default:
                    throw new ActionException("Unknown action: " + action);
            }
            Settle();
            return Screen();
        }

        /// <summary>
        /// The activity and its title, each shown view with an id or text, list rows, the open dialog and its
        /// buttons, and the toasts of the last step.
        /// </summary>
        public string Screen()
        {
            var text = new StringBuilder();
            var activity = ActivityHost.Current;
            if (activity == null || activity.IsInBackground)
            {
                text.AppendLine("== (home screen of the phone: the app is in the background)");
            }
            else
            {
                text.AppendLine(string.Format("== {0} \"{1}\"", activity.GetType().Name, activity.Title));
                Print(activity.Window.DecorView, 1, text);
            }
            foreach (var dialog in Dialog.ShowingDialogs)
            {
                var alert = dialog as AlertDialog;
                text.AppendLine(string.Format("-- dialog \"{0}\"", dialog.Title));
                if (alert == null)
                {
                    Print(dialog.Window.DecorView, 2, text);
                    continue;
                }
                if (alert.Message != null)
                {
                    text.AppendLine("   " + alert.Message);
                }
                for (int i = 0; alert.Items != null && i < alert.Items.Count; i++)
                {
                    text.AppendLine(string.Format("   [{0}] {1}{2}", i, alert.Items[i], i == alert.CheckedItem ? " (checked)" : string.Empty));
                }
                if (alert.CustomView != null)
                {
                    Print(alert.CustomView, 2, text);
                }
                // The buttons the dialog shows (those given a text).
                var buttons = new[] { DialogButtonType.Positive, DialogButtonType.Negative, DialogButtonType.Neutral }
                    .Select(b => alert.GetButton(b)).Where(b => b != null && !string.IsNullOrEmpty(b.Text)).Select(b => "[" + b.Text + "]");
                text.AppendLine("   " + string.Join(" ", buttons));
            }
            // Intents for other apps (e-mail...) the last step sent, with the files they carry.
            foreach (var intent in ActivityHost.ExternalIntents.Skip(_intentsShown))
            {
                var streams = intent.GetParcelableArrayListExtra(Intent.ExtraStream)
                    ?? (intent.GetParcelableExtra(Intent.ExtraStream) is IParcelable stream ? new[] { stream } : new IParcelable[0]);
                text.AppendLine(string.Format("-- intent {0} ({1}) {2}", intent.Action, intent.Type, string.Join(" ", streams)));
            }
            foreach (string toast in _toasts)
            {
                text.AppendLine("-- toast \"" + toast + "\"");
            }
            return text.ToString();
        }

        /// <summary>
        /// Runs what the step left on the UI loop, moving its clock on so that delayed work is done too.
        /// </summary>
        private void Settle()
        {
            Looper.MainLooper.Advance(TimeSpan.FromSeconds(1));
        }

        private void ClickDialogButton(string label)
        {
            var dialog = Dialog.ShowingDialogs.LastOrDefault();
            if (dialog == null)
            {
                throw new ActionException("No dialog is open");
            }
            var alert = dialog as AlertDialog;
            var button = alert == null ? null : new[] { DialogButtonType.Positive, DialogButtonType.Negative, DialogButtonType.Neutral }
                .Select(b => alert.GetButton(b)).FirstOrDefault(b => b != null && string.Equals(b.Text, label, StringComparison.OrdinalIgnoreCase));
            if (button != null)
            {
                button.PerformClick();
                return;
            }
            int item = alert == null || alert.Items == null ? -1 : alert.Items.ToList().FindIndex(i => string.Equals(i, label, StringComparison.OrdinalIgnoreCase));
            if (item >= 0)
            {
                alert.ClickItem(item);
                return;
            }
            // A choice the dialog's own view shows (a pick list's row, an option).
            var choice = dialog.Window.DecorView.Descendants().OfType<TextView>().FirstOrDefault(v => v.IsShown && string.Equals(v.Text, label, StringComparison.OrdinalIgnoreCase));
            if (choice == null || !choice.PerformClick())
            {
                throw new ActionException("The dialog has no button " + label);
            }
        }

        private static int Id(string name)
        {
            var resources = Application.Context.Resources;
            int id = resources.GetIdentifier(name, "id", Application.Context.PackageName);
            if (id == 0)
            {
                id = resources.GetIdentifier(name, "id", "android");
            }
            if (id == 0)
            {
                throw new ActionException("No such id: " + name);
            }
            return id;
        }

        /// <summary>
        /// In the open dialog first, else in the activity. LIST[N].ID names the view ID in row N of the list LIST.
        /// </summary>
        private static T FindView<T>(string name) where T : View
        {
            int bracket = name.IndexOf('[');
            if (bracket > 0 && name.Contains("]."))
            {
                var list = FindView<AdapterView>(name.Substring(0, bracket));
                int row = int.Parse(name.Substring(bracket + 1, name.IndexOf(']') - bracket - 1));
                var rowView = list.GetChildAt(row);
                var inRow = rowView == null ? null : rowView.FindViewById(Id(name.Substring(name.IndexOf("].") + 2)));
                if (inRow == null || !inRow.IsShown || !(inRow is T))
                {
                    throw new ActionException(name + " is not on the screen");
                }
                return (T)inRow;
            }
            // The app's id of that name, else Android's (a list is often @android:id/list).
            View view = null;
            foreach (int id in new[] { Id(name), Application.Context.Resources.GetIdentifier("android:" + name, "id", "android") }.Where(i => i != 0))
            {
                view = Dialog.ShowingDialogs.Select(d => d.Window.DecorView.FindViewById(id)).LastOrDefault(v => v != null && v.IsShown)
                    ?? ActivityHost.Current.Window.DecorView.FindViewById(id);
                if (view != null && view.IsShown)
                {
                    break;
                }
            }
            if (view == null || !view.IsShown)
            {
                throw new ActionException(name + " is not on the screen");
            }
            if (!(view is T))
            {
                throw new ActionException(string.Format("{0} is a {1}, not a {2}", name, view.GetType().Name, typeof(T).Name));
            }
            return (T)view;
        }

        private static void Print(View view, int depth, StringBuilder text)
        {
            if (view.Visibility != ViewStates.Visible)
            {
                return;
            }
            string line = Describe(view);
            if (line != null)
            {
                text.Append(' ', depth * 2).AppendLine(line);
                depth++;
            }
            var web = view as Android.Webkit.WebView;
            if (web != null)
            {
                // What the page shows: the last call of each of its functions that the app made.
                foreach (var call in web.Scripts.GroupBy(c => c.Split('(')[0]).Select(g => g.Last()))
                {
                    text.Append(' ', depth * 2).AppendLine(call);
                }
            }
            var group = view as ViewGroup;
            if (group == null)
            {
                return;
            }
            for (int i = 0; i < group.ChildCount; i++)
            {
                var child = group.GetChildAt(i);
                if (view is AdapterView)
                {
                    text.Append(' ', depth * 2).AppendLine(string.Format("[{0}] {1}", i, string.Join(" | ", Texts(child))));
                }
                else
                {
                    Print(child, depth, text);
                }
            }
        }

        /// <summary>
        /// "id Type "text" (state)" for a view with an id or text; null for a plain container.
        /// </summary>
        private static string Describe(View view)
        {
            string name = null;
            if (view.Id > 0)
            {
                try
                {
                    name = Application.Context.Resources.GetResourceEntryName(view.Id);
                }
                catch (Exception)
                {
                }
            }
            var textView = view as TextView;
            string content = textView == null ? null : textView.Text;
            if (view is Android.Webkit.WebView)
            {
                content = ((Android.Webkit.WebView)view).Url;
            }
            if (view is SearchView)
            {
                content = ((SearchView)view).Query;
            }
            if (textView != null && content != null && (textView.InputType & InputTypes.TextVariationPassword) == InputTypes.TextVariationPassword)
            {
                content = new string('*', content.Length);
            }
            if (name == null && string.IsNullOrEmpty(content))
            {
                return null;
            }
            var line = new StringBuilder(name ?? "-").Append(' ').Append(view.GetType().Name);
            if (textView != null || content != null)
            {
                line.Append(" \"").Append(content).Append('"');
                if (textView != null && string.IsNullOrEmpty(content) && !string.IsNullOrEmpty(textView.Hint))
                {
                    line.Append(" (hint \"").Append(textView.Hint).Append("\")");
                }
            }
            var states = new List<string>();
            var checkable = view as CompoundButton;
            if (checkable != null)
            {
                states.Add(checkable.Checked ? "checked" : "unchecked");
            }
            if (!view.Enabled)
            {
                states.Add("disabled");
            }
            if (view.IsFocused && view is EditText)
            {
                states.Add("focused");
            }
            if (states.Count > 0)
            {
                line.Append(" (").Append(string.Join(", ", states)).Append(')');
            }
            return line.ToString();
        }

        private static IEnumerable<string> Texts(View view)
        {
            if (view.Visibility != ViewStates.Visible)
            {
                return Enumerable.Empty<string>();
            }
            var textView = view as TextView;
            if (textView != null)
            {
                return string.IsNullOrEmpty(textView.Text) ? Enumerable.Empty<string>() : new[] { textView.Text };
            }
            var group = view as ViewGroup;
            return group == null ? Enumerable.Empty<string>() : Enumerable.Range(0, group.ChildCount).SelectMany(i => Texts(group.GetChildAt(i)));
        }
    }
}

namespace HostRunner
{
    /// <summary>
    /// An action that can't be done on the screen shown (no such view, no dialog...).
    /// </summary>
    public class ActionException : Exception
    {
        public ActionException(string message) : base(message)
        {
        }
    }
}
