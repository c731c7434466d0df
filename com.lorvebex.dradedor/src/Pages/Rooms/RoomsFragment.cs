/*
 * Hosts the rooms tabs. For each pager position it asks RoomsViewModel for that tab's view model
 * and builds the matching fragment. Localize passes a language change on to the tab fragments that
 * the pager adapter holds.
 */
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Webkit;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Helpers;
using Google.Android.Material.AppBar;
using Google.Android.Material.ProgressIndicator;
using Google.Android.Material.Tabs;
using com.lorvebex.dradedor.Pages.Landing;
using com.lorvebex.dradedor.Utils;
using LormeBex.Core.Common;
using LormeBex.Core.Common.Extensions;
using LormeBex.Core.Localization;
using LormeBex.Core.Model;
using LormeBex.Core.ViewModel.Landing.Rooms;
using LormeBex.Core.ViewModel.Rooms;
using Color = System.Drawing.Color;

namespace com.lorvebex.dradedor.Pages.Rooms
{
    internal class RoomsFragment : BaseTabFragment<RoomsViewModel>, ILocalizable
    {
        public RoomsFragment() : base(Resource.Layout.fragment_rooms)
        {
        }
        
        /// <summary>
        /// Passes localization down to each tab page that supports it.
        /// </summary>
        public void Localize()
        {
            var adapter = (viewPager2.Adapter as TabPagerAdapter);

            // Only fragments that are both BaseFragment and ILocalizable are told to localize; any
            // others in the adapter's collection are skipped.
            foreach (var fragment in adapter.Fragments)
            {
                if (fragment.Value is BaseFragment baseFragment && baseFragment is ILocalizable localizable)
                {
                    localizable.Localize();
                }
            }
            
            // localize for each pager fragment
        }

        protected override Fragment CreateFragment(int position)
        {
            // The fragment type follows the view model type: RoomTabViewModel gives
            // RoomsTabFragment, SmartCareRoomTabViewModel gives SmartComfortRoomsTabFragment, and
            // any other type gives null.
            var tabViewModel = ViewModel.GetTabViewModel(position);
            if (tabViewModel is RoomTabViewModel)
            {
                return new RoomsTabFragment((RoomTabViewModel)tabViewModel);
            }
            
            if (tabViewModel is SmartCareRoomTabViewModel)
            {
                return new SmartComfortRoomsTabFragment((SmartCareRoomTabViewModel)tabViewModel);
            }
            
            return null;
        }
    }
}
