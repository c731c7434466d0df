/*
 * Shows one tab per room in a shared Rooms collection, opens on the room whose id came in
 * NavParams, and lets the user rename the selected room. OnAppearing sets Rooms and Tabs from
 * NavParams, or otherwise keeps the selection valid. GetTabViewModel gives each tab a
 * RoomDetailsTabViewModel that holds this same Rooms collection, so a tab's copy-to-all updates
 * what this view model renames and shows.
 */
using FluentResults;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.AppCenter.Crashes;
using LormeBex.Core.IOC;
using LormeBex.Core.Localization;
using LormeBex.Core.Model;
using LormeBex.Core.Repository;
using LormeBex.Core.Service;
using LormeBex.Core.ViewModel.Rooms;
using Refit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using LormeBex.Core.Common;

namespace LormeBex.Core.ViewModel.Landing.Rooms
{
    public class RoomDetailsViewModel : BaseTabBarViewModel
    {
        private readonly ICacheProvider _cacheProvider;
        private readonly IBuildingRepository _buildingRepository;

        public ICommand RenameRoomCommand { get; }

        public RoomDetailsViewModel(IMTNavigationService navigationService, 
                                    IHudService hudService, 
                                    IBuildingRepository buildingRepository,
                                    ICacheProvider cacheProvider) 
            : base(navigationService, hudService)
        {
            _cacheProvider = cacheProvider;
            _buildingRepository = buildingRepository;

            RenameRoomCommand = new RelayCommand(OnRenameRoomCommand);
        }

        private async void OnRenameRoomCommand()
        {
            // The prompt is prefilled with the selected tab's name. Cancelling leaves the room and
            // the cache unchanged.
            var promptResult = await Hud.PromptAsync(string.Empty, Strings.RenameBuilding, Strings.Rename, Strings.Cancel, SelectedTab.Name);
            if(!promptResult.Ok) return; // return if user has cancelled renaming

            try
            {
                var room = Rooms[SelectedTabIndex];
                Hud.ShowLoading(Strings.Loading);
                var friendlyName = promptResult.Text;

                Logger.Debug("Renaming to {FriendlyName}", friendlyName);

                var result = await _buildingRepository.RenameBuildingAsync(room.RoomId, friendlyName);

                if (result.IsSuccess)
                {
                    // The room in Rooms is renamed, as copy-to-all may have replaced the room
                    // objects that the tabs were built from.
                    room.Name = friendlyName;
                    // Tabs is rebuilt from Rooms so the tab list holds the renamed object.
                    // SelectedTabIndex is then set to its own value to reapply the selection to
                    // the new list.
                    Tabs = new List<ITabItem>(Rooms);
                    SelectedTabIndex = SelectedTabIndex;
                    _cacheProvider.SetRoom(room);
                }
                else
                {

                    // Only ApiException errors wrapped in ExceptionalError reach the message, each
                    // shown as its content if present or else its reason phrase, joined by dashed
                    // lines. Errors of any other kind add nothing, so the message can be empty.
                    var apiExceptions = result.Errors
                        .OfType<ExceptionalError>()
                        .Select(a => a.Exception).OfType<ApiException>();

                    var errorMessage = string.Join($"\n----------------\n", apiExceptions.Select(a => a.HasContent ? a.Content : a.ReasonPhrase));

                    await Hud.ShowError(errorMessage, Strings.Error, Strings.Ok);
                }
            }
            catch (Exception ex)
            {
                // Unexpected exceptions, including an out-of-range SelectedTabIndex at the Rooms
                // lookup, are only tracked; no dialog is shown.
                Crashes.TrackError(ex);
                Hud.HideLoading();
            }
            finally
            {
                Hud.HideLoading();
            }

        }

        #region Public Properties

        public ObservableRangeCollection<Room> Rooms { get; private set; }

        #endregion

        #region Override

        public class NavParams
        {
            public ObservableRangeCollection<Room> Rooms { get; set; }

            public long RoomId { get; set; }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // This runs on every appearance. When NavParams is present, the tabs are rebuilt and
            // the room with RoomId is selected. If that id is missing, IndexOf(null) yields -1.
            if (NavigationParam is NavParams model)
            {
                Rooms = model.Rooms;
                Tabs = new List<ITabItem>(Rooms);
                var room = Rooms.SingleOrDefault(a => a.RoomId == model.RoomId);
                SelectedTabIndex = Rooms.IndexOf(room);
            }
            else
            {
                // Without NavParams, an unset selection (-1) becomes the first tab; otherwise the
                // current index is re-raised so the view applies it again.
                if (SelectedTabIndex == -1)
                {
                    SelectedTabIndex = 0;
                }
                else
                {
                    RaisePropertyChanged(nameof(SelectedTabIndex));
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// position must be a valid index into Rooms. The returned view model gets this Rooms
        /// instance and the room at that index, which it reads in all of its commands.
        /// </summary>
        public RoomDetailsTabViewModel GetTabViewModel(int position)
        {
            var room = Rooms[position];
            var vm = Resolver.Resolve<RoomDetailsTabViewModel>();
            vm.Rooms = Rooms;
            vm.Room = room;

            return vm;
        }

        #endregion
    }
}
