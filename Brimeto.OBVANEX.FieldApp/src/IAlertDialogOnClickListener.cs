using Android.App;
using Android.Content;

namespace Brimeto.OBVANEX.FieldApp
{
	/// <summary>
	/// Alert dialog types.
	/// </summary>
	public enum AlertType
	{
		/// <summary>
		/// Ok.
		/// </summary>
		Ok,

		/// <summary>
		/// No-Yes.
		/// </summary>
		NoYes,

		/// <summary>
		/// Cancel-Continue.
		/// </summary>
		CancelContinue
	}

	/// <summary>
	/// Callback interface for when an alert dialog is being closed.
	/// </summary>
	public interface IAlertDialogOnClickListener
	{
		/// <summary>
		/// Invoked when a button is clicked on an ALERT type dialog.
		/// </summary>
		/// <param name="tag">Corresponds to the tag given when the dialog was shown</param>
		/// <param name="buttonType">The button pressed</param>
		void OnAlertDialogClick(string tag, DialogButtonType buttonType);
	}
}
