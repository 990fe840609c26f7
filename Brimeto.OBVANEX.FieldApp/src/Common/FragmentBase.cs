using System.Collections.Generic;
using System.Windows.Input;
using Android.App;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// A fragment bound to its view model; views are looked up in the fragment's own view.
    /// </summary>
    public class FragmentBase<T> : Fragment where T : ViewModelBaseEx
    {
        /// <summary>
        /// Each binding added here is detached in OnDestroy, so none keeps updating views after the
        /// fragment is gone.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();

        public T ViewModel
        {
            get { return ViewModelLocator.Get<T>(); }
        }

        public IAlertService AlertService
        {
            get { return Services.Get<IAlertService>(); }
        }

        /// <summary>
        /// Valid only once the fragment's view exists; before OnCreateView returns, View is null.
        /// </summary>
        protected void SetTextViewText(int id, string text)
        {
            View.FindViewById<TextView>(id).Text = text;
        }

        protected void AddBinding(Binding binding)
        {
            _bindings.Add(binding);
        }

        /// <summary>
        /// Taps are ignored while the command can't execute, and the command always gets null as
        /// its parameter.
        /// </summary>
        protected void BindViewClickToCommand(int id, ICommand command)
        {
            View.FindViewById<Android.Views.View>(id).Click += (sender, e) =>
            {
                if (command.CanExecute(null))
                {
                    command.Execute(null);
                }
            };
        }

        public override void OnDestroy()
        {
            // Detached before the base fragment is destroyed, while the bound views still exist.
            foreach (var binding in _bindings)
            {
                binding.Detach();
            }
            _bindings.Clear();
            base.OnDestroy();
        }
    }
}
