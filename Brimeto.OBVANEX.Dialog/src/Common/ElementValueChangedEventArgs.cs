using System;
using Brimeto.OBVANEX.Dialog.Droid;

namespace Brimeto.OBVANEX.Dialog.Common
{
	/// <summary>
	/// Carries the element whose value changed to the host's ElementValueChanged subscribers.
	/// </summary>
	public class ElementValueChangedEventArgs : EventArgs
	{
		public Element Element { get; private set; }

		public ElementValueChangedEventArgs(Element element)
		{
			Element = element;
		}
	}
}
