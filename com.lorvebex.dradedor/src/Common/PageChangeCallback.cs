/*
 * ViewPager2 callback that forwards the selected page, and optionally the scrolled page position,
 * to handlers held only through weak references.
 */
using System;

using AndroidX.ViewPager2.Widget;
using GalaSoft.MvvmLight.Helpers;

namespace com.lorvebex.dradedor.Common
{
	public class PageChangeCallback : ViewPager2.OnPageChangeCallback
	{
		readonly WeakAction<int> onSelected;
		readonly WeakAction<int> onScrolled;

		public PageChangeCallback(Action<int> onSelected, Action<int> onScrolled = null)
		{
			if (onSelected != null) this.onSelected = new WeakAction<int>(onSelected);
			if (onScrolled != null) this.onScrolled = new WeakAction<int>(onScrolled);
		}

		public override void OnPageSelected(int position)
		{
			base.OnPageSelected(position);
			onSelected?.Execute(position);
		}

		public override void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
		{
			base.OnPageScrolled(position, positionOffset, positionOffsetPixels);
			// Only the position is passed; offsets are dropped, and this fires repeatedly during a
			// scroll.
			onScrolled?.Execute(position);
		}
	}
}
