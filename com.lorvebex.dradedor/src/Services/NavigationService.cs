/*
 * Navigates between app screens by page key: a key maps either to an activity type, which is
 * started with an Intent, or to an integer destination id, which is passed to the current
 * NavController. Parameters are not put in the bundle itself; NavigateTo stores the object in an
 * in-memory dictionary under a fresh GUID and puts only that GUID in the bundle. The static
 * Navigation class resolves the NavigationService from the IOC container, receives the
 * NavController from the hosting screen, and offers Fragment and activity extensions that read the
 * GUID back and fetch the stored object. When a screen was opened from a deep link, those
 * extensions return the link's data string instead. SetNavController must be called before any
 * fragment navigation, or that navigation is logged and skipped.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using AndroidX.Navigation;
using com.lorvebex.dradedor.Common;
using LormeBex.Core.Logging;
using LormeBex.Core.Service;
using Serilog;
using Xamarin.Essentials;
using Fragment = AndroidX.Fragment.App.Fragment;
using Uri = Android.Net.Uri;

namespace com.lorvebex.dradedor.Services
{
    public class NavigationService : IMTNavigationService
    {
        /// <summary>
        /// The constant's value is its own name; it is the bundle key under which the parameter
        /// GUID travels.
        /// </summary>
        private const string ParameterKeyName = nameof(ParameterKeyName);
        
        private readonly ILogger Logger = Log.Logger.ForSource<NavigationService>();
        
        /// <summary>
        /// Set through Navigation.SetNavController; fragment navigation and SetRootNavigation log
        /// and return while it is null, and GoBack requires it to be set.
        /// </summary>
        public NavController NavController { get; internal set; }
        
        /// <summary>
        /// Entries stay here until they are read with remove set to true; reads without remove
        /// leave the entry in place for the life of the service.
        /// </summary>
        private readonly Dictionary<string, object> _parametersByKey = new Dictionary<string, object>();

         /// <summary>
         /// Values are either an activity Type or an int destination id; NavigateTo branches on
         /// which one it finds, while SetRootNavigation accepts only int entries and its cast
         /// throws for an activity key.
         /// </summary>
         private readonly Dictionary<string, object> _pageMap = new Dictionary<string, object>
        {
            {"LandingPageKey", typeof(LandingActivity)},
            {"OnboardingPageKey", typeof(OnboardingActivity)},
            {"RoomsPageKey", 2131296747},
            {"MessagesPageKey", 2131296741},
            {"EnergyPageKey", 2131296732},
            {"ContactPageKey", 2131296726},
            {"ImpressumPageKey", 2131296737},
            {"InviteUsersPageKey", 2131296739},
            {"InviteUsersModalPageKey", 2131296740},
            {"UpgradeModalPageKey", 2131296750},
            {"EnergyInfoModalPageKey", 2131296733},
            {"LanguageSettingsPageKey", 2131296738},
            
            {"CalendarOperatingModeModalPageKey", 2131296721},
            {"NoCalendarOperatingModeModalPageKey", 2131296744},
            {"MultiHeatingLoopsModeModalPageKey", 2131296742},
            {"ChangeRoomTemperatureModalPageKey", 2131296723},
            {"ScanQrCode", 2131296748},
            {"RoomDetailsPageKey", 2131296745},
            {"NetworkConfigurationModalPageKey", 2131296743},
            {"HolidayPlanningBuildingSelector", 2131296725},
            {"EditHolidayPlan", 2131296728},
            {"TimeProgramPageKey", 2131296749},
            {"EditTimeProgramPageKey", 2131296729},
            {"EditTimeProgramDayChooserPageKey", 2131296730},
            {"TimeProgramLoopChooserModalPageKey", 2131296731},
            {"HeatingLoopTemperatureChangePageKey", 2131296722},
            {"SmartComfortTemperatureChangePageKey", 2131296724},
            {"RoomTimeProgramPageKey", 2131296746}
        };

        public void NavigateTo(string pageKey)
        {
            NavigateTo(pageKey, null);
        }

        public void NavigateTo(string pageKey, object parameter)
        {
            Logger.Verbose("NavigateTo {Page}", pageKey);
            
            // The lock covers the lookup and the whole navigation; the parameter dictionary is
            // locked separately inside it.
            lock (_pageMap)
            {
                // An unknown key throws ArgumentException before any parameter is stored.
                if (!_pageMap.ContainsKey(pageKey))
                    throw new ArgumentException($"No such page: {pageKey}. Did you forget to call NavigationService.Configure?", nameof(pageKey));

                var bundle = new Bundle();

                if (parameter != null)
                {
                    lock (_parametersByKey)
                    {
                        // A new GUID per call means passing the same object twice stores two
                        // entries, each readable by its own destination.
                        var parameterKey = Guid.NewGuid().ToString();
                        _parametersByKey.Add(parameterKey, parameter);
                        bundle.PutString(ParameterKeyName, parameterKey);
                    }
                }

                var target = _pageMap[pageKey];
                
                // Activity targets must derive from BaseActivity; any other Type is not an int
                // either, so it ends in the error log.
                if (target is Type activityType && activityType.IsSubclassOf(typeof(BaseActivity)))
                {
                    // If the current activity is not a BaseActivity nothing is started, and the
                    // stored parameter stays in the dictionary.
                    if (Platform.CurrentActivity is BaseActivity currentActivity)
                    {
                        var intent = new Android.Content.Intent(currentActivity, activityType);
                        // ClearTop with SingleTop reuses an existing instance of the target in the
                        // task and removes the activities above it instead of stacking a new copy;
                        // the current activity then finishes after its transition.
                        intent.SetFlags(Android.Content.ActivityFlags.ClearTop | Android.Content.ActivityFlags.SingleTop);
                        // The bundle goes in as extras, where GetActivityParameter reads the key.
                        intent.PutExtras(bundle);
                        currentActivity.StartActivity(intent);
                        currentActivity.SupportFinishAfterTransition();
                    }
                }
                else  if (target is int fragmentResourceId)
                {
                    if (NavController == null)
                    {
                        Logger.Error("No active NavigationController");
                        return;
                    }

                    // The bundle becomes the destination's arguments, where Fragment.GetParameter
                    // reads the GUID; it is empty when no parameter was given.
                    NavController.Navigate(fragmentResourceId, bundle);
                }
                else
                {
                    Logger.Error("Unsupported page type: {Page}", target);
                }
            }
        }

        /// <summary>
        /// Returns null for a missing bundle, a missing key, or a GUID no longer stored, for
        /// example after an earlier read with remove true; otherwise returns the object and removes
        /// it only when asked.
        /// </summary>
        internal object GetAndRemoveParameter(Bundle arguments, bool remove)
        {
            if (arguments == null)
                return null;

            var parameterKey = arguments.GetString(ParameterKeyName);

            if (string.IsNullOrEmpty(parameterKey))
                return null;

            lock (_parametersByKey)
            {
                if (_parametersByKey.ContainsKey(parameterKey))
                {
                    var parameter = _parametersByKey[parameterKey];
                    if (remove)
                        _parametersByKey.Remove(parameterKey);
                    return parameter;
                }
                
                return null;
            }
        }

        public System.Threading.Tasks.Task CloseSideMenuAsync()
        {
            // Only the landing activity has a drawer to close; on other screens this does nothing,
            // and the returned task is already complete.
            if (Platform.CurrentActivity is LandingActivity activity)
            {
                activity.CloseDrawer();
            }
            return System.Threading.Tasks.Task.CompletedTask;
        }

        /// <summary>
        /// Resets the stack to the given destination: pops back to a fixed destination id while
        /// keeping that destination, then navigates single-top with the same animations for push
        /// and pop.
        /// </summary>
        private void SetRootNavigation(string pageKey)
        {
            if (NavController == null)
            {
                Logger.Error("No active NavigationController");
                return;
            }
            
            lock (_pageMap)
            {
                if (!_pageMap.ContainsKey(pageKey))
                    throw new ArgumentException($"No such page: {pageKey}. Did you forget to call NavigationService.Configure?", nameof(pageKey));

                var fragmentResourceId = (int)_pageMap[pageKey];

                var options = new NavOptions.Builder()
                    .SetLaunchSingleTop(true)
                    .SetPopUpTo(2131296655, false)
                    .SetEnterAnim(2130772001)
                    .SetExitAnim(2130772002)
                    .SetPopEnterAnim(2130772001)
                    .SetPopExitAnim(2130772002)
                    .Build();

                NavController.Navigate(fragmentResourceId, null, options);
            }
        }

        public void GoBack()
        {
            // Pops the top fragment destination from the NavController's back stack.
            NavController.PopBackStack();
        }
    }

    public static class Navigation
    {
        /// <summary>
        /// Resolved once in the static initializer; the as-cast gives null if the container returns
        /// a different implementation.
        /// </summary>
        static readonly NavigationService Instance = LormeBex.Core.IOC.Resolver.Resolve<IMTNavigationService>() as NavigationService;

        public static void SetNavController(NavController navController)
        {
            Instance.NavController = navController;
        }

        /// <summary>
        /// Returns default for TParam when the stored value is missing or of another type, for
        /// example 0 for int, so a missing value and a zero look alike.
        /// </summary>
        public static TParam GetParameter<TParam>(this Fragment self, bool remove = false)
        {
            var parameter = self.GetParameter(remove);
            if (parameter is TParam typedParameter)
                return typedParameter;

            return default;
        }

        public static object GetParameter(this Fragment self, bool remove = false)
        {
            // intercept parameter from URI
            var intentObject = self.Arguments?.Get(@"android-support-nav:controller:deepLinkIntent");
            // A deep-link launch stores the launching Intent in the arguments under that key; its
            // data string, the full URI, is returned instead of a stored object.
            if (intentObject is Android.Content.Intent androidIntent)
                return androidIntent.DataString;

            // fetch navigation service parameter
            return Instance.GetAndRemoveParameter(self.Arguments, remove);
        }
        
        /// <summary>
        /// Same lookup on the activity's launch Intent extras, which hold the bundle NavigateTo
        /// attaches when it starts an activity.
        /// </summary>
        public static object GetActivityParameter(this AndroidX.Fragment.App.FragmentActivity self, bool remove = false)
        {
            // intercept parameter from URI
            var intentObject = self.Intent.Extras?.Get(@"android-support-nav:controller:deepLinkIntent");
            if (intentObject is Android.Content.Intent androidIntent)
                return androidIntent.DataString;
        
            // fetch navigation service parameter
            return Instance.GetAndRemoveParameter(self.Intent.Extras, remove);
        }
    }
}
