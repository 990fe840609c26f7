using System;
using System.Linq;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Brimeto.OBVANEX.Dialog.Common;
using Brimeto.OBVANEX.Dialog.Droid;
using Xunit;

namespace Tests.Dialog
{
	[Collection("Dialog UI")]
	public class LayoutTests
	{
		[Fact]
		public void StringRowsShowTheirTextAndOnlyASelectableOneTakesATap()
		{
			int taps = 0;
			var site = new StringElement("Site", "North field");
			// Only this row has a handler, so only it reacts to a tap.
			var receiver = new StringElement("Location service", "None", (s, e) => taps++);
			var notes = new StringMultilineElement("Notes", "line 1\nline 2");
			var form = Form.Show(site, receiver, notes);
			var rows = form.Rows();

			Assert.Equal("North field", rows[0].Find<TextView>("dialog_ValueField").Text);
			Assert.Equal("Notes", rows[2].Find<TextView>("dialog_LabelField").Text);
			Assert.Equal("line 1\nline 2", rows[2].Find<TextView>("dialog_ValueField").Text);
			form.ListView.PerformItemClick(0);
			// A row with no handler ignores the tap and does not become active.
			Assert.Equal(0, taps);
			form.ListView.PerformItemClick(1);
			Assert.Equal(1, taps);
			Assert.Same(receiver, form.ActiveElement);
		}

		[Fact]
		public void ButtonShowsItsCaptionAndRunsItsHandler()
		{
			int taps = 0;
			var send = new ButtonElement("Send log file", (s, e) => taps++);
			var form = Form.Show(send);
			var button = form.Rows()[0].Find<Button>("dialog_Button");

			Assert.Equal("Send log file", button.Text);
			button.PerformClick();
			Assert.Equal(1, taps);
		}

		[Fact]
		public void CollapsedGroupShowsNotApplicableInsteadOfItsFields()
		{
			var tree = new GroupElement("Tree");
			var height = new EntryElement("Height", "3");
			tree.ChildElements.Add(height);
			var form = Form.Show(tree);
			Assert.Equal(new[] { "Tree", "Height" }, form.Rows().Select(r => r.Find<TextView>("dialog_LabelField").Text));

			tree.Collapsed = true;
			tree.Visible = true;

			// Still two rows: the child's row now reads Not Applicable, with its label hidden.
			var rows = form.Rows();
			Assert.Equal(2, rows.Count);
			Assert.Same(tree.View, rows[0]);
			Assert.Equal("Not Applicable", rows[1].Find<TextView>("dialog_ValueField").Text);
			Assert.Equal(ViewStates.Gone, rows[1].Find<TextView>("dialog_LabelField").Visibility);
		}

		[Fact]
		public void PageTabsShowOnePageAtATime()
		{
			var general = new PageElement("General") { PageIndex = 0 };
			var photos = new PageElement("Photos") { PageIndex = 1 };
			var site = new StringElement("Site", "North") { PageIndex = 0 };
			var count = new StringElement("Count", "3") { PageIndex = 1 };
			var form = Form.Show(general, site, photos, count);

			// The first row holds the tabs, one text per page in the order given.
			var tabs = form.Rows()[0].All<TextView>().Select(t => t.Text);
			Assert.Equal(new[] { "General", "Photos" }, tabs);
			// Only the elements of page 0 follow the tabs.
			Assert.Same(site.View, form.Rows()[1]);
			Assert.True(general.IsSelected);

			// Tapping a tab swaps the rows below it for that page's elements and moves the
			// selection.
			photos.View.PerformClick();

			Assert.Equal(2, form.Rows().Count);
			Assert.Same(count.View, form.Rows()[1]);
			Assert.True(photos.IsSelected);
			Assert.False(general.IsSelected);
		}

		[Fact]
		public void PositionLineShowsTheGnssStateAndTakesATapOnIt()
		{
			int gnssTaps = 0;
			var position = new PositionElement { GeometryType = "Point", StatusText = "Averaging", AccuracyText = "0.5 m", GnssAccuracyText = "0.3 m", GnssItemDelegate = (s, e) => gnssTaps++ };
			var form = Form.Show(position);
			var row = form.Rows()[0];

			Assert.Equal("Point", row.Find<TextView>("dialog_GeometryType").Text);
			Assert.Equal("Averaging", row.Find<TextView>("statusTextView").Text);
			Assert.Equal("0.5 m", row.Find<TextView>("accuracyTextView").Text);
			Assert.Equal("0.3 m", row.Find<TextView>("gnssAccuracyLabel").Text);
			position.StatusText = "Logging";
			// Setting StatusText updates the shown row with no rebuild.
			Assert.Equal("Logging", row.Find<TextView>("statusTextView").Text);
			position.GnssItem.PerformClick();
			Assert.Equal(1, gnssTaps);
		}

		[Fact]
		public void ValueChangesOfEveryElementReachTheHost()
		{
			var name = new EntryElement("Name", "");
			var done = new CheckboxElement("Done", false);
			var form = Form.Show(name, done);
			var changed = new System.Collections.Generic.List<Element>();
			// The handler is added after Show, so only user changes count, in the order they
			// happen.
			form.ElementValueChanged += (s, e) => changed.Add(e.Element);

			name.EditText.PerformClick();
			name.EditText.Type("Ann");
			name.EditText.OnEditorAction(Android.Views.InputMethods.ImeAction.Done);
			form.Rows()[1].Find<CheckedTextView>("dialog_CheckedTextView").PerformClick();

			// A text entry and a checkbox report through the same event.
			Assert.Equal(new Element[] { name, done }, changed);
		}
	}
}
