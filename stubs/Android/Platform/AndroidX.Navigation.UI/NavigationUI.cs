// Stands in for androidx.navigation.ui: ties menus and the app bar to a NavController. A menu item
// whose id is a destination navigates there (single top, popping up to the graph's start); on a
// top-level destination Up opens the drawer.
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.CustomView.Widget;
using Google.Android.Material.Navigation;

namespace AndroidX.Navigation.UI
{
    /// <summary>
    /// Links a navigation bar and the action bar to a NavController through destination-changed
    /// listeners, with AppBarConfiguration holding the top-level ids and the drawer that Up opens.
    /// </summary>
    public sealed class AppBarConfiguration : Java.Lang.Object
    {
        AppBarConfiguration(ISet<int> topLevelDestinations, IOpenable openableLayout)
        {
            TopLevelDestinations = topLevelDestinations;
            OpenableLayout = openableLayout;
        }

        public ISet<int> TopLevelDestinations { get; }

        public IOpenable OpenableLayout { get; }

        public sealed class Builder : Java.Lang.Object
        {
            readonly HashSet<int> topLevel;
            IOpenable openable;

            public Builder(params int[] topLevelDestinationIds)
            {
                topLevel = new HashSet<int>(topLevelDestinationIds ?? new int[0]);
            }

            public Builder SetOpenableLayout(IOpenable openableLayout)
            {
                openable = openableLayout;
                return this;
            }

            public AppBarConfiguration Build() => new AppBarConfiguration(topLevel, openable);
        }
    }

    public static class NavigationUI
    {
        /// <summary>Navigates to the destination with the item's id; false when there is none.</summary>
        public static bool OnNavDestinationSelected(IMenuItem item, NavController navController)
        {
            var graph = navController.Graph;
            if (graph.FindNode(item.ItemId) == null)
            {
                return false;
            }

            // Unlike AndroidX, which skips this pop for secondary-category menu items and also
            // sets animations and saves and restores state, every item pops up to the start here.
            var options = new NavOptions.Builder()
                .SetLaunchSingleTop(true)
                .SetPopUpTo(graph.StartDestination, false)
                .Build();
            try
            {
                navController.Navigate(item.ItemId, null, options);
                return true;
            }
            catch (Java.Lang.IllegalArgumentException)
            {
                return false;
            }
        }

        /// <summary>Up: opens the drawer on a top-level destination, else goes up the back stack.</summary>
        public static bool NavigateUp(NavController navController, AppBarConfiguration configuration)
        {
            var current = navController.CurrentDestination;
            if (configuration.OpenableLayout != null && current != null && IsTopLevel(current, configuration))
            {
                configuration.OpenableLayout.Open();
                return true;
            }

            return navController.NavigateUp();
        }

        /// <summary>True when the destination or a graph holding it is top-level.</summary>
        static bool IsTopLevel(NavDestination destination, AppBarConfiguration configuration)
        {
            for (var node = destination; node != null; node = node.Parent)
            {
                if (configuration.TopLevelDestinations.Contains(node.Id))
                {
                    return true;
                }
            }

            return false;
        }

        public static void SetupWithNavController(NavigationBarView navigationBarView, NavController navController)
        {
            navigationBarView.SetOnItemSelectedListener(new ItemSelected(navController));
            navController.AddOnDestinationChangedListener(new CheckMatchingItem(navigationBarView));
        }

        public static void SetupActionBarWithNavController(AppCompatActivity activity, NavController navController, AppBarConfiguration configuration)
        {
            navController.AddOnDestinationChangedListener(new ActionBarUpdater(activity, configuration));
        }

        sealed class ItemSelected : Java.Lang.Object, NavigationBarView.IOnItemSelectedListener
        {
            readonly NavController navController;

            internal ItemSelected(NavController navController)
            {
                this.navController = navController;
            }

            public bool OnNavigationItemSelected(IMenuItem item) => OnNavDestinationSelected(item, navController);
        }

        sealed class CheckMatchingItem : Java.Lang.Object, NavController.IOnDestinationChangedListener
        {
            readonly NavigationBarView view;

            internal CheckMatchingItem(NavigationBarView view)
            {
                this.view = view;
            }

            public void OnDestinationChanged(NavController controller, NavDestination destination, Bundle arguments)
            {
                var menu = view.StandInMenu;
                foreach (var item in menu.Items)
                {
                    for (NavDestination node = destination; node != null; node = node.Parent)
                    {
                        if (node.Id == item.ItemId)
                        {
                            view.CheckOnly(item);
                            return;
                        }
                    }
                }
            }
        }

        sealed class ActionBarUpdater : Java.Lang.Object, NavController.IOnDestinationChangedListener
        {
            readonly AppCompatActivity activity;
            readonly AppBarConfiguration configuration;

            internal ActionBarUpdater(AppCompatActivity activity, AppBarConfiguration configuration)
            {
                this.activity = activity;
                this.configuration = configuration;
            }

            public void OnDestinationChanged(NavController controller, NavDestination destination, Bundle arguments)
            {
                // AndroidX leaves the bar alone for dialog destinations; this stub updates it for
                // them too.
                var actionBar = activity.SupportActionBar;
                if (actionBar == null)
                {
                    return;
                }

                // AndroidX fills argument placeholders in the label from the arguments; this stub
                // sets it as written.
                if (destination.Label != null)
                {
                    actionBar.Title = destination.Label;
                }

                // With a drawer, AndroidX keeps the home button as the drawer icon on top-level
                // destinations; this stub hides it.
                actionBar.SetDisplayHomeAsUpEnabled(!IsTopLevel(destination, configuration));
            }
        }
    }
}
