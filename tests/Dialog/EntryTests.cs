using Android.Text;
using Android.Views.InputMethods;
using Android.Widget;
using Brimeto.OBVANEX.Dialog.Droid;
using Xunit;

namespace Tests.Dialog
{
	[Collection("Dialog UI")]
	public class EntryTests
	{
		[Fact]
		public void TextEntryShowsItsValueAndNextCommitsTheTypedTextAndMovesOn()
		{
			var name = new EntryElement("Name", "Ann");
			var notes = new EntryElement("Notes", "");
			var form = Form.Show(name, notes);

			var row = form.Rows()[0];
			Assert.Equal("Name", row.Find<TextView>("dialog_LabelField").Text);
			var edit = row.Find<EditText>("dialog_ValueField");
			Assert.Equal("Ann", edit.Text);

			edit.PerformClick();
			// Type appends to what is there, so the box is emptied first.
			edit.Text = "";
			edit.Type("Bob");
			// Next commits the typed text and moves focus and the active element to the following
			// entry.
			edit.OnEditorAction(ImeAction.Next);

			Assert.Equal("Bob", name.Value);
			Assert.True(notes.EditText.IsFocused);
			Assert.Same(notes, form.ActiveElement);
			Assert.True(notes.Active);
		}

		[Fact]
		public void NumberEntryShowsItsUnitsOnlyWhenNotBeingEdited()
		{
			var depth = new EntryElement("Depth", "12.5") { EntryType = EntryElement.Type.Numeric, NumberType = EntryElement.NumericFormat.Length, Hint = "m" };
			var form = Form.Show(depth);
			var edit = depth.EditText;

			Assert.Equal(InputTypes.ClassNumber | InputTypes.NumberFlagSigned | InputTypes.NumberFlagDecimal, edit.InputType);
			// Away from editing, the hint is shown after the value as its unit, with one space
			// between them.
			Assert.Equal("12.5 m", edit.Text);
			edit.PerformClick();
			// While editing, the unit is dropped so that only the number is changed.
			Assert.Equal("12.5", edit.Text);
			edit.Type("0");
			form.ClearFocusedEntryElement();

			// The typed "12.50" is kept as entered, not trimmed back to "12.5".
			Assert.Equal("12.50", depth.Value);
			Assert.Equal("12.50 m", edit.Text);
		}

		[Fact]
		public void EmailAndPasswordEntriesAskForTheirKeyboards()
		{
			var email = new EntryElement("E-mail", "") { EntryType = EntryElement.Type.Email };
			var password = new EntryElement("Password", "") { EntryType = EntryElement.Type.Password };
			Form.Show(email, password);

			Assert.Equal(InputTypes.ClassText | InputTypes.TextVariationEmailAddress, email.EditText.InputType);
			Assert.Equal(InputTypes.ClassText | InputTypes.TextVariationPassword, password.EditText.InputType);
		}

		[Fact]
		public void EntryRefusesACharacterPastItsMaxLength()
		{
			// The value already fills MaxLength of 5, so a sixth character is refused.
			var code = new EntryElement("Code", "abcde") { MaxLength = 5 };
			var form = Form.Show(code);

			code.EditText.PerformClick();
			code.EditText.Type("f");
			form.SaveFocusedEntryElement();

			Assert.Equal("abcde", code.Value);
		}

		[Fact]
		public void MultilineEntryShowsItsLinesAndKeepsTheTypedText()
		{
			var remarks = new MultilineEntryElement("Remarks", "first");
			var form = Form.Show(remarks);

			var row = form.Rows()[0];
			Assert.Equal("Remarks", row.Find<TextView>("dialog_LabelField").Text);
			Assert.Equal("first", remarks.EditText.Text);
			// The box shows four lines even when the text is a single line.
			Assert.Equal(4, remarks.EditText.LineCount);

			remarks.EditText.PerformClick();
			remarks.EditText.Type("\nsecond");
			form.SaveFocusedEntryElement();

			Assert.Equal("first\nsecond", remarks.Value);
		}
	}
}
