// Stands in for androidx.recyclerview.widget.ItemTouchHelper: keeps its callback for the list it is
// attached to; StandIn.Phone.Drag(list, from, to) drives a drag through Callback.OnMove.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace AndroidX.RecyclerView.Widget
{
    public class ItemTouchHelper : RecyclerView.ItemDecoration
    {
        public const int Up = 1;
        public const int Down = 2;
        public const int Left = 4;
        public const int Right = 8;
        public const int Start = 16;
        public const int End = 32;
        public const int ActionStateIdle = 0;
        public const int ActionStateSwipe = 1;
        public const int ActionStateDrag = 2;

        static readonly ConditionalWeakTable<RecyclerView, ItemTouchHelper> Attached = new ConditionalWeakTable<RecyclerView, ItemTouchHelper>();

        public ItemTouchHelper(Callback callback)
        {
            TouchCallback = callback;
        }

        internal Callback TouchCallback { get; }

        internal RecyclerView RecyclerView { get; private set; }

        /// <summary>
        /// Records the helper for the list and adds it as a decoration but registers no touch
        /// listener, whereas the library adds an item touch listener that turns touches into drags
        /// and swipes.
        /// </summary>
        public void AttachToRecyclerView(RecyclerView recyclerView)
        {
            if (RecyclerView != null)
            {
                Attached.Remove(RecyclerView);
                RecyclerView.RemoveItemDecoration(this);
            }

            RecyclerView = recyclerView;
            if (recyclerView != null)
            {
                Attached.AddOrUpdate(recyclerView, this);
                recyclerView.AddItemDecoration(this);
            }
        }

        internal static ItemTouchHelper For(RecyclerView recyclerView) => Attached.TryGetValue(recyclerView, out var helper) ? helper : null;

        /// <summary>
        /// Does nothing here, unlike the library, which starts a manual drag of the given holder.
        /// </summary>
        public void StartDrag(RecyclerView.ViewHolder viewHolder)
        {
        }

        public abstract class Callback : Java.Lang.Object
        {
            public static int MakeMovementFlags(int dragFlags, int swipeFlags) => MakeFlag(ActionStateIdle, swipeFlags | dragFlags) | MakeFlag(ActionStateSwipe, swipeFlags) | MakeFlag(ActionStateDrag, dragFlags);

            public static int MakeFlag(int actionState, int directions) => directions << (actionState * 8);

            public abstract int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder);

            public abstract bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target);

            public abstract void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction);

            public virtual bool IsLongPressDragEnabled => true;

            public virtual bool IsItemViewSwipeEnabled => true;

            public virtual void OnSelectedChanged(RecyclerView.ViewHolder viewHolder, int actionState)
            {
            }

            public virtual void ClearView(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
            {
            }

            public virtual bool CanDropOver(RecyclerView recyclerView, RecyclerView.ViewHolder current, RecyclerView.ViewHolder target) => true;
        }

        public abstract class SimpleCallback : Callback
        {
            protected SimpleCallback(int dragDirs, int swipeDirs)
            {
                DragDirs = dragDirs;
                SwipeDirs = swipeDirs;
            }

            public int DragDirs { get; set; }

            public int SwipeDirs { get; set; }

            public override int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder) => MakeMovementFlags(DragDirs, SwipeDirs);
        }
    }
}
