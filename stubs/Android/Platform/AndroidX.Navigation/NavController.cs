// Stands in for androidx.navigation.NavController: a back stack of graph destinations. A fragment
// destination replaces the host's current fragment (which stays on the stack, view destroyed), a dialog
// destination is shown as a DialogFragment over it, an activity destination starts that activity.
// The stack and CurrentDestination change at once; the fragment transactions run on the next loop turn.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using AndroidX.Fragment.App;
using StandIn;

namespace AndroidX.Navigation
{
    /// <summary>
    /// Keeps one back stack entry per shown destination and turns each change into one committed
    /// child fragment transaction, then a listener call; unlike AndroidX, the graphs that hold
    /// destinations never get entries of their own on this stack.
    /// </summary>
    public class NavController : Java.Lang.Object
    {
        readonly List<NavBackStackEntry> backStack = new List<NavBackStackEntry>();
        readonly List<IOnDestinationChangedListener> listeners = new List<IOnDestinationChangedListener>();
        readonly AndroidX.Navigation.Fragment.NavHostFragment host;
        NavGraph graph;

        internal NavController(AndroidX.Navigation.Fragment.NavHostFragment host)
        {
            this.host = host;
            host.ChildFragmentManager.FragmentRemoved += OnFragmentRemoved;
        }

        public Context Context => host.Context ?? Android.App.Application.Context;

        public NavGraph Graph
        {
            get => graph ?? throw new Java.Lang.IllegalStateException("You must call setGraph() before calling getGraph()");
            set => SetGraph(value, null);
        }

        public NavDestination CurrentDestination => backStack.LastOrDefault()?.Destination;

        public NavBackStackEntry CurrentBackStackEntry => backStack.LastOrDefault();

        public NavBackStackEntry PreviousBackStackEntry => backStack.Count > 1 ? backStack[backStack.Count - 2] : null;

        /// <summary>The back stack, bottom first (for the stand-in phone and tests).</summary>
        internal IReadOnlyList<NavBackStackEntry> BackStack => backStack;

        public void SetGraph(int graphResId) => SetGraph(NavGraph.Read(graphResId), null);

        public void SetGraph(int graphResId, Bundle startDestinationArgs) => SetGraph(NavGraph.Read(graphResId), startDestinationArgs);

        /// <summary>
        /// Unlike AndroidX, this always starts fresh from the start destination: no saved state is
        /// restored and no deep link in the activity's intent is handled.
        /// </summary>
        public void SetGraph(NavGraph navGraph, Bundle startDestinationArgs)
        {
            var transaction = host.ChildFragmentManager.BeginTransaction();
            for (var i = backStack.Count - 1; i >= 0; i--)
            {
                RemoveEntry(backStack[i], transaction);
            }

            backStack.Clear();
            graph = navGraph;
            var start = Resolve(graph.StartDestination) ?? throw new Java.Lang.IllegalArgumentException("Navigation graph has no start destination");
            Push(start, startDestinationArgs, transaction);
            transaction.Commit();
            NotifyChanged();
        }

        public void Navigate(int resId) => Navigate(resId, null, null);

        public void Navigate(int resId, Bundle args) => Navigate(resId, args, null);

