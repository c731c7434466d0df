/*
 * Adapter observer that shows an empty-state view in place of a RecyclerView whenever the adapter
 * has no items, and reports each check to a callback.
 */
using System;

using Android.Views;
using AndroidX.RecyclerView.Widget;

using com.lorvebex.dradedor.Utils;

namespace com.lorvebex.dradedor.Common
{
	public class EmptyDataObserver : RecyclerView.AdapterDataObserver
	{
		readonly View emptyView;
		readonly RecyclerView recyclerView;
		readonly Action<bool> onEmptyChange;

		public EmptyDataObserver(RecyclerView recyclerView, View emptyView, Action<bool> onEmptyChange)
		{
			this.recyclerView = recyclerView;
			this.emptyView = emptyView;
			this.onEmptyChange = onEmptyChange;
			// Checking at construction sets the initial state before any adapter event arrives.
			CheckEmpty();
		}

		public override void OnChanged() => CheckEmpty();
		public override void OnItemRangeInserted(int positionStart, int itemCount) => CheckEmpty();
		public override void OnItemRangeRemoved(int positionStart, int itemCount) => CheckEmpty();

		void CheckEmpty()
		{
			// With no empty view or no adapter, nothing changes and the callback is not called.
			if (emptyView != null && recyclerView.GetAdapter() != null)
			{
				var empty = recyclerView.GetAdapter().ItemCount == 0;
				emptyView.SetIsVisible(empty);
				recyclerView.SetIsVisible(!empty);
				onEmptyChange.Invoke(empty);
			}
		}
	}
}
