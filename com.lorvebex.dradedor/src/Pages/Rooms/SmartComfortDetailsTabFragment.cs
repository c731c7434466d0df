/*
 * Shows the smart comfort details of one room from a RoomDetailsTabViewModel passed in at
 * construction. OnViewCreated sets the fixed labels from Strings, binds room properties (floor,
 * icon, temperatures, status icon, cooling visibility and cooling state) to the views, and wires
 * the buttons to the view model's commands. Tapping the room icon opens a dialog of picker images,
 * preselects the one for the current room type and sends the chosen type to SetRoomType.
 * GetPickerImageId and GetRoomType convert between room types and picker image ids in opposite
 * directions.
 */
using System;
using Acr.UserDialogs;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using GalaSoft.MvvmLight.Helpers;
using Google.Android.Material.Button;
using LormeBex.Core.Localization;
using LormeBex.Core.ViewModel.Landing.Rooms;
using LormeBex.Core.ViewModel.Rooms;
using Xamarin.Essentials;
using static LormeBex.Core.ViewModel.Rooms.RoomsViewModel;
using Color = Android.Graphics.Color;
using Extensions = com.lorvebex.dradedor.Utils.Extensions;
using com.lorvebex.dradedor.Utils;

namespace com.lorvebex.dradedor.Pages.Rooms
{
    internal class SmartComfortDetailsTabFragment : BaseFragment
    {
        [InjectView(Resource.Id.image_icon)]
        private ImageView imageIcon;

        [InjectView(Resource.Id.image_status)]
        private ImageView imageStatus;

        [InjectView(Resource.Id.text_normal_temp)]
        private TextView normalTemp;

        [InjectView(Resource.Id.text_normal_subtitle)]
        private TextView normalTempSubtitle;

        [InjectView(Resource.Id.text_target_temp_subtitle)]
        private TextView targetTempSubtitle;

        [InjectView(Resource.Id.text_target_temp)]
        private TextView targetTemp;

        [InjectView(Resource.Id.text_cooling_subtitle)]
        private TextView coolingSubtitle;

        [InjectView(Resource.Id.button_minus)]
        private Button buttonMinus;

        [InjectView(Resource.Id.button_plus)]
        private Button buttonPlus;

        [InjectView(Resource.Id.button_aus)]
        private Button buttonAus;

        [InjectView(Resource.Id.button_auto)]
        private Button buttonAuto;

        [InjectView(Resource.Id.group_cooling)]
        private Group coolingGroup;

        [InjectView(Resource.Id.toggle_cooling)]
        private MaterialButtonToggleGroup coolingToggleGroup;

        [InjectView(Resource.Id.change_temp_btn)]
        private Button changeTemperatureBtn;

        [InjectView(Resource.Id.text_floor_name)]
        private TextView floorNameText;

        /// <summary>
        /// Read by every binding, command and the room type picker; it must be set before
        /// OnViewCreated runs.
        /// </summary>
        private RoomDetailsTabViewModel tabViewModel;

        public SmartComfortDetailsTabFragment(RoomDetailsTabViewModel tabViewModel) :
            base(Resource.Layout.smart_comfort_details_tab_layout)
        {
            this.tabViewModel = tabViewModel;
        }

        public override void OnViewCreated(View view, Android.OS.Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // These labels are set once when the view is created, not bound, so they keep the text
            // they had at that time.
            changeTemperatureBtn.TextFormatted = Strings.HolidayAndReducedTemperature.Underline();
            buttonAus.Text = Strings.Off;
            buttonAuto.Text = Strings.Auto;
            normalTempSubtitle.Text = Strings.NormalOperation;
            targetTempSubtitle.Text = Strings.TargetTemperatureInNormalOperation;
            targetTempSubtitle.TextAlignment = TextAlignment.Center;
            coolingSubtitle.Text = Strings.SmartComfortCooling;

            // One-way binding: changes to the room's FloorName are copied into floorNameText.
            SaveBinding(this.SetBinding(() => tabViewModel.Room.FloorName, () => floorNameText.Text));
            // The icon is looked up again from the room each time RoomType changes, including
            // after a choice in the picker.
            SaveBinding(this.SetBinding(() => tabViewModel.Room.RoomType).WhenSourceChanges(() => imageIcon.SetImageResource(tabViewModel.Room.GetRoomIcon())));
            SaveBinding(this.SetBinding(() => tabViewModel.Room.ActualTemperatureText).WhenSourceChanges(() => normalTemp.Text = tabViewModel.Room.ActualTemperatureText));
            SaveBinding(this.SetBinding(() => tabViewModel.Room.TargetTemperatureText).WhenSourceChanges(() => targetTemp.Text = tabViewModel.Room.TargetTemperatureText));
            SaveBinding(this.SetBinding(() => tabViewModel.Room.Status).WhenSourceChanges(() =>
            {
                // An id of 0 means the status has no icon, so the image view is hidden instead of
                // showing an empty image.
                var imageId = tabViewModel.Room.GetRoomIconForStatus();
                imageStatus.SetImageResource(imageId);
                imageStatus.SetIsVisible(imageId != 0);
            }));
            // Shows the cooling controls only while the room reports ShowCoolingMode.
            SaveBinding(this.SetBinding(() => tabViewModel.Room.ShowCoolingMode).WhenSourceChanges(() => coolingGroup.SetIsVisible(tabViewModel.Room.ShowCoolingMode)));

            SaveBinding(this.SetBinding(() => tabViewModel.Room.CoolingState).WhenSourceChanges(() =>
            {
                // Off checks the "Aus" button and any other state checks the "Auto" button.
                if (tabViewModel.Room.CoolingState == Room.CoolingStates.Off)
                {
                    coolingToggleGroup?.Check(Resource.Id.button_aus);
                }
                else
                {
                    coolingToggleGroup?.Check(Resource.Id.button_auto);
                }
            }));

            // Each button forwards its click to the matching view model command; the fragment
            // changes no state itself.
            buttonPlus.SetCommand(tabViewModel.IncreaseTemperatureCommand);
            buttonMinus.SetCommand(tabViewModel.DecreaseTemperatureCommand);
            buttonAus.SetCommand(tabViewModel.TurnOffCoolingCommand);
            buttonAuto.SetCommand(tabViewModel.AutoCoolingCommand);
            changeTemperatureBtn.SetCommand(tabViewModel.ChangeSmartComfortTemperatureCommand);

            // The icon is made clickable so that a tap opens the room type picker.
            imageIcon.Clickable = true;
            imageIcon.Click += ImageIcon_Click;
        }

