/*
 * Drag handling for the room grid. Each drag step moves the room in the adapter at once; the held
 * card is flagged while dragged and unflagged in ClearView on release.
 */
using AndroidX.RecyclerView.Widget;

namespace com.lorvebex.dradedor.Pages.Rooms
{
    /// <summary>
    /// Lets room cards be dragged in all four directions of the grid; swiping is off.
    /// </summary>
    internal class ItemMoveCallback : ItemTouchHelper.Callback
    {
        private readonly RoomsAdapter _adapter;

        public ItemMoveCallback(RoomsAdapter adapter)
        {
            _adapter = adapter;
        }

        public override int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
        {
            // All four directions are needed because in a grid the neighbouring card can be beside
            // as well as above or below. Swipe flags of 0 turn swiping off.
            var dragFlags = ItemTouchHelper.Up | ItemTouchHelper.Down | ItemTouchHelper.Left | ItemTouchHelper.Right;
            return MakeMovementFlags(dragFlags, 0);
        }

        public override bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target)
        {
            _adapter.OnRowMoved(viewHolder.AbsoluteAdapterPosition, target.AbsoluteAdapterPosition);
            // Returning true tells ItemTouchHelper the move happened, so the drag continues from
            // the new position.
            return true;
        }

        public override void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction)
        {
        }

        /// <summary>
        /// Any non-idle state flags the held card. The idle call comes with a null holder, so
        /// clearing is left to ClearView.
        /// </summary>
        public override void OnSelectedChanged(RecyclerView.ViewHolder viewHolder, int actionState)
        {
            if (actionState != ItemTouchHelper.ActionStateIdle && viewHolder is RoomViewHolder roomViewHolder)
            {
                _adapter.OnRowSelected(roomViewHolder);
            }

            base.OnSelectedChanged(viewHolder, actionState);
        }

        public override void ClearView(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
        {
            // Runs once the drag and its settle animation end, for the card just released.
            base.ClearView(recyclerView, viewHolder);
            if (viewHolder is RoomViewHolder roomViewHolder)
            {
                _adapter.OnRowClear(roomViewHolder);
            }
        }
    }
}
