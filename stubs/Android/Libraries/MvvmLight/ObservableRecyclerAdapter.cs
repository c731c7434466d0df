// Stands in for MVVM Light's Android recycler helpers: ObservableRecyclerAdapter<TItem, THolder> and CachingViewHolder.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace GalaSoft.MvvmLight.Helpers
{
    /// <summary>
    /// A RecyclerView adapter over a list; when the list is an INotifyCollectionChanged it tells the
    /// RecyclerView about each change. Items are created and bound through the delegates that
    /// GetRecyclerAdapter sets, unless a subclass overrides the methods.
    /// </summary>
    public class ObservableRecyclerAdapter<TItem, THolder> : RecyclerView.Adapter
        where THolder : RecyclerView.ViewHolder
    {
        IList<TItem> dataSource;
        INotifyCollectionChanged observed;

        internal Action<THolder, TItem, int> BindViewHolderDelegate { get; set; }

        internal Func<ViewGroup, int, THolder> CreateViewHolderDelegate { get; set; }

        internal Func<int, int> GetItemViewTypeDelegate { get; set; }

        public IList<TItem> DataSource
        {
            get => dataSource;
            set
            {
                if (ReferenceEquals(dataSource, value))
                {
                    return;
                }

                if (observed != null)
                {
                    observed.CollectionChanged -= OnCollectionChanged;
                }

                dataSource = value;
                observed = value as INotifyCollectionChanged;
                if (observed != null)
                {
                    observed.CollectionChanged += OnCollectionChanged;
                }

                NotifyDataSetChanged();
            }
        }

        public TItem SelectedItem { get; private set; }

        public event EventHandler SelectionChanged;

        public override int ItemCount => dataSource?.Count ?? 0;

        public TItem GetItem(int position) => dataSource[position];

        public override int GetItemViewType(int position)
        {
            return GetItemViewTypeDelegate != null ? GetItemViewTypeDelegate(position) : base.GetItemViewType(position);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            if (CreateViewHolderDelegate == null)
            {
                throw new InvalidOperationException("ObservableRecyclerAdapter: no CreateViewHolderDelegate and OnCreateViewHolder is not overridden.");
            }

            return CreateViewHolderDelegate(parent, viewType);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (BindViewHolderDelegate == null)
            {
                throw new InvalidOperationException("ObservableRecyclerAdapter: no BindViewHolderDelegate and OnBindViewHolder is not overridden.");
            }

            BindViewHolderDelegate((THolder)holder, dataSource[position], position);
        }

        /// <summary>Selects the item at the position and raises SelectionChanged (a ClickCallback of the holders).</summary>
        public void OnItemClick(int position, View view)
        {
            if (dataSource == null || position < 0 || position >= dataSource.Count)
            {
                return;
            }

            SelectedItem = dataSource[position];
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add when e.NewStartingIndex >= 0 && e.NewItems != null:
                    NotifyItemRangeInserted(e.NewStartingIndex, e.NewItems.Count);
                    break;
                case NotifyCollectionChangedAction.Remove when e.OldStartingIndex >= 0 && e.OldItems != null:
                    NotifyItemRangeRemoved(e.OldStartingIndex, e.OldItems.Count);
                    break;
                case NotifyCollectionChangedAction.Replace when e.NewStartingIndex >= 0 && e.NewItems != null:
                    NotifyItemRangeChanged(e.NewStartingIndex, e.NewItems.Count);
                    break;
                case NotifyCollectionChangedAction.Move when e.NewItems != null && e.NewItems.Count == 1:
                    NotifyItemMoved(e.OldStartingIndex, e.NewStartingIndex);
                    break;
                default:
                    NotifyDataSetChanged();
                    break;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && observed != null)
            {
                observed.CollectionChanged -= OnCollectionChanged;
                observed = null;
            }

            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// A view holder that keeps bindings by key (so a rebind can drop the previous item's bindings)
    /// and reports clicks on its item view through ClickCallback(position, itemView).
    /// </summary>
    public class CachingViewHolder : RecyclerView.ViewHolder
    {
        readonly Dictionary<object, Binding> bindings = new Dictionary<object, Binding>();
        Action<int, View> clickCallback;
        bool listening;

        public CachingViewHolder(View itemView) : base(itemView)
        {
        }

        public Action<int, View> ClickCallback
        {
            get => clickCallback;
            set
            {
                clickCallback = value;
                if (value != null && !listening)
                {
                    ItemView.Click += OnItemViewClick;
                    listening = true;
                }
            }
        }

        /// <summary>Keeps the binding under the key; a binding already kept there is detached.</summary>
        public void SaveBinding(object key, Binding binding)
        {
            if (bindings.TryGetValue(key, out var old) && !ReferenceEquals(old, binding))
            {
                old.Detach();
            }

            bindings[key] = binding;
        }

        /// <summary>Detaches and forgets the binding kept under the key, if any.</summary>
        public void DeleteBinding(object key)
        {
            if (bindings.TryGetValue(key, out var binding))
            {
                binding.Detach();
                bindings.Remove(key);
            }
        }

        void OnItemViewClick(object sender, EventArgs e)
        {
            clickCallback?.Invoke(BindingAdapterPosition, ItemView);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (listening)
                {
                    ItemView.Click -= OnItemViewClick;
                    listening = false;
                }

                foreach (var binding in bindings.Values)
                {
                    binding.Detach();
                }

                bindings.Clear();
            }

            base.Dispose(disposing);
        }
    }
}
