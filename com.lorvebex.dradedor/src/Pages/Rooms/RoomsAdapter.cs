using System;
using System.Collections.Specialized;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using LormeBex.Core.Common;
using LormeBex.Core.ViewModel.Rooms;

namespace com.lorvebex.dradedor.Pages.Rooms
{
    /// <summary>
    /// Grid adapter over the rooms collection. It follows the collection's changes, and a dragged
    /// card moves its room in the collection, after which onItemMoved lets the new order be saved.
    /// </summary>
    internal class RoomsAdapter : RecyclerView.Adapter
    {
        private readonly ObservableRangeCollection<Room> _rooms;
        private readonly Action<RoomViewHolder, Room, int> _bindViewHolder;
        private readonly Func<ViewGroup, int, RoomViewHolder> _createViewHolder;
        private readonly Action _onItemMoved;

        public RoomsAdapter(ObservableRangeCollection<Room> rooms, Action<RoomViewHolder, Room, int> bindViewHolder,
            Func<ViewGroup, int, RoomViewHolder> createViewHolder, Action onItemMoved)
        {
            _rooms = rooms;
            _bindViewHolder = bindViewHolder;
            _createViewHolder = createViewHolder;
            _onItemMoved = onItemMoved;
            _rooms.CollectionChanged += OnRoomsChanged;
        }

        public override int ItemCount => _rooms.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return _createViewHolder(parent, viewType);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            _bindViewHolder((RoomViewHolder)holder, _rooms[position], position);
        }

        /// <summary>
        /// Called while a card is dragged over another one.
        /// </summary>
        public void OnRowMoved(int fromPosition, int toPosition)
        {
            _rooms.Move(fromPosition, toPosition);
            _onItemMoved?.Invoke();
        }

        public void OnRowSelected(RoomViewHolder holder)
        {
            holder.Dragged = true;
        }

        public void OnRowClear(RoomViewHolder holder)
        {
            holder.Dragged = false;
        }

        private void OnRoomsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A reload replaces the rooms with one Reset, so everything is bound again.
            if (e.Action == NotifyCollectionChangedAction.Move)
            {
                NotifyItemMoved(e.OldStartingIndex, e.NewStartingIndex);
            }
            else
            {
                NotifyDataSetChanged();
            }
        }
    }
}
