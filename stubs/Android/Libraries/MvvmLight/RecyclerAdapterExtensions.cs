// Stands in for MVVM Light's Android GetRecyclerAdapter extension methods.
using System;
using System.Collections.Generic;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace GalaSoft.MvvmLight.Helpers
{
    // The app names the optional view-type delegate three ways (itemViewType:, itemViewTypeDelegate:,
    // GetItemViewType:). Methods that differ only in parameter names can't share a class, and with an
    // optional parameter in each the calls would be ambiguous, so the second and third spelling are
    // required parameters of overloads in classes of their own. Extension lookup gathers all three
    // classes of this namespace; each named call then fits exactly one of them.

    public static class RecyclerAdapterExtensions
    {
        public static ObservableRecyclerAdapter<TItem, THolder> GetRecyclerAdapter<TItem, THolder>(
            this IList<TItem> list,
            Action<THolder, TItem, int> onBindViewHolder,
            Func<ViewGroup, int, THolder> onCreateViewHolder,
            Func<int, int> itemViewType = null)
            where THolder : RecyclerView.ViewHolder
        {
            return Create(list, onBindViewHolder, onCreateViewHolder, itemViewType);
        }

        /// <summary>The form called on an owner object (e.g. <c>this.GetRecyclerAdapter(list, ...)</c> in a fragment).</summary>
        public static ObservableRecyclerAdapter<TItem, THolder> GetRecyclerAdapter<TItem, THolder>(
            this object owner,
            IList<TItem> list,
            Action<THolder, TItem, int> onBindViewHolder,
            Func<ViewGroup, int, THolder> onCreateViewHolder)
            where THolder : RecyclerView.ViewHolder
        {
            return Create(list, onBindViewHolder, onCreateViewHolder, null);
        }

        internal static ObservableRecyclerAdapter<TItem, THolder> Create<TItem, THolder>(
            IList<TItem> list,
            Action<THolder, TItem, int> onBindViewHolder,
            Func<ViewGroup, int, THolder> onCreateViewHolder,
            Func<int, int> itemViewType)
            where THolder : RecyclerView.ViewHolder
        {
            return new ObservableRecyclerAdapter<TItem, THolder>
            {
                BindViewHolderDelegate = onBindViewHolder ?? throw new ArgumentNullException(nameof(onBindViewHolder)),
                CreateViewHolderDelegate = onCreateViewHolder ?? throw new ArgumentNullException(nameof(onCreateViewHolder)),
                GetItemViewTypeDelegate = itemViewType,
                DataSource = list,
            };
        }
    }

    public static class RecyclerAdapterDelegateExtensions
    {
        public static ObservableRecyclerAdapter<TItem, THolder> GetRecyclerAdapter<TItem, THolder>(
            this IList<TItem> list,
            Action<THolder, TItem, int> onBindViewHolder,
            Func<ViewGroup, int, THolder> onCreateViewHolder,
            Func<int, int> itemViewTypeDelegate)
            where THolder : RecyclerView.ViewHolder
        {
            return RecyclerAdapterExtensions.Create(list, onBindViewHolder, onCreateViewHolder, itemViewTypeDelegate);
        }
    }

    public static class RecyclerAdapterViewTypeExtensions
    {
        public static ObservableRecyclerAdapter<TItem, THolder> GetRecyclerAdapter<TItem, THolder>(
            this IList<TItem> list,
            Action<THolder, TItem, int> onBindViewHolder,
            Func<ViewGroup, int, THolder> onCreateViewHolder,
            Func<int, int> GetItemViewType)
            where THolder : RecyclerView.ViewHolder
        {
            return RecyclerAdapterExtensions.Create(list, onBindViewHolder, onCreateViewHolder, GetItemViewType);
        }
    }
}
