// Stand-in for the Android/Java binding API (Android.Text, Android.Text.Method, Android.Text.Style,
// Android.Text.Format): input types, input filters, text watchers, Html and key listeners.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Android.Text
{
	[Flags]
	public enum InputTypes
	{
		Null = 0,
		ClassText = 1, ClassNumber = 2, ClassPhone = 3, ClassDatetime = 4,
		TextFlagCapCharacters = 4096, TextFlagCapWords = 8192, TextFlagCapSentences = 16384, TextFlagAutoCorrect = 32768,
		TextFlagAutoComplete = 65536, TextFlagMultiLine = 131072, TextFlagImeMultiLine = 262144, TextFlagNoSuggestions = 524288,
		TextVariationUri = 16, TextVariationEmailAddress = 32, TextVariationEmailSubject = 48, TextVariationShortMessage = 64,
		TextVariationPersonName = 96, TextVariationPostalAddress = 112, TextVariationPassword = 128, TextVariationVisiblePassword = 144,
		NumberFlagSigned = 4096, NumberFlagDecimal = 8192, NumberVariationPassword = 16,
		DatetimeVariationDate = 16, DatetimeVariationTime = 32,
	}

	public interface ISpanned : Java.Lang.ICharSequence { }

	public interface IEditable : ISpanned { }

	/// <summary>Plain text standing for styled text (the styles are dropped).</summary>
	public class SpannedString : Java.Lang.Object, ISpanned, IEditable
	{
		private readonly string _text;
		public SpannedString(string text) { _text = text ?? ""; }
		public int Length() { return _text.Length; }
		public char CharAt(int index) { return _text[index]; }
		public IEnumerator<char> GetEnumerator() { return _text.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return _text.GetEnumerator(); }
		public override string ToString() { return _text; }
	}

	public static class Html
	{
		/// <summary>The text of the HTML: tags dropped, &lt;br&gt; as line breaks, entities decoded.</summary>
		public static ISpanned FromHtml(string source)
		{
			var text = Regex.Replace(source ?? "", @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
			text = Regex.Replace(text, "<[^>]*>", "");
			return new SpannedString(System.Net.WebUtility.HtmlDecode(text));
		}

		/// <summary>
		/// The flags are ignored in this stub. In Android they choose how block elements are
		/// separated by line breaks.
		/// </summary>
		public static ISpanned FromHtml(string source, FromHtmlOptions flags) { return FromHtml(source); }
	}

	public enum FromHtmlOptions { ModeLegacy = 0, ModeCompact = 63 }

	public interface IInputFilter
	{
		Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend);
	}

	/// <summary>Keeps the text within a maximum length.</summary>
	public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
	{
		public InputFilterLengthFilter(int max) { Max = max; }

		public int Max { get; }

		public Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
		{
			int keep = Max - (dest.Length() - (dend - dstart));
			if (keep <= 0) return new Java.Lang.String("");
			if (keep >= end - start) return null;
			return new Java.Lang.String(source.ToString().Substring(start, keep));
		}
	}

	public class TextChangedEventArgs : EventArgs
	{
		public TextChangedEventArgs(IEnumerable<char> text, int start, int beforeCount, int afterCount)
		{
			Text = text; Start = start; BeforeCount = beforeCount; AfterCount = afterCount;
		}
		public IEnumerable<char> Text { get; }
		public int Start { get; }
		public int BeforeCount { get; }
		public int AfterCount { get; }
	}

	public class AfterTextChangedEventArgs : EventArgs
	{
		public AfterTextChangedEventArgs(IEditable editable) { Editable = editable; }
		public IEditable Editable { get; }
	}

	public static class TextUtils
	{
		public static bool IsEmpty(string str) { return string.IsNullOrEmpty(str); }

		public static string Join(string delimiter, IEnumerable tokens) { return string.Join(delimiter, tokens.Cast<object>()); }

		public enum TruncateAt { Start = 0, Middle = 1, End = 2, Marquee = 3 }
	}
}

namespace Android.Text.Method
{
	public interface IKeyListener { }

	public interface IMovementMethod { }

	/// <summary>Accepts only the characters it was given.</summary>
	public abstract class NumberKeyListener : Java.Lang.Object, IKeyListener
	{
		protected abstract char[] GetAcceptedChars();

		public bool Accepts(char c) { return GetAcceptedChars().Contains(c); }
	}

	public class DigitsKeyListener : NumberKeyListener
	{
		private readonly char[] _accepted;

		private DigitsKeyListener(string accepted) { _accepted = accepted.ToCharArray(); }

		public static DigitsKeyListener GetInstance(string accepted) { return new DigitsKeyListener(accepted); }

		public static DigitsKeyListener GetInstance(bool sign, bool @decimal) { return new DigitsKeyListener("0123456789" + (sign ? "-+" : "") + (@decimal ? "." : "")); }

		protected override char[] GetAcceptedChars() { return _accepted; }
	}
}

namespace Android.Text.Style
{
	public class StyleSpan : Java.Lang.Object
	{
		public StyleSpan(Android.Graphics.TypefaceStyle style) { Style = style; }
		public Android.Graphics.TypefaceStyle Style { get; }
	}
}

namespace Android.Text.Format
{
	public static class DateFormat
	{
	}
}
