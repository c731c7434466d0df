/*
 * Binds one room card in the rooms grid. Bind attaches one-way bindings from a Room to the card's
 * texts and images, and Dispose releases them. Before saving new bindings, Bind deletes any
 * bindings stored under the same keys, so a holder recycled for another room follows only the new
 * room. The two image bindings run a callback when the source changes instead of writing a view
 * property.
 */
using Android.Views;
using Android.Widget;
using com.lorvebex.dradedor.Common;
using com.lorvebex.dradedor.Utils;
using Google.Android.Material.Card;
using GalaSoft.MvvmLight.Helpers;
using LormeBex.Core.ViewModel.Rooms;

namespace com.lorvebex.dradedor.Pages.Rooms
{
    internal class RoomViewHolder : BaseViewHolder<Room>
    {
        [InjectView(Resource.Id.temperatureText1)]
        private TextView firstTemperatureText;

        [InjectView(Resource.Id.temperatureText2)]
        private TextView secondTemperatureText;

        [InjectView(Resource.Id.roomNameText)]
        private TextView roomNameText;

        [InjectView(Resource.Id.floorNameText)]
        private TextView floorNameText;

        [InjectView(Resource.Id.roomIconImage)]
        private ImageView roomIconImage;

        [InjectView(Resource.Id.roomStatusImage)]
        private ImageView roomStatusImage;

        [InjectView(Resource.Id.cardView)]
        private MaterialCardView cardView;
        
        /// <summary>
        /// Write-only; passes the drag state on to the card while the item is being moved.
        /// </summary>
        public bool Dragged
        {
            set => cardView.Dragged = value;
        }

        public override void Bind(Room room)
        {
            // The keys are plain strings (nameof(Room.Status) is "Status") and must match the keys
            // passed to SaveBinding below.
            DeleteBinding(nameof(firstTemperatureText));
            DeleteBinding(nameof(secondTemperatureText));
            DeleteBinding(nameof(roomNameText));
            DeleteBinding(nameof(Room.Status));
            DeleteBinding(nameof(Room.RoomType));

            // The floor name is set once rather than bound, so a later change to it shows only on
            // the next Bind.
            floorNameText.Text = room.FloorName;
            
            // The first text shows the target temperature and the second shows the actual one.
            SaveBinding(nameof(firstTemperatureText), 
                new Binding<string, string>(room, () => room.TargetTemperatureText, firstTemperatureText, () => firstTemperatureText.Text));

            SaveBinding(nameof(secondTemperatureText), 
                new Binding<string, string>(room, () => room.ActualTemperatureText, secondTemperatureText, () => secondTemperatureText.Text));
            
            SaveBinding(nameof(roomNameText),
                new Binding<string, string>(room, () => room.Name, roomNameText, () => roomNameText.Text));

            // The icon depends on the room type, so GetRoomIcon is applied again whenever RoomType
            // changes.
            SaveBinding(nameof(Room.RoomType),
                new Binding<Room.RoomTypes, string>(room, () => room.RoomType).WhenSourceChanges(() => roomIconImage?.SetImageResource(room.GetRoomIcon())));

            SaveBinding(nameof(Room.Status),
                new Binding<Room.RoomStatus, string>(room, () => room.Status).WhenSourceChanges(() =>
                {
                    var drawableResourceId = room.GetRoomIconForStatus();
                    roomStatusImage?.SetImageResource(drawableResourceId);
                    // A zero id from GetRoomIconForStatus hides the status image, and any other id
                    // shows it.
                    roomStatusImage?.SetIsVisible(drawableResourceId != 0);
                }));
        }

        #region IDisposable Support

        private bool disposedValue;

        protected override void Dispose(bool disposing)
        {
            // disposedValue makes a second Dispose skip the cleanup, but base.Dispose below still
            // runs every time.
            if (!disposedValue)
            {
                if (disposing)
                {
                    DeleteBinding(nameof(firstTemperatureText));
                    DeleteBinding(nameof(secondTemperatureText));
                    DeleteBinding(nameof(roomNameText));
                    DeleteBinding(nameof(Room.Status));
                    DeleteBinding(nameof(Room.RoomType));
                }

                disposedValue = true;
            }

            base.Dispose(disposing);
        }

        #endregion

        public RoomViewHolder(View itemView) : base(itemView)
        {
        }
    }
}
