using System.Collections.Generic;
using System.Windows.Input;
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// An activity bound to its view model. Bindings added here live as long as the activity.
    /// </summary>
    public class ActivityBaseEx<T> : CustomActivityBase where T : ViewModelBaseEx
    {
        private readonly List<Binding> _bindings = new List<Binding>();

        public T ViewModel
        {
            get { return ViewModelLocator.Get<T>(); }
        }

        protected void SetTextViewText(int id, string text)
        {
            FindViewById<TextView>(id).Text = text;
        }

        protected void AddBinding(Binding binding)
        {
            _bindings.Add(binding);
        }

        /// <summary>
        /// A click runs the command when it can execute.
        /// </summary>
        protected void BindViewClickToCommand(int id, ICommand command)
        {
            FindViewById<View>(id).Click += (sender, e) =>
            {
                if (command.CanExecute(null))
                {
                    command.Execute(null);
                }
            };
        }

        protected override void OnDestroy()
        {
            foreach (var binding in _bindings)
            {
                binding.Detach();
            }
            _bindings.Clear();
            base.OnDestroy();
        }
    }
}
