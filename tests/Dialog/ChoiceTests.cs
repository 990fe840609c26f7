using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Widget;
using Brimeto.OBVANEX.Dialog.Common;
using Brimeto.OBVANEX.Dialog.Droid;
using Xunit;

namespace Tests.Dialog
{
	[Collection("Dialog UI")]
	public class ChoiceTests
	{
		[Fact]
		public void CheckboxShowsThreeStatesAndATapChecksAnUnsetOneAndTogglesASetOne()
		{
			var unset = new CheckboxElement("Fenced", null);
			var done = new CheckboxElement("Done", false);
			var form = Form.Show(unset, done);
			var unsetBox = form.Rows()[0].Find<CheckedTextView>("dialog_CheckedTextView");
			var doneBox = form.Rows()[1].Find<CheckedTextView>("dialog_CheckedTextView");

			Assert.Equal("Fenced", unsetBox.Text);
			Assert.False(unsetBox.Checked);
			unsetBox.PerformClick();
			Assert.True(unset.BooleanValue);
			Assert.True(unsetBox.Checked);

			doneBox.PerformClick();
			Assert.True(done.BooleanValue);
			Assert.True(doneBox.Checked);
			doneBox.PerformClick();
			Assert.False(done.BooleanValue);
			Assert.False(doneBox.Checked);
		}

		[Fact]
		public void YesNoShowsNeitherUntilAnsweredAndTakesTheAnswer()
		{
			var safe = new YesNoElement("Safe to enter", null);
			var form = Form.Show(safe);
			var row = form.Rows()[0];
			var yes = row.Find<RadioButton>("dialog_RadioButtonYes");
			var no = row.Find<RadioButton>("dialog_RadioButtonNo");

			Assert.Equal("Safe to enter", row.Find<TextView>("dialog_LabelField").Text);
			Assert.Equal(new[] { "Yes", "No" }, new[] { yes.Text, no.Text });
			Assert.False(yes.Checked || no.Checked);

			yes.PerformClick();
			Assert.True(safe.BooleanValue);
			no.PerformClick();
			Assert.False(safe.BooleanValue);
			Assert.False(yes.Checked);
		}

		[Fact]
		public void DateTimeAsksForTheDateThenTheTime()
		{
			var visited = new DateTimeElement("Visited", new DateTime(2024, 3, 5, 14, 30, 0));
			var form = Form.Show(visited);
			var value = form.Rows()[0].Find<TextView>("dialog_ValueField");
			Assert.Equal(visited.Format(new DateTime(2024, 3, 5, 14, 30, 0)), value.Text);

			form.ListView.PerformItemClick(0);
			var datePicker = Assert.IsType<DatePickerDialog>(Form.TopDialog);
			datePicker.UpdateDate(2025, 0, 20);
			datePicker.GetButton(DialogButtonType.Positive).PerformClick();
			var timePicker = Assert.IsType<TimePickerDialog>(Form.TopDialog);
			timePicker.UpdateTime(8, 15);
			timePicker.GetButton(DialogButtonType.Positive).PerformClick();

			Assert.Equal(new DateTime(2025, 1, 20, 8, 15, 0), visited.Value);
			Assert.Equal(visited.Format(new DateTime(2025, 1, 20, 8, 15, 0)), value.Text);
		}

		[Fact]
		public void ListTakesOneChoiceFromItsPickList()
		{
			var species = new ListElement("Species", "Oak", new List<string> { "Oak", "Ash", "Elm" });
			int changes = 0;
			species.SelectedItemChanged += (s, e) => changes++;
			var form = Form.Show(species);
			Assert.Equal("Oak", form.Rows()[0].Find<TextView>("dialog_ValueField").Text);

			form.ListView.PerformItemClick(0);
			var dialog = (AlertDialog)Form.TopDialog;
			var choices = dialog.Window.DecorView.All<CheckedTextView>();
			Assert.Equal("Species", dialog.Title);
			Assert.Equal(new[] { "Oak", "Ash", "Elm" }, choices.Select(c => c.Text));
			Assert.True(choices[0].Checked);
			choices[1].PerformClick();

			Assert.Equal("Ash", species.Value);
			Assert.Equal("Ash", form.Rows()[0].Find<TextView>("dialog_ValueField").Text);
			Assert.Equal(1, changes);
			Assert.False(dialog.IsShowing);
		}

		[Fact]
		public void MultipleChoiceListTakesTheCheckedItemsAndOtherWithItsText()
		{
			var hazards = new ListElement("Hazards", null, new List<string> { "Wasps", "Nettles" }, null, true, true, 20);
			var form = Form.Show(hazards);

			form.ListView.PerformItemClick(0);
			var dialog = (AlertDialog)Form.TopDialog;
			var choices = dialog.Window.DecorView.All<CheckedTextView>();
			Assert.Equal(new[] { "Wasps", "Nettles", "Other" }, choices.Select(c => c.Text));
			choices[0].PerformClick();
			choices[2].PerformClick();
			var other = dialog.Window.DecorView.Find<EditText>("editText");
			Assert.Equal("Please specify", other.Hint);
			other.Type("Bees");
			dialog.GetButton(DialogButtonType.Positive).PerformClick();

			Assert.Equal(new object[] { "Wasps", "Bees" }, (IEnumerable<object>)hazards.Value);
			Assert.Equal("Wasps | Bees", form.Rows()[0].Find<TextView>("dialog_ValueField").Text);
		}

		[Fact]
		public void SubInspectionCountsTheDoneItemsAndPicksOne()
		{
			var items = new List<SubInspectionElementItem>
			{
				new SubInspectionElementItem("north", null), new SubInspectionElementItem("east", "form 7"), new SubInspectionElementItem("south", "form 9")
			};
			var checks = new SubInspectionElement("Walls", "{0} done", new List<string> { "North", "East", "South" }, items);
			var form = Form.Show(checks);
			Assert.Equal("2 done", form.Rows()[0].Find<TextView>("dialog_ValueField").Text);

			form.ListView.PerformItemClick(0);
			var dialog = Form.TopDialog;
			var choices = dialog.Window.DecorView.All<CheckedTextView>();
			Assert.Equal(new[] { "North", "East", "South" }, choices.Select(c => c.Text));
			choices[2].PerformClick();

			Assert.Same(items[2], checks.Value);
			Assert.False(dialog.IsShowing);
		}
	}
}
