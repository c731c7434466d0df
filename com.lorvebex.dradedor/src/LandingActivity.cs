/*
 * Hosts the app's main screen: a toolbar, a side-menu drawer and a bottom navigation bar, all
 * bound to one NavController taken from the nav host fragment. OnCreate wires the bar and toolbar
 * to that controller, then picks the first screen from the launching intent: the notification
 * dashboard for a tapped notification or the startup action, otherwise a top-level destination
 * named by an extra. currentNavId tracks the shown destination; OnDestinationChanged keeps it up
 * to date and NavigateTo uses it to skip navigating to the screen already shown. Language-change
 * messages re-title the bar and the current page, and OnResume tells the visible page's view model
 * that the app is in the foreground again.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.Core.Content;
using AndroidX.DrawerLayout.Widget;
using AndroidX.Navigation;
using AndroidX.Navigation.UI;
using AndroidX.RecyclerView.Widget;
using com.lorvebex.dradedor.Common;
using com.lorvebex.dradedor.Pages;
using com.lorvebex.dradedor.Pages.Energy;
using com.lorvebex.dradedor.Pages.Home;
using com.lorvebex.dradedor.Pages.Messages;
using com.lorvebex.dradedor.Pages.Rooms;
using GalaSoft.MvvmLight.Messaging;
using Google.Android.Material.AppBar;
using Google.Android.Material.BottomNavigation;
using Microsoft.Identity.Client;
using LormeBex.Core.Localization;
using LormeBex.Core.Logging;
using LormeBex.Core.ViewModel;
using Serilog;

// ReSharper disable InconsistentNaming

namespace com.lorvebex.dradedor
{
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait, Exported = true)]
    [IntentFilter(new[] {STARTUP_ACTION}, Categories = new[] {"android.intent.category.DEFAULT"})]
    public class LandingActivity : BaseActivity<LandingViewModel>, NavController.IOnDestinationChangedListener,
        Google.Android.Material.Navigation.NavigationBarView.IOnItemReselectedListener,
        DrawerLayout.IDrawerListener, AndroidX.Activity.Result.IActivityResultCallback
    {
        // Matched by the intent filter on this class; an intent with this action opens the
        // notification dashboard in OnCreate.
        private const string STARTUP_ACTION = "com.lorvebex.dradedor.STARTUP_ACTIVITY";
        // Value of currentNavId while no destination is known, so the first NavigateTo call is
        // never skipped.
        private const int NAV_ID_NONE = -1;
        private const string EXTRA_NAVIGATION_ID = "extra.NAVIGATION_ID";

        private readonly Serilog.ILogger Logger = LoggingExtensions.ForSource<LandingActivity>(Serilog.Log.Logger);

        // The bottom-bar roots. They are used three ways: AppBarConfiguration treats them as top
        // level, OnCreate accepts only these from the navigation extra, and OnDestinationChanged
        // gives them the drawer icon.
        private readonly int[] TopLevelDestinations = new[] { Resource.Id.nav_home, Resource.Id.nav_energy, Resource.Id.nav_rooms, Resource.Id.notificationDashboard };

        private AppBarConfiguration appBarConfiguration;
        private NavController navController;
        // Written by OnDestinationChanged and OnRestoreInstanceState and compared in NavigateTo;
        // OnDestinationChanged also reads it as the previous destination before overwriting it.
        private int currentNavId = NAV_ID_NONE;
        

        [InjectView(Resource.Id.toolbar)] private AndroidX.AppCompat.Widget.Toolbar toolbar;
        [InjectView(Resource.Id.drawer_layout)]private DrawerLayout drawerLayout;
        [InjectView(Resource.Id.app_bar)] private AppBarLayout appBar;
        [InjectView(Resource.Id.nav_view)] private BottomNavigationView bottomNavView;


        public LandingActivity() :
            base(Resource.Layout.landing_activity, false)
        {
            // Runs when the activity object is constructed, before OnCreate.
            LormeBex.Core.App.Instance.RegisterLandingViewModels();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetSupportActionBar(toolbar);

            // The controller is needed by the NavigationUI calls below, which bind the bottom bar
            // and toolbar to it.
            navController = FindNavController();

            drawerLayout.SetStatusBarBackground(Resource.Color.white_20);
            drawerLayout.AddDrawerListener(this);
            Localize();
            bottomNavView.SetOnItemReselectedListener(this);

            // With the drawer as openable layout, Up on a top-level destination opens the drawer
            // instead of popping the back stack.
            appBarConfiguration = new AppBarConfiguration.Builder(TopLevelDestinations).SetOpenableLayout(drawerLayout)
                .Build();

            NavigationUI.SetupWithNavController(bottomNavView, navController);
            NavigationUI.SetupActionBarWithNavController(this, navController, appBarConfiguration);

            // Removing before adding keeps this activity registered only once with the controller.
            navController.RemoveOnDestinationChangedListener(this);
            navController.AddOnDestinationChangedListener(this);

            // Set by MTFirebaseMessagingService on the intent behind a tapped notification.
            var notification = Intent.GetBooleanExtra("notification", false);

            // This branch does not check savedInstanceState, so a recreated activity whose intent
            // still carries the flag or action navigates to the dashboard again. currentNavId is
            // still NAV_ID_NONE here, so NavigateTo does not skip.
            if (notification || Intent?.Action == STARTUP_ACTION)
            {
                NavigateTo(Resource.Id.notificationDashboard);
            }
            else if (savedInstanceState == null)
            {
                // Seeding currentNavId with the start destination makes a missing extra a no-op:
                // GetIntExtra returns the start id, and NavigateTo returns at once because it
                // equals currentNavId.
                currentNavId = navController.Graph.StartDestination;
                var navId = Intent.GetIntExtra(EXTRA_NAVIGATION_ID, currentNavId);
                // The activity is exported, so the extra may come from another app: only a top-level
                // destination is opened from it.
                if (Array.IndexOf(TopLevelDestinations, navId) >= 0)
                    NavigateTo(navId);
            }
            
            // Removed again by Messenger.Default.Unregister in OnDestroy.
            Messenger.Default.Register<LormeBex.Core.App.LanguageChangedMessage>(this, OnLanguageChanged);
            AskForNotificationPermissions();
        }

        // Only Android 13 (API 33) and later need the runtime notification permission; the result
        // arrives in OnActivityResult(Java.Lang.Object), which does nothing with it.
        private void AskForNotificationPermissions()
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu &&
                ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.PostNotifications) !=
                Permission.Granted)
            {
                // Registered from OnCreate, as AndroidX requires result launchers to be registered
                // before the activity is started.
                var requestPermissionLauncher =
                    RegisterForActivityResult(new AndroidX.Activity.Result.Contract.ActivityResultContracts.RequestPermission(), this);
                requestPermissionLauncher.Launch(Android.Manifest.Permission.PostNotifications);
            }
        }

        // Titles are set by menu position, so the bottom menu must list Home, Energy, Rooms and
        // Messages in that order. The side menu's quick-access list is then rebound so its items
        // pick up the current language; if the side menu fragment or the list is not found, that
        // step is skipped.
        private void Localize()
        {
            bottomNavView.Menu.GetItem(0).SetTitle(Strings.Home);
            bottomNavView.Menu.GetItem(1).SetTitle(Strings.Energy);
            bottomNavView.Menu.GetItem(2).SetTitle(Strings.Rooms);
            bottomNavView.Menu.GetItem(3).SetTitle(Strings.Messages);
            if (drawerLayout.FindViewById(Resource.Id.sidemenu_fragment) is AndroidX.Fragment.App.FragmentContainerView fragment)
            {
                if(fragment.FindViewById<RecyclerView>(Resource.Id.list_quickAccess) is {} rec)
                    rec.GetAdapter()?.NotifyDataSetChanged();
            }
        }

        // Besides the activity's own views, only the page currently shown in the nav host is
        // re-localized, and only if it implements ILocalizable.
        private void OnLanguageChanged(LormeBex.Core.App.LanguageChangedMessage obj)
        {
            Localize();
            if (SupportFragmentManager?.PrimaryNavigationFragment?.ChildFragmentManager?.PrimaryNavigationFragment is ILocalizable localizable)
                localizable.Localize();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Drops every Messenger registration of this instance, including the language handler.
            Messenger.Default.Unregister(this);
        }
        
        // Looks the nav host up by id and falls back to its tag. The controller is also handed to
        // Services.Navigation, so navigation started from there acts on this same back stack.
        private NavController FindNavController()
        {
            AndroidX.Fragment.App.Fragment navHostById = SupportFragmentManager.FindFragmentById(Resource.Id.fragment_nav_host);
            AndroidX.Fragment.App.Fragment navHostByTag = SupportFragmentManager.FindFragmentByTag("nav_host_fragment");


            var findNavController =
                AndroidX.Navigation.Fragment.NavHostFragment.FindNavController(navHostById ?? navHostByTag);

            Services.Navigation.SetNavController(findNavController);
            return findNavController;
        }

        // Skipping the current id keeps the controller from pushing a second copy of the screen
        // already shown.
        private void NavigateTo(int navId)
        {
            if (navId == currentNavId)
                return;

            // Logs the destination id before navigating.
            Logger.Information($"NavigateTo: {navId}");

            navController.Navigate(navId);
        }

        protected override void OnRestoreInstanceState(Bundle savedInstanceState)
        {
            base.OnRestoreInstanceState(savedInstanceState);
            // Resyncs the field with the controller's restored destination, or NAV_ID_NONE when it
            // has none.
            currentNavId = navController.CurrentDestination?.Id ?? NAV_ID_NONE;
        }


        public override void SetSupportActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar)
        {
            base.SetSupportActionBar(toolbar);
            // WORKAROUND: hide the title displayed when with the nav icon, because the title is displayed underneath the option items
            SupportActionBar?.SetDisplayShowTitleEnabled(false); // because the title is displayed underneath the option items
        }

        public override bool OnSupportNavigateUp()
        {
            if (navController != null)
            {
                // NavigateUp pops the back stack, or opens the drawer on a top-level destination;
                // the base is asked only when NavigateUp reports it did nothing.
                return NavigationUI.NavigateUp(navController, appBarConfiguration) || base.OnSupportNavigateUp();
            }

            return base.OnSupportNavigateUp();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (navController != null)
            {
                // Menu items whose id matches a destination in the graph navigate to it; other
                // items fall through to the base.
                return NavigationUI.OnNavDestinationSelected(item, navController) || base.OnOptionsItemSelected(item);
            }

            return base.OnOptionsItemSelected(item);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Forwards the result to MSAL so an interactive sign-in started from this activity can
            // finish.
            AuthenticationContinuationHelper.SetAuthenticationContinuationEventArgs(requestCode, resultCode, data);
        }

        public void OnDestinationChanged(NavController p0, NavDestination destination, Bundle p2)
        {
            // currentNavId still holds the previous destination here, so this matches only a
            // return from messages to home. The home view model is then sent Appearing again.
            if (destination.Id == Resource.Id.nav_home &&
                currentNavId == Resource.Id.nav_messages &&
                SupportFragmentManager?.PrimaryNavigationFragment?.ChildFragmentManager
                    ?.PrimaryNavigationFragment is HomeFragment homeFragment)
            {
                homeFragment.ViewModel.SendAppearing(null);
            }

            // Only a top-level destination, or one nested in it, swaps the Up arrow for the drawer icon.
            for (var node = destination; node != null; node = node.Parent)
            {
                // Example: a screen inside a nested graph whose id is nav_rooms gets the drawer
                // icon, because its parent matches.
                if (Array.IndexOf(TopLevelDestinations, node.Id) >= 0)
                {
                    toolbar.SetNavigationIcon(Resource.Drawable.ic_navbar_drawer);
                    break;
                }
            }
            // The logo is set again on every destination change.
            toolbar.SetLogo(Resource.Drawable.logo_nav);

            // Updated last so the home check above can see the destination being left.
            currentNavId = destination.Id;
        }

        // Lets code holding this activity close the side menu.
        public void CloseDrawer()
        {
            drawerLayout.Close();
        }

        public void OnNavigationItemReselected(IMenuItem p0)
        {
        }

        public void OnDrawerClosed(View drawerView)
        {
        }

        // Each time the drawer opens, the side menu is re-localized and its view model is sent
        // Appearing.
        public void OnDrawerOpened(View drawerView)
        {
            var fragment = SupportFragmentManager.FindFragmentByTag("sidemenu_fragment") as SideMenuFragment;
            fragment.Localize();
            fragment.ViewModel.SendAppearing(null);
        }

        public void OnDrawerSlide(View drawerView, float slideOffset)
        {
        }

        public void OnDrawerStateChanged(int newState)
        {
        }

        // Receives the notification permission result, which needs no handling here.
        public void OnActivityResult(Java.Lang.Object p0)
        {
        }

        // Only the page shown in the nav host is notified. For rooms, the selected tab's view
        // model is notified when that tab is a SmartComfortRoomsTabFragment, otherwise the rooms
        // view model is. Pages of other types are not notified.
        protected override void OnResume()
        {
            base.OnResume();
            if (SupportFragmentManager?.PrimaryNavigationFragment?.ChildFragmentManager?.PrimaryNavigationFragment is { } primaryFragment)
            {
                if (primaryFragment is EnergyFragment energy)
                    energy.ViewModel.SendOnForeground();
                else if (primaryFragment is MessagesFragment messages)
                    messages.ViewModel.SendOnForeground();
                else if (primaryFragment is HomeFragment home)
                    home.ViewModel.SendOnForeground();
                else if (primaryFragment is RoomsFragment roomsFragment)
                {
                    if (roomsFragment.CurrentFragment is SmartComfortRoomsTabFragment tabFragment)
                        tabFragment.TabViewModel.SendOnForeground();
                    else
                        roomsFragment.ViewModel.SendOnForeground();
                }
            }
        }
    }

}
