/*
 * Hosts the invite-users screen as a building bar with one InviteUsersTabViewModel per building,
 * and handles actions on the selected building. Renaming prompts for a name and calls the
 * repository. On success it clears the cached buildings, reloads home and messages, and refetches
 * Buildings so the tabs are rebuilt. Scanning a building QR code is handed to HomeViewModel, after
 * which the first tab is selected.
 */
using FluentResults;
using GalaSoft.MvvmLight.Command;
using LormeBex.Core.Localization;
using LormeBex.Core.Repository;
using LormeBex.Core.Service;
using LormeBex.Core.Service.Api.Response;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using LormeBex.Core.IOC;
using LormeBex.Core.ViewModel.Messages;
using System.Windows.Input;
using System.Linq;

namespace LormeBex.Core.ViewModel.Landing.InviteUsers
{
    public class InviteUsersViewModel : BaseBuildingBarViewModel<InviteUsersTabViewModel>
    {
        private readonly IBuildingRepository _buildingRepository;
        private readonly ICacheProvider _cacheProvider;

        #region Commands
        public ICommand RenameBuildingCommand { get; }
        #endregion

        public InviteUsersViewModel(IMTNavigationService navService,
            IHudService hudService,
            BaseBuildingBarFacade buildingBarFacade,
            ICacheProvider cacheProvider,
            IBuildingRepository buildingRepository) : base(navService, hudService, buildingBarFacade)
        {
            RenameBuildingCommand = new RelayCommand(OnRenameBuildingCommand);
            _buildingRepository = buildingRepository;
            _cacheProvider = cacheProvider;
        }

        /// <summary>
        /// Renaming is offered only for buildings the user owns; an index outside Buildings gives
        /// false.
        /// </summary>
        public bool CanRename(int index) => Buildings.ElementAtOrDefault(index)?.IsOwner ?? false;

        private async void OnRenameBuildingCommand()
        {
            // The prompt is prefilled with the current name; dismissing it leaves everything
            // unchanged.
            var result = await Hud.PromptAsync(string.Empty, Strings.RenameBuilding, Strings.Rename, Strings.Cancel, SelectedBuilding.Name);
            if (!result.Ok)
            {
                return;
            }

            try
            {
                Hud.ShowLoading(Strings.Loading);
                var newName = result.Text;
                Logger.Debug("Renaming to {FriendlyName}", newName);
                var apiResult = await _buildingRepository.RenameBuildingAsync(SelectedBuilding.Id, newName);

                if (apiResult.IsSuccess == true)
                {
                    // The cached sites and buildings are cleared before the reloads below.
                    _cacheProvider.ClearSitesAndBuildings();
                    var homeVm = Resolver.Resolve<HomeViewModel>();
                    Resolver.Resolve<MessagesViewModel>().SetShouldReload();
                    await homeVm.LoadData(showLoading: false);
                    // The reloaded buildings come with new tab view models; selecting the tab again
                    // makes the shown one load, which also replaces the loader.
                    Buildings = new List<SitesAndBuildings>(await _buildingBarFacade.GetUserBuildingsAsync());
                    SelectedTabIndex = SelectedTabIndex;
                }
                else
                {
                    //switch to see if retrieved error information is available and display it
                    var apiExceptions = apiResult.Errors.OfType<ExceptionalError>().Select(a => a.Exception).OfType<Refit.ApiException>();
                    // As in the tab's delete flow, only ApiException errors contribute text: the
                    // body when present, otherwise the reason phrase, joined with a dashed
                    // separator.
                    var message = string.Join("\n----------------\n", apiExceptions.Select(a => a.HasContent ? a.Content : a.ReasonPhrase));

                    Hud.HideLoading();
                    await Hud.ShowError(message, Strings.Error, Strings.Ok);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                Hud.HideLoading();
            }
        }

        public void NavigateToScanQrCodePage()
        {
            // IsWiFiConnectionCode is false here, so the scan is handled as a building code rather
            // than as device WiFi details.
            Nav.NavigateTo("ScanQrCode", new ScanQrCodeViewModel.NavParams { OnScanResult = OnScanResult, IsWiFiConnectionCode = false, HeaderText = Strings.ScanQrCodeHeaderText });
        }

        private async Task OnScanResult(Dictionary<string, string> dict)
        {
            try
            {
                var assignedVm = Resolver.Resolve<HomeViewModel>();
                // HomeViewModel processes the scanned code, then the bar jumps to the first tab;
                // any exception goes to App Center Crashes with no message shown.
                await assignedVm.OnQrCodeScanResult(dict);
                SetSelectedTabIndex(0);
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        /// <summary>
        /// Used to suppress mvvm binding funcitn when on tab screen.
        /// </summary>
        internal class NavParams : BuildingNavParams { }
    }
}
