// Stand-in for the Android/Java binding API (Android.App.DialogFragment): a fragment that shows the dialog its
// OnCreateDialog makes while the fragment is started, and leaves its fragment manager when the dialog is dismissed.
using Android.OS;

namespace Android.App
{
	public class DialogFragment : Fragment
	{
		public Dialog Dialog { get; private set; }

		public virtual Dialog OnCreateDialog(Bundle savedInstanceState) { return new Dialog(Activity); }

		public void Show(FragmentManager manager, string tag) { manager.BeginTransaction().Add(this, tag).Commit(); }

		public virtual void Dismiss()
		{
			Dialog?.Dismiss();
			if (IsAdded)
			{
				FragmentManager.BeginTransaction().Remove(this).Commit();
			}
		}

		public override void OnActivityCreated(Bundle savedInstanceState)
		{
			base.OnActivityCreated(savedInstanceState);
			Dialog = OnCreateDialog(savedInstanceState);
			Dialog.DismissEvent += (sender, e) => { if (IsAdded) FragmentManager.BeginTransaction().Remove(this).Commit(); };
		}

		public override void OnStart()
		{
			base.OnStart();
			Dialog.Show();
		}
	}
}
