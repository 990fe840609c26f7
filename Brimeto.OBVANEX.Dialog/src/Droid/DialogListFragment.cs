using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Brimeto.OBVANEX.Dialog.Common;

namespace Brimeto.OBVANEX.Dialog.Droid
{
	/// <summary>
	/// Hosts form elements as the rows of its list. An element's view is created the first time
	/// its row is shown. The rows are the elements that are Visible, on the selected page and not
	/// inside a collapsed group; a collapsed group shows only its "Not Applicable" row. Page
	/// elements are not rows: they are the tabs of the first row, and a tap on a tab selects
	/// that page. Every element's value change is passed on through ElementValueChanged.
	/// </summary>
	public class DialogListFragment : ListFragment
	{
		private readonly List<Element> _elements = new List<Element>();
		private readonly List<Element> _rows = new List<Element>();
		private readonly List<PageElement> _pages = new List<PageElement>();
		private ElementAdapter _adapter;
		private LinearLayout _pageTabs;
		private PageElement _selectedPage;
		private Element _activeElement;

		public event EventHandler<ElementValueChangedEventArgs> ElementValueChanged;

		/// <summary>
		/// Every element added, in order, group children right after their group.
		/// </summary>
		public IList<Element> Elements
		{
			get { return _elements; }
		}

		/// <summary>
		/// The element last tapped or moved to. Setting it deactivates the one before.
		/// </summary>
		public Element ActiveElement
		{
			get
			{
				return _activeElement;
			}

			set
			{
				if (_activeElement != null && _activeElement != value)
				{
					_activeElement.Active = false;
				}

				_activeElement = value;

				if (_activeElement != null)
				{
					_activeElement.Active = true;
				}
			}
		}

		/// <summary>
		/// Adds the elements after those already added and shows them. Each element is chained to
		/// the next through NextElement, which the Next key of an entry follows.
		/// </summary>
		public void AddElements(IEnumerable<Element> elements)
		{
			foreach (var element in elements)
			{
				AddElement(element);
			}

			for (int i = 0; i < _elements.Count; i++)
			{
				_elements[i].NextElement = i + 1 < _elements.Count ? _elements[i + 1] : null;
			}

			if (_pages.Count > 0 && _pageTabs == null)
			{
				_pageTabs = new LinearLayout(Activity);
				_pageTabs.Orientation = Orientation.Horizontal;
			}

			foreach (var page in _pages.Where(p => p.View == null))
			{
				var tab = page;
				tab.CreateView(Activity);
				tab.View.Click += (sender, e) => SelectPage(tab);
				_pageTabs.AddView(tab.View);
			}

			if (_adapter == null)
			{
				_adapter = new ElementAdapter(this);
				ListAdapter = _adapter;
			}

			if (_selectedPage == null && _pages.Count > 0)
			{
				SelectPage(_pages[0]);
			}
			else
			{
				SetElementViewVisibility();
			}
		}

		private void AddElement(Element element)
		{
			if (_elements.Contains(element))
			{
				return;
			}

			element.DialogListFragment = this;
			element.ValueChanged += OnElementValueChanged;
			_elements.Add(element);

			var page = element as PageElement;
			if (page != null)
			{
				_pages.Add(page);
			}

			var group = element as GroupElement;
			if (group != null)
			{
				foreach (var child in group.ChildElements)
				{
					child.ParentElement = group;
					child.IsInGroup = true;
					AddElement(child);
				}
			}
		}

		private void OnElementValueChanged(object sender, EventArgs e)
		{
			if (ElementValueChanged != null)
			{
				ElementValueChanged(this, new ElementValueChangedEventArgs((Element)sender));
			}
		}

		/// <summary>
		/// Shows the elements of the page. An element with no page index is on every page.
		/// </summary>
		public void SelectPage(PageElement page)
		{
			_selectedPage = page;

			foreach (var tab in _pages)
			{
				tab.IsSelected = tab == page;
			}

			SetElementViewVisibility();
		}

		private int PageNumber(PageElement page)
		{
			return page.PageIndex >= 0 ? page.PageIndex : _pages.IndexOf(page);
		}

