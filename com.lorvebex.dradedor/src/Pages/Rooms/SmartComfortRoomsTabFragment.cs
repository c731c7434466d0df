/*
 * Shows the smart-comfort rooms as a two-column grid of cards that can be dragged into a new
 * order. Each time the Rooms list is replaced, a new RoomsAdapter and ItemTouchHelper are set up.
 * The adapter builds holders through CreateViewHolder, binds rooms through BindViewHolder, and
 * calls OnItemMoved after a move, which saves the view model's cache. A second binding shows or
 * hides the activity's loading indicator while the view model loads in the background.
 */
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using com.lorvebex.dradedor.Utils;
using Google.Android.Material.ProgressIndicator;
using GalaSoft.MvvmLight.Helpers;
using LormeBex.Core.ViewModel.Landing.Rooms;
using LormeBex.Core.ViewModel.Rooms;
using AndroidX.Fragment.App;
using GalaSoft.MvvmLight.Command;
using Android.Content;
using System.Drawing;
using LormeBex.Core.Common;
using LormeBex.Core.Common.Extensions;
using Color = System.Drawing.Color;

namespace com.lorvebex.dradedor.Pages.Rooms
{
    using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;

    internal class SmartComfortRoomsTabFragment : BaseFragment
    {
        [InjectView(Resource.Id.recyclerView)]
        private RecyclerView recyclerView;

        internal readonly SmartCareRoomTabViewModel TabViewModel;

        private RoomsAdapter _adapter;

        private ItemTouchHelper _touchHelper;

        public SmartComfortRoomsTabFragment(SmartCareRoomTabViewModel tabViewModel) : base(Resource.Layout.fragment_smart_comfort_rooms_tab)
        {
            TabViewModel = tabViewModel;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Uses two columns, and spacing is applied along the outer edges as well
            // (includingEdge is true), so the side margins match the gaps between cards.
            var layoutManager = new GridLayoutManager(RequireContext(), 2);
            recyclerView.SetLayoutManager(layoutManager);
            recyclerView.AddItemDecoration(new SpacesItemDecoration(Resources.GetDimensionPixelSize(Resource.Dimension.rooms_spacing), layoutManager.SpanCount, true));

            SaveBinding(this.SetBinding(() => TabViewModel.Rooms)
                .WhenSourceChanges(
                    () =>
                    {
                        // A null list keeps the old adapter and grid on screen; an empty one
                        // gets an empty grid.
                        if (TabViewModel.Rooms == null)
                        {
                            return;
                        }

                        // A new adapter and touch helper are made on each list change; the
                        // previous touch helper is detached first, so only one handles drags.
                        _adapter = new RoomsAdapter(TabViewModel.Rooms,
                            BindViewHolder,
                            CreateViewHolder,
                            OnItemMoved);
                        recyclerView.SetAdapter(_adapter);

                        // The touch callback is built on the new adapter, so drags move items in
                        // the list that is now shown.
                        var callback = new ItemMoveCallback(_adapter);
                        _touchHelper?.AttachToRecyclerView(null);
                        _touchHelper = new ItemTouchHelper(callback);
                        
                        _touchHelper.AttachToRecyclerView(recyclerView);
                    }));
            
            SaveBinding(this.SetBinding(() => TabViewModel.IsLoadingInBackground).WhenSourceChanges(() =>
            {
                // Only a resumed fragment updates the indicator; a change that arrives while it is
                // paused or stopped is skipped.
                if (!IsResumed)
                {
                    return;
                }
                
                // The indicator is looked up in the activity's layout, not in this fragment; if
                // that layout has none, neither branch does anything.
                var loadingIndicator = RequireActivity().FindViewById<CircularProgressIndicator>(Resource.Id.loadingIndicator);

                if (TabViewModel.IsLoadingInBackground)
                {
                    if (loadingIndicator != null)
                    {
                        loadingIndicator.SetIsVisible(true);        
                    }
                }
                else
                {
                    if (loadingIndicator != null)
                    {
                        loadingIndicator.SetIsVisible(false);
                    }
                }
            }));
        }

        private void OnItemMoved()
        {
            // Called by the adapter after a room is moved; the view model's cache is saved on
            // every move.
            TabViewModel.SaveCache();
        }

        public override void OnResume()
        {
            base.OnResume();

            // Paired with SendDisappearing in OnPause, so the view model hears each time the tab
            // comes into view and each time it leaves.
            TabViewModel.SendAppearing(null);
        }

        public override void OnPause()
        {
            base.OnPause();

            TabViewModel.SendDisappearing();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }

        private RoomViewHolder CreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = parent.Inflate(Resource.Layout.list_item_room_grid, false);
            
            return new RoomViewHolder(view)
            {
                ClickCallback = OnClick,
            };
        }

        /// <summary>
        /// The click passes the room's index, which the view model uses to open that room's
        /// details.
        /// </summary>
        private void OnClick(int roomIndex, View view)
        {
            TabViewModel.NavigateToRoomDetails(roomIndex);
        }

        private void BindViewHolder(RoomViewHolder viewHolder, Room item, int position)
        {
            // Bind replaces the holder's bindings, so a recycled holder shows only this room.
            viewHolder.Bind(item);
        }
    }
}
