// Stands in for androidx.recyclerview.widget.RecyclerView: binds EVERY item of its adapter (after
// SetAdapter and each notify, in a layout pass on the next loop turn) - one holder per position, created
// by view type and bound - and keeps the holders' item views as its children. Nothing is recycled.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
    public class RecyclerView : ViewGroup
    {
        public const int NoPosition = -1;
        public const int Horizontal = 0;
        public const int Vertical = 1;
        public const int ScrollStateIdle = 0;

        readonly List<ViewHolder> holders = new List<ViewHolder>();
        readonly List<ItemDecoration> decorations = new List<ItemDecoration>();
        readonly List<OnScrollListener> scrollListeners = new List<OnScrollListener>();
        readonly BindingObserver observer;
        Adapter adapter;
        LayoutManager layoutManager;

        public RecyclerView(Context context) : base(context)
        {
            observer = new BindingObserver(this);
        }

        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            observer = new BindingObserver(this);
        }

        public RecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            observer = new BindingObserver(this);
        }

        protected RecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            observer = new BindingObserver(this);
        }

        public bool HasFixedSize { get; set; }

        public void SetHasFixedSize(bool hasFixedSize) => HasFixedSize = hasFixedSize;

        public bool NestedScrollingEnabled { get; set; } = true;

        /// <summary>
        /// Always null, and SetItemAnimator discards its argument, unlike the library, whose
        /// RecyclerView starts with a DefaultItemAnimator and keeps the one that is set.
        /// </summary>
        public ItemAnimator GetItemAnimator() => null;

        public void SetItemAnimator(ItemAnimator animator)
        {
        }

        /// <summary>
        /// Always idle, unlike the library, where the state turns to dragging or settling while the
        /// list scrolls.
        /// </summary>
        public int ScrollState => ScrollStateIdle;

        /// <summary>The bound holders, by adapter position.</summary>
        internal IReadOnlyList<ViewHolder> Holders => holders;

        public Adapter GetAdapter() => adapter;

        public virtual void SetAdapter(Adapter newAdapter)
        {
            if (adapter != null)
            {
                adapter.UnregisterAdapterDataObserver(observer);
                adapter.OnDetachedFromRecyclerView(this);
            }

            ClearHolders();
            adapter = newAdapter;
            if (adapter != null)
            {
                adapter.RegisterAdapterDataObserver(observer);
                adapter.OnAttachedToRecyclerView(this);
                Rebind();
            }
        }

        public void SwapAdapter(Adapter newAdapter, bool removeAndRecycleExistingViews) => SetAdapter(newAdapter);

        public LayoutManager GetLayoutManager() => layoutManager;

        /// <summary>
        /// Takes any manager without checks, while the library throws IllegalArgumentException when
        /// the manager is already attached to another RecyclerView.
        /// </summary>
        public void SetLayoutManager(LayoutManager layout)
        {
            layoutManager = layout;
            if (layout != null)
            {
                layout.RecyclerView = this;
            }
        }

        public void AddItemDecoration(ItemDecoration decor)
        {
            decorations.Add(decor);
            // The offsets go into a fresh Rect that is thrown away, so decorations move nothing
            // here; the library instead asks for a new layout and applies the offsets then.
            foreach (var holder in holders.Where(h => h != null).ToList())
            {
                decor.GetItemOffsets(new Rect(), holder.ItemView, this, new State(this));
            }
        }

        /// <summary>
        /// The index is ignored and the decoration goes last; the library inserts it at that index.
        /// </summary>
        public void AddItemDecoration(ItemDecoration decor, int index) => AddItemDecoration(decor);

        public void RemoveItemDecoration(ItemDecoration decor) => decorations.Remove(decor);

        public int ItemDecorationCount => decorations.Count;

        public void AddOnScrollListener(OnScrollListener listener) => scrollListeners.Add(listener);

        public void RemoveOnScrollListener(OnScrollListener listener) => scrollListeners.Remove(listener);

        public void ClearOnScrollListeners() => scrollListeners.Clear();

        public int GetChildAdapterPosition(View child) => holders.FindIndex(h => h != null && h.ItemView == child);

        public int GetChildLayoutPosition(View child) => GetChildAdapterPosition(child);

        public ViewHolder GetChildViewHolder(View child) => holders.FirstOrDefault(h => h != null && h.ItemView == child);

        public ViewHolder FindViewHolderForAdapterPosition(int position) => position >= 0 && position < holders.Count ? holders[position] : null;

        public ViewHolder FindViewHolderForLayoutPosition(int position) => FindViewHolderForAdapterPosition(position);

        /// <summary>100 pixels a row (nothing is measured).</summary>
        public int ComputeVerticalScrollRange() => holders.Count * 100;

        public int ComputeVerticalScrollOffset() => ScrollY;

        public int ComputeHorizontalScrollRange() => holders.Count * 100;

        /// <summary>
        /// The base LayoutManager.ScrollToPosition is empty and LinearLayoutManager does not
        /// override it, so nothing scrolls, whereas the library's LinearLayoutManager moves to that
        /// position on the next layout.
        /// </summary>
        public void ScrollToPosition(int position)
        {
            layoutManager?.ScrollToPosition(position);
        }

        /// <summary>
        /// Nothing moves here either because the base method is empty, while the library's
        /// LinearLayoutManager starts a LinearSmoothScroller toward the position.
        /// </summary>
        public void SmoothScrollToPosition(int position)
        {
            layoutManager?.SmoothScrollToPosition(this, new State(this), position);
        }

        /// <summary>
        /// Jumps at once through ScrollBy instead of animating as the library does.
        /// </summary>
        public void SmoothScrollBy(int dx, int dy) => ScrollBy(dx, dy);

        /// <summary>
        /// True whenever there is an item, whatever the direction; the library answers whether the
        /// content can still move that way, so at the top it gives false for a negative direction.
        /// </summary>
        public override bool CanScrollVertically(int direction) => holders.Count > 0;

        public override bool CanScrollHorizontally(int direction) => holders.Count > 0;

        // --- binding every item ---
        // Changes move, add and drop holders at once; creating and binding happen in a layout pass on
        // the next loop turn (as a real RecyclerView binds when it lays out), then every item is bound.

        readonly HashSet<ViewHolder> dirty = new HashSet<ViewHolder>();
        bool layoutScheduled;
        bool fullRebind;

        void ClearHolders()
        {
            foreach (var holder in holders)
            {
                holder?.SetOwner(null);
            }

            holders.Clear();
            dirty.Clear();
            RemoveAllViews();
        }

        void ScheduleLayout()
        {
            if (layoutScheduled)
            {
                return;
            }

            layoutScheduled = true;
            StandIn.MainQueue.Instance.Post(() =>
            {
                layoutScheduled = false;
                // A list out of any window (its screen was removed) lays out once it is attached again.
                layoutWaiting = !IsAttachedToWindow;
                if (!layoutWaiting)
                {
                    LayoutPass();
                }
            });
        }

        bool layoutWaiting;

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            if (layoutWaiting)
            {
                layoutWaiting = false;
                ScheduleLayout();
            }
        }

        /// <summary>Creates the missing holders and binds the new and changed ones, for every position.</summary>
        internal void LayoutPass()
        {
            if (adapter == null)
            {
                return;
            }

            var count = adapter.ItemCount;
            if (fullRebind || holders.Count != count)
            {
                fullRebind = false;
                while (holders.Count > count)
                {
                    RemoveHolderAt(holders.Count - 1);
                }

                while (holders.Count < count)
                {
                    holders.Add(null);
                }

                foreach (var holder in holders)
                {
                    if (holder != null)
                    {
                        dirty.Add(holder);
                    }
                }
            }

            for (var position = 0; position < count; position++)
            {
                var viewType = adapter.GetItemViewType(position);
                var holder = holders[position];
                if (holder != null && holder.ItemViewType != viewType)
                {
                    RemoveHolderAt(position);
                    holders.Insert(position, null);
                    holder = null;
                }

                if (holder == null)
                {
                    holder = adapter.CreateViewHolder(this, viewType);
                    holder.ItemViewType = viewType;
                    holders[position] = holder;
                    holder.SetOwner(this);
                    // An item view that already has a parent is taken out of it here, whereas the
                    // library throws IllegalStateException for a holder whose view is attached
                    // when created.
                    if (holder.ItemView.ParentGroup != null)
                    {
                        holder.ItemView.ParentGroup.RemoveView(holder.ItemView);
                    }

                    AddView(holder.ItemView, Math.Min(position, ChildCount));
                    dirty.Add(holder);
                }

                if (dirty.Remove(holder))
                {
                    Bind(holder, position);
                }
            }

            dirty.Clear();
            SyncChildren();
        }

        /// <summary>Puts the item views in adapter order (after moves).</summary>
        void SyncChildren()
        {
            var views = holders.Where(h => h != null).Select(h => h.ItemView).ToList();
            var inOrder = views.Count == ChildCount;
            for (var i = 0; inOrder && i < views.Count; i++)
            {
                inOrder = GetChildAt(i) == views[i];
            }

            if (inOrder)
            {
                return;
            }

            for (var i = 0; i < views.Count; i++)
            {
                if (GetChildAt(i) != views[i])
                {
                    RemoveView(views[i]);
                    AddView(views[i], i);
                }
            }
        }

        void RemoveHolderAt(int position)
        {
            var holder = holders[position];
            holders.RemoveAt(position);
            if (holder == null)
            {
                return;
            }

            dirty.Remove(holder);
            RemoveView(holder.ItemView);
            holder.SetOwner(null);
            adapter?.OnViewRecycled(holder);
        }

        void Bind(ViewHolder holder, int position)
        {
            // Calls the two-argument overload, so payloads from NotifyItemChanged never reach the
            // adapter; the library binds through the payload overload, whose default calls this
            // one.
            adapter.OnBindViewHolder(holder, position);
            foreach (var decoration in decorations.ToArray())
            {
                decoration.GetItemOffsets(new Rect(), holder.ItemView, this, new State(this));
            }
        }

        /// <summary>Every item is bound again in the next layout pass.</summary>
        internal void Rebind()
        {
            fullRebind = true;
            ScheduleLayout();
        }

        internal void ItemsChanged(int start, int count)
        {
            for (var position = start; position < start + count && position < holders.Count; position++)
            {
                if (holders[position] != null)
                {
                    dirty.Add(holders[position]);
                }
            }

            ScheduleLayout();
        }

        internal void ItemsInserted(int start, int count)
        {
            if (start < 0 || start > holders.Count)
            {
                Rebind();
                return;
            }

            for (var i = 0; i < count; i++)
            {
                holders.Insert(start, null);
            }

            ScheduleLayout();
        }

        internal void ItemsRemoved(int start, int count)
        {
            if (start < 0 || start + count > holders.Count)
            {
                Rebind();
                return;
            }

            for (var i = 0; i < count; i++)
            {
                RemoveHolderAt(start);
            }

            ScheduleLayout();
        }

        internal void ItemMoved(int from, int to)
        {
            if (from < 0 || from >= holders.Count || to < 0 || to >= holders.Count)
            {
                Rebind();
                return;
            }

            var holder = holders[from];
            holders.RemoveAt(from);
            holders.Insert(to, holder);
            if (holder != null)
            {
                RemoveView(holder.ItemView);
                AddView(holder.ItemView, Math.Min(holders.Take(to).Count(h => h != null), ChildCount));
            }

            ScheduleLayout();
        }

        sealed class BindingObserver : AdapterDataObserver
        {
            readonly RecyclerView owner;

            internal BindingObserver(RecyclerView owner)
            {
                this.owner = owner;
            }

            public override void OnChanged() => owner.Rebind();

            public override void OnItemRangeChanged(int positionStart, int itemCount) => owner.ItemsChanged(positionStart, itemCount);

            public override void OnItemRangeInserted(int positionStart, int itemCount) => owner.ItemsInserted(positionStart, itemCount);

            public override void OnItemRangeRemoved(int positionStart, int itemCount) => owner.ItemsRemoved(positionStart, itemCount);

            /// <summary>
            /// itemCount is dropped and one item moves; the library throws IllegalArgumentException
            /// when more than one item is moved.
            /// </summary>
            public override void OnItemRangeMoved(int fromPosition, int toPosition, int itemCount) => owner.ItemMoved(fromPosition, toPosition);
        }

        // --- nested types ---

        public abstract class Adapter : Java.Lang.Object
        {
            readonly List<AdapterDataObserver> observers = new List<AdapterDataObserver>();

            protected Adapter()
            {
            }

            protected Adapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public abstract int ItemCount { get; }

            /// <summary>
            /// Can be set at any time, unlike the library, which throws IllegalStateException if
            /// this changes while observers are registered.
            /// </summary>
            public bool HasStableIds { get; set; }

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            public virtual void OnBindViewHolder(ViewHolder holder, int position, IList<Java.Lang.Object> payloads) => OnBindViewHolder(holder, position);

            public virtual int GetItemViewType(int position) => 0;

            public virtual long GetItemId(int position) => NoPosition;

            public virtual void OnViewRecycled(Java.Lang.Object holder)
            {
            }

            public virtual void OnAttachedToRecyclerView(RecyclerView recyclerView)
            {
            }

            public virtual void OnDetachedFromRecyclerView(RecyclerView recyclerView)
            {
            }

            public ViewHolder CreateViewHolder(ViewGroup parent, int viewType)
            {
                var holder = OnCreateViewHolder(parent, viewType);
                if (holder == null)
                {
                    throw new Java.Lang.IllegalStateException("OnCreateViewHolder returned null");
                }

                return holder;
            }

            public bool HasObservers => observers.Count > 0;

            public void RegisterAdapterDataObserver(AdapterDataObserver observer)
            {
                if (!observers.Contains(observer))
                {
                    observers.Add(observer);
                }
            }

            public void UnregisterAdapterDataObserver(AdapterDataObserver observer) => observers.Remove(observer);

            void Each(Action<AdapterDataObserver> call)
            {
                foreach (var observer in observers.ToArray())
                {
                    call(observer);
                }
            }

            public void NotifyDataSetChanged() => Each(o => o.OnChanged());

            public void NotifyItemChanged(int position) => Each(o => o.OnItemRangeChanged(position, 1));

            public void NotifyItemChanged(int position, Java.Lang.Object payload) => Each(o => o.OnItemRangeChanged(position, 1, payload));

            public void NotifyItemRangeChanged(int positionStart, int itemCount) => Each(o => o.OnItemRangeChanged(positionStart, itemCount));

            public void NotifyItemInserted(int position) => Each(o => o.OnItemRangeInserted(position, 1));

            public void NotifyItemRangeInserted(int positionStart, int itemCount) => Each(o => o.OnItemRangeInserted(positionStart, itemCount));

            public void NotifyItemRemoved(int position) => Each(o => o.OnItemRangeRemoved(position, 1));

            public void NotifyItemRangeRemoved(int positionStart, int itemCount) => Each(o => o.OnItemRangeRemoved(positionStart, itemCount));

            public void NotifyItemMoved(int fromPosition, int toPosition) => Each(o => o.OnItemRangeMoved(fromPosition, toPosition, 1));
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView)
            {
                ItemView = itemView ?? throw new Java.Lang.IllegalArgumentException("itemView may not be null");
            }

            protected ViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public View ItemView { get; }

            public int ItemViewType { get; internal set; }

            internal RecyclerView Owner { get; private set; }

            internal void SetOwner(RecyclerView owner) => Owner = owner;

            public int AbsoluteAdapterPosition => Owner == null ? NoPosition : Owner.holders.IndexOf(this);

            public int BindingAdapterPosition => AbsoluteAdapterPosition;

            public int AdapterPosition => AbsoluteAdapterPosition;

            public int LayoutPosition => AbsoluteAdapterPosition;

            public int OldPosition => NoPosition;

            public long ItemId => Owner?.adapter?.GetItemId(AbsoluteAdapterPosition) ?? NoPosition;

            public bool IsRecyclable { get; set; } = true;

            public void SetIsRecyclable(bool recyclable) => IsRecyclable = recyclable;

            public override string ToString() => GetType().Name + "{position=" + AbsoluteAdapterPosition + "}";
        }

        public abstract class AdapterDataObserver : Java.Lang.Object
        {
            public virtual void OnChanged()
            {
            }

            public virtual void OnItemRangeChanged(int positionStart, int itemCount)
            {
            }

            public virtual void OnItemRangeChanged(int positionStart, int itemCount, Java.Lang.Object payload) => OnItemRangeChanged(positionStart, itemCount);

            public virtual void OnItemRangeInserted(int positionStart, int itemCount)
            {
            }

            public virtual void OnItemRangeRemoved(int positionStart, int itemCount)
            {
            }

            public virtual void OnItemRangeMoved(int fromPosition, int toPosition, int itemCount)
            {
            }
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
            internal RecyclerView RecyclerView { get; set; }

            public int ChildCount => RecyclerView?.ChildCount ?? 0;

            public int ItemCount => RecyclerView?.GetAdapter()?.ItemCount ?? 0;

            public View GetChildAt(int index) => RecyclerView?.GetChildAt(index);

            public View FindViewByPosition(int position) => RecyclerView?.FindViewHolderForAdapterPosition(position)?.ItemView;

            public int GetPosition(View view) => RecyclerView?.GetChildAdapterPosition(view) ?? NoPosition;

            public virtual void ScrollToPosition(int position)
            {
            }

            public virtual void SmoothScrollToPosition(RecyclerView recyclerView, State state, int position)
            {
            }

            public virtual bool CanScrollVertically() => false;

            public virtual bool CanScrollHorizontally() => false;

            /// <summary>Nothing moves: the scroller is taken and done at once.</summary>
            public void StartSmoothScroll(SmoothScroller smoothScroller)
            {
                smoothScroller.LayoutManager = this;
                smoothScroller.Start();
            }

            public bool IsSmoothScrolling => false;
        }

        public abstract class ItemDecoration : Java.Lang.Object
        {
            public virtual void GetItemOffsets(Rect outRect, View view, RecyclerView parent, State state)
            {
            }

            public virtual void OnDraw(Canvas c, RecyclerView parent, State state)
            {
            }

            public virtual void OnDrawOver(Canvas c, RecyclerView parent, State state)
            {
            }
        }

        public class State : Java.Lang.Object
        {
            readonly RecyclerView owner;

            internal State(RecyclerView owner)
            {
                this.owner = owner;
            }

            public int ItemCount => owner?.GetAdapter()?.ItemCount ?? 0;

            /// <summary>
            /// Always false, as no pre-layout pass runs here; in the library it is true during the
            /// pre-layout step of predictive animations.
            /// </summary>
            public bool IsPreLayout => false;
        }

        public abstract class SmoothScroller : Java.Lang.Object
        {
            public int TargetPosition { get; set; } = NoPosition;

            public LayoutManager LayoutManager { get; internal set; }

            public bool IsRunning { get; private set; }

            internal virtual void Start()
            {
                IsRunning = false;
            }
        }

        public abstract class OnScrollListener : Java.Lang.Object
        {
            public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy)
            {
            }

            public virtual void OnScrollStateChanged(RecyclerView recyclerView, int newState)
            {
            }
        }

        public abstract class ItemAnimator : Java.Lang.Object
        {
        }
    }
}
