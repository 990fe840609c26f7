using Android.Content;
using Android.Graphics;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;

namespace ViewPagerIndicator
{
	/// <summary>
	/// A row of circles, one per page of the pager, the current page's filled. The indicator is the
	/// pager's page change listener and passes every page event on to the listener it is given.
	/// With snap, the filled circle moves only when a page is selected, not while pages scroll.
	/// </summary>
	public class CirclePageIndicator : View, PageIndicator
	{
		private ViewPager _viewPager;
		private ViewPager.IOnPageChangeListener _listener;
		private int _currentPage;
		private float _pageOffset;
		private bool _snap;
		private readonly Paint _pageFill = new Paint ();
		private readonly Paint _stroke = new Paint ();

		public CirclePageIndicator (Context context, IAttributeSet attrs)
			: base (context, attrs)
		{
			_pageFill.Color = Color.Gray;
			_pageFill.SetStyle (Paint.Style.Fill);
			_stroke.Color = Color.LightGray;
			_stroke.SetStyle (Paint.Style.Stroke);
		}

		public void SetViewPager (ViewPager view)
		{
			if (_viewPager != null)
				_viewPager.SetOnPageChangeListener (null);
			_viewPager = view;
			_viewPager.SetOnPageChangeListener (this);
			_currentPage = _viewPager.CurrentItem;
			Invalidate ();
		}

		public void SetViewPager (ViewPager view, int initialPosition)
		{
			SetViewPager (view);
			SetCurrentItem (initialPosition);
		}

		public void SetCurrentItem (int item)
		{
			_viewPager.CurrentItem = item;
			_currentPage = item;
			Invalidate ();
		}

		public void SetOnPageChangeListener (ViewPager.IOnPageChangeListener listener)
		{
			_listener = listener;
		}

		public void NotifyDataSetChanged ()
		{
			Invalidate ();
		}

		public void SetSnap (bool snap)
		{
			_snap = snap;
			Invalidate ();
		}

		/// <summary>
		/// Lets go of the pager and the listener.
		/// </summary>
		public void Destroy ()
		{
			if (_viewPager != null)
				_viewPager.SetOnPageChangeListener (null);
			_viewPager = null;
			_listener = null;
		}

		public void OnPageScrollStateChanged (int state)
		{
			if (_listener != null)
				_listener.OnPageScrollStateChanged (state);
		}

		public void OnPageScrolled (int position, float positionOffset, int positionOffsetPixels)
		{
			if (!_snap) {
				_currentPage = position;
				_pageOffset = positionOffset;
				Invalidate ();
			}
			if (_listener != null)
				_listener.OnPageScrolled (position, positionOffset, positionOffsetPixels);
		}

		public void OnPageSelected (int position)
		{
			_currentPage = position;
			_pageOffset = 0;
			Invalidate ();
			if (_listener != null)
				_listener.OnPageSelected (position);
		}

		protected override void OnDraw (Canvas canvas)
		{
			base.OnDraw (canvas);
			int count = _viewPager == null || _viewPager.Adapter == null ? 0 : _viewPager.Adapter.Count;
			if (count == 0)
				return;
			float radius = (Height - PaddingTop - PaddingBottom) / 2f;
			float spacing = radius * 3;
			float left = (Width - spacing * (count - 1)) / 2f;
			float centreY = PaddingTop + radius;
			for (int i = 0; i < count; i++)
				canvas.DrawCircle (left + i * spacing, centreY, radius, _stroke);
			canvas.DrawCircle (left + (_currentPage + _pageOffset) * spacing, centreY, radius, _pageFill);
		}
	}
}