		private bool IsShown(Element element)
		{
			if (element is PageElement || !element.Visible)
			{
				return false;
			}

			if (_selectedPage != null && element.PageIndex >= 0 && element.PageIndex != PageNumber(_selectedPage))
			{
				return false;
			}

			var group = element.ParentElement as GroupElement;
			if (group == null)
			{
				return true;
			}

			// The group's first child is its "Not Applicable" row, the only one a collapsed group
			// shows.
			return IsShown(group) && (!group.Collapsed || group.ChildElements.IndexOf(element) == 0);
		}

		/// <summary>
		/// Recomputes the rows after elements changed their Visible or Collapsed state.
		/// </summary>
		public void SetElementViewVisibility()
		{
			_rows.Clear();
			_rows.AddRange(_elements.Where(IsShown));

			if (_adapter != null)
			{
				_adapter.NotifyDataSetChanged();
			}
		}

		private int RowOf(Element element)
		{
			int row = _rows.IndexOf(element);
			if (row >= 0 && _pageTabs != null)
			{
				row++;
			}
			return row;
		}

		private Element ElementAt(int position)
		{
			if (_pageTabs != null)
			{
				position--;
			}
			return position >= 0 && position < _rows.Count ? _rows[position] : null;
		}

		public void ScrollElementIntoViewPort(Element element)
		{
			int row = RowOf(element);
			if (row >= 0)
			{
				SetSelection(row);
			}
		}

		/// <summary>
		/// A row tap. A string row passes it on through its own OnClick, which drops it unless the
		/// row is selectable; other rows become the active element.
		/// </summary>
		public override void OnListItemClick(ListView l, View v, int position, long id)
		{
			var element = ElementAt(position);
			if (element == null)
			{
				return;
			}

			var stringElement = element as StringElement;
			if (stringElement != null)
			{
				stringElement.OnClick(v);
				return;
			}

			ActiveElement = element;
		}

		/// <summary>
		/// A tap an element passes on, with itself in the view's Tag: it becomes the active element,
		/// and unless read-only its Click handler runs and it opens its editor (picker, pick list).
		/// </summary>
		public void OnClick(View v)
		{
			var element = v.Tag as Element;
			if (element == null)
			{
				return;
			}

			ActiveElement = element;

			if (element.ReadOnly)
			{
				return;
			}

			if (element.Click != null)
			{
				element.Click(element, EventArgs.Empty);
			}

			element.OnViewClicked();
		}

		private InputMethodManager InputMethodManager
		{
			get { return (InputMethodManager)Activity.GetSystemService(Context.InputMethodService); }
		}

		public void ShowKeyboard(EditText editText)
		{
			InputMethodManager.ShowSoftInput(editText, ShowFlags.Implicit);
		}

		private EntryElement FocusedEntryElement()
		{
			return _elements.OfType<EntryElement>().FirstOrDefault(e => e.EditText != null && e.EditText.IsFocused);
		}

		/// <summary>
		/// An entry takes its typed text as its value on Done only, so the text of the entry being
		/// edited is committed here before a save.
		/// </summary>
		public void SaveFocusedEntryElement()
		{
			var entry = FocusedEntryElement();
			if (entry != null)
			{
				entry.Value = entry.EditText.Text;
			}
		}

		/// <summary>
		/// Commits the entry being edited, takes the focus from it and hides the keyboard.
		/// </summary>
		public void ClearFocusedEntryElement()
		{
			var entry = FocusedEntryElement();
			if (entry == null)
			{
				return;
			}

			SaveFocusedEntryElement();
			entry.EditText.ClearFocus();
			InputMethodManager.HideSoftInputFromWindow(entry.EditText.WindowToken, HideSoftInputFlags.None);
		}

		/// <summary>
		/// The list's rows: the page tabs first when there are pages, then the shown elements.
		/// </summary>
		private class ElementAdapter : BaseAdapter
		{
			private readonly DialogListFragment _fragment;

			public ElementAdapter(DialogListFragment fragment)
			{
				_fragment = fragment;
			}

			public override int Count
			{
				get { return _fragment._rows.Count + (_fragment._pageTabs != null ? 1 : 0); }
			}

			public override Java.Lang.Object GetItem(int position)
			{
				return _fragment.ElementAt(position);
			}

			public override long GetItemId(int position)
			{
				return position;
			}

			public override View GetView(int position, View convertView, ViewGroup parent)
			{
				var element = _fragment.ElementAt(position);
				if (element == null)
				{
					return _fragment._pageTabs;
				}

				if (element.View == null)
				{
					element.CreateView(_fragment.Activity);
				}
				return element.View;
			}
		}
	}
}