        public void Navigate(int resId, Bundle args, NavOptions navOptions)
        {
            var current = CurrentDestination ?? Graph;
            var action = FindAction(current, resId);
            var destinationId = resId;
            var options = navOptions;
            if (action != null)
            {
                destinationId = action.DestinationId;
                options = options ?? action.NavOptions;
                if (destinationId == 0)
                {
                    if (options != null && options.PopUpToId != -1 && options.PopUpToId != 0)
                    {
                        PopBackStack(options.PopUpToId, options.PopUpToInclusive);
                    }

                    return;
                }
            }

            // AndroidX merges the action's and destination's default arguments under args; this
            // stub passes args exactly as given.
            var node = Resolve(destinationId);
            if (node == null)
            {
                throw new Java.Lang.IllegalArgumentException("Navigation action/destination " + (ResourceMap.GetName(resId) ?? resId.ToString()) + " cannot be found from the current destination " + current);
            }

            if (node.NavigatorName == "activity")
            {
                // AndroidX applies popUpTo and the single-top flag for activity destinations too,
                // and fills the intent's action and data from the destination; this stub only
                // starts the class with the extras.
                StartActivityDestination(node, args);
                return;
            }

            var transaction = host.ChildFragmentManager.BeginTransaction();
            if (options != null && options.PopUpToId != -1 && options.PopUpToId != 0)
            {
                PopTo(options.PopUpToId, options.PopUpToInclusive, transaction);
            }

            var top = backStack.LastOrDefault();
            if (options != null && options.LaunchSingleTop && top != null && top.Destination.Id == node.Id)
            {
                top.Arguments = args;
                if (top.Fragment != null && top.Fragment.IsDetached)
                {
                    transaction.Attach(top.Fragment).SetPrimaryNavigationFragment(top.Fragment);
                }

                transaction.Commit();
                NotifyChanged();
                return;
            }

            if (node.NavigatorName != "dialog")
            {
                // A screen destination closes the dialogs on top first.
                while (backStack.Count > 0 && backStack[backStack.Count - 1].IsDialog)
                {
                    RemoveEntry(backStack[backStack.Count - 1], transaction);
                    backStack.RemoveAt(backStack.Count - 1);
                }
            }

            Push(node, args, transaction);
            transaction.Commit();
            NotifyChanged();
        }

        public bool NavigateUp() => backStack.Count > 1 && PopBackStack();

        public bool PopBackStack()
        {
            if (backStack.Count <= 1)
            {
                return false;
            }

            var transaction = host.ChildFragmentManager.BeginTransaction();
            RemoveEntry(backStack[backStack.Count - 1], transaction);
            backStack.RemoveAt(backStack.Count - 1);
            ShowTop(transaction);
            transaction.Commit();
            NotifyChanged();
            return true;
        }

        public bool PopBackStack(int destinationId, bool inclusive)
        {
            var transaction = host.ChildFragmentManager.BeginTransaction();
            var popped = PopTo(destinationId, inclusive, transaction);
            if (!popped)
            {
                return false;
            }

            ShowTop(transaction);
            transaction.Commit();
            NotifyChanged();
            return true;
        }

        public void AddOnDestinationChangedListener(IOnDestinationChangedListener listener)
        {
            listeners.Add(listener);
            var top = backStack.LastOrDefault();
            if (top != null)
            {
                listener.OnDestinationChanged(this, top.Destination, top.Arguments);
            }
        }

        public void RemoveOnDestinationChangedListener(IOnDestinationChangedListener listener) => listeners.Remove(listener);

        // --- internals ---

        static NavAction FindAction(NavDestination from, int id)
        {
            for (var node = from; node != null; node = node.Parent)
            {
                var action = node.GetAction(id);
                if (action != null)
                {
                    return action;
                }
            }

            return null;
        }

        /// <summary>The destination for an id; a nested graph stands for its start destination.</summary>
        NavDestination Resolve(int id)
        {
            var node = graph?.FindNode(id);
            while (node is NavGraph nested)
            {
                var start = nested.FindNode(nested.StartDestination);
                if (start == null || start == nested)
                {
                    return null;
                }

                node = start;
            }

            return node;
        }

        void Push(NavDestination node, Bundle args, FragmentTransaction transaction)
        {
            var entry = new NavBackStackEntry(node, args);
            var fragment = CreateFragment(node);
            fragment.Arguments = args;
            entry.Fragment = fragment;
            if (node.NavigatorName == "dialog")
            {
                transaction.Add(fragment, "nav-dialog-" + node.DisplayName);
            }
            else
            {
                var top = backStack.LastOrDefault(e => !e.IsDialog);
                if (top?.Fragment != null && !top.Fragment.IsDetached)
                {
                    transaction.Detach(top.Fragment);
                }

                // AndroidX applies the enter and exit animations from NavOptions to this
                // transaction; this stub ignores them.
                transaction.Add(host.Id, fragment).SetPrimaryNavigationFragment(fragment);
            }

            backStack.Add(entry);
        }