        private void ImageIcon_Click(object sender, EventArgs e)
        {
            // inflates the custom layout
            View dialogView = Platform.CurrentActivity.LayoutInflater.Inflate(Resource.Layout.room_type_picker_layout, null);

            // Each child of this grid is cast to ImageView, and its id is compared with the picker
            // ids from GetPickerImageId.
            var container = dialogView.FindViewById<GridLayout>(Resource.Id.container);

            var dialog = new AndroidX.AppCompat.App.AlertDialog.Builder(Platform.CurrentActivity).Create();
            dialog.SetView(dialogView);
            // The transparent window background leaves only the inflated layout's own background
            // visible.
            dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));

            // For a type outside the nine mapped ones, iconId is 0, which no generated resource id
            // equals, so nothing is preselected.
            var iconId = GetPickerImageId(tabViewModel.Room.RoomType);
            for (int i = 0; i < container.ChildCount; i++)
            {
                var child = container.GetChildAt(i) as ImageView;
                if (child.Id == iconId)
                {
                    child.Selected = true;
                }
                child.Clickable = true;
                // Every child gets the same local handler, which captures this dialog instance.
                child.Click += OnTypeClicked;
            }

            dialog.Show();

            // Example: tapping the image with id type3 hides the dialog and passes WashRoom to
            // SetRoomType, and the RoomType binding then updates the icon.
            void OnTypeClicked(object obj, EventArgs ee)
            {
                if (obj is ImageView image)
                {
                    dialog.Hide();
                    tabViewModel.SetRoomType(GetRoomType(image.Id));
                    // Only the tapped image is unsubscribed here; the other children keep their
                    // handler.
                    image.Click -= OnTypeClicked;
                    // Forces a full collection, waits for pending finalizers, then collects again
                    // so that objects released by those finalizers are also reclaimed.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    GC.Collect();
                }
            }
        }

        /// <summary>
        /// Maps a room type to its picker image id and returns 0 for any other type; it must stay
        /// the inverse of GetRoomType.
        /// </summary>
        private int GetPickerImageId(Room.RoomTypes roomType) => roomType switch
        {
            Room.RoomTypes.LivingRoom => Resource.Id.type1,
            Room.RoomTypes.WineCellar => Resource.Id.type2,
            Room.RoomTypes.WashRoom => Resource.Id.type3,
            Room.RoomTypes.Work => Resource.Id.type4,
            Room.RoomTypes.Library => Resource.Id.type5,
            Room.RoomTypes.Bathroom => Resource.Id.type6,
            Room.RoomTypes.Bedroom => Resource.Id.type7,
            Room.RoomTypes.Garage => Resource.Id.type8,
            Room.RoomTypes.HobbyRoom => Resource.Id.type9,
            _ => 0
        };

        /// <summary>
        /// Maps a picker image id back to a room type; any id outside type1 to type9 gives Unknown.
        /// </summary>
        private Room.RoomTypes GetRoomType(int id)
        {
            // The ids are checked in order and the first match returns; for example, Garage goes
            // to type8 in GetPickerImageId and type8 comes back here as Garage.
            if (id == Resource.Id.type1)
            {
                return Room.RoomTypes.LivingRoom;
            }
            if (id == Resource.Id.type2)
            {
                return Room.RoomTypes.WineCellar;
            }
            if (id == Resource.Id.type3)
            {
                return Room.RoomTypes.WashRoom;
            }
            if (id == Resource.Id.type4)
            {
                return Room.RoomTypes.Work;
            }
            if (id == Resource.Id.type5)
            {
                return Room.RoomTypes.Library;
            }
            if (id == Resource.Id.type6)
            {
                return Room.RoomTypes.Bathroom;
            }
            if (id == Resource.Id.type7)
            {
                return Room.RoomTypes.Bedroom;
            }
            if (id == Resource.Id.type8)
            {
                return Room.RoomTypes.Garage;
            }
            if (id == Resource.Id.type9)
            {
                return Room.RoomTypes.HobbyRoom;
            }

            return Room.RoomTypes.Unknown;
        }
    }
}