        static AndroidX.Fragment.App.Fragment CreateFragment(NavDestination node)
        {
            var type = TypeFinder.Find(node.ClassName);
            if (type == null || !typeof(AndroidX.Fragment.App.Fragment).IsAssignableFrom(type))
            {
                throw new Java.Lang.IllegalArgumentException("Destination " + node.DisplayName + ": fragment class " + node.ClassName + " not found");
            }

            return (AndroidX.Fragment.App.Fragment)Activator.CreateInstance(type);
        }

        void StartActivityDestination(NavDestination node, Bundle args)
        {
            var type = TypeFinder.Find(node.ClassName);
            if (type == null)
            {
                throw new Java.Lang.IllegalArgumentException("Destination " + node.DisplayName + ": activity class " + node.ClassName + " not found");
            }

            var intent = new Intent(Context, type);
            if (args != null)
            {
                intent.PutExtras(args);
            }

            (host.Activity ?? Context).StartActivity(intent);
        }

        /// <summary>Pops entries above the destination (and it too when inclusive); false when it is not on the stack.</summary>
        bool PopTo(int destinationId, bool inclusive, FragmentTransaction transaction)
        {
            var index = backStack.FindLastIndex(e => e.Destination.Id == destinationId || IsInGraph(e.Destination, destinationId));
            if (index < 0)
            {
                return false;
            }

            var keep = inclusive ? index : index + 1;
            var any = false;
            for (var i = backStack.Count - 1; i >= keep; i--)
            {
                RemoveEntry(backStack[i], transaction);
                backStack.RemoveAt(i);
                any = true;
            }

            return any;
        }

        static bool IsInGraph(NavDestination destination, int graphId)
        {
            for (var parent = destination.Parent; parent != null; parent = parent.Parent)
            {
                if (parent.Id == graphId)
                {
                    // Popping up to a graph means up to its first entry: only its start counts.
                    return parent.StartDestination == destination.Id;
                }
            }

            return false;
        }

        void RemoveEntry(NavBackStackEntry entry, FragmentTransaction transaction)
        {
            var fragment = entry.Fragment;
            entry.Fragment = null;
            if (fragment == null)
            {
                return;
            }

            if (fragment is DialogFragment dialogFragment && entry.IsDialog)
            {
                dialogFragment.Dialog?.Dismiss();
            }

            transaction.Remove(fragment);
        }

        void ShowTop(FragmentTransaction transaction)
        {
            var top = backStack.LastOrDefault(e => !e.IsDialog);
            if (top?.Fragment != null)
            {
                if (top.Fragment.IsDetached || top.Fragment.Manager == null)
                {
                    transaction.Attach(top.Fragment);
                }

                transaction.SetPrimaryNavigationFragment(top.Fragment);
            }
        }

        void OnFragmentRemoved(AndroidX.Fragment.App.Fragment fragment)
        {
            var index = backStack.FindIndex(e => e.Fragment == fragment);
            if (index < 0)
            {
                return;
            }

            // A dialog destination dismissed by the user or by the app: it and what is above it go.
            var transaction = host.ChildFragmentManager.BeginTransaction();
            backStack[index].Fragment = null;
            for (var i = backStack.Count - 1; i >= index; i--)
            {
                RemoveEntry(backStack[i], transaction);
                backStack.RemoveAt(i);
            }

            ShowTop(transaction);
            transaction.Commit();
            NotifyChanged();
        }

        void NotifyChanged()
        {
            var top = backStack.LastOrDefault();
            if (top == null)
            {
                return;
            }

            foreach (var listener in listeners.ToArray())
            {
                listener.OnDestinationChanged(this, top.Destination, top.Arguments);
            }
        }

        public interface IOnDestinationChangedListener
        {
            void OnDestinationChanged(NavController controller, NavDestination destination, Bundle arguments);
        }
    }
}
