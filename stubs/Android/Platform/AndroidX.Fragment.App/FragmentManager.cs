// Stands in for androidx.fragment.app.FragmentManager: keeps the fragments of an activity (or of a
// parent fragment) and moves each one through its lifecycle as far as its host allows:
//   up:   OnAttach -> OnCreate -> OnCreateView -> (view into container) -> OnViewCreated -> OnActivityCreated
//         -> OnStart -> OnResume
//   down: OnPause -> OnStop -> OnDestroyView (view removed) -> OnDestroy -> OnDetach
// Commit() runs the transaction on the next loop turn (or at the manager's next state change,
// whichever comes first); CommitNow() runs it at once.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using StandIn;

namespace AndroidX.Fragment.App
{
    public class FragmentManager : Java.Lang.Object
    {
        internal const int Initializing = 0;
        internal const int Created = 1;
        internal const int ViewCreated = 2;
        internal const int Started = 3;
        internal const int Resumed = 4;

        readonly List<Fragment> added = new List<Fragment>();
        readonly List<Fragment> active = new List<Fragment>();
        readonly List<(FragmentLifecycleCallbacks Callbacks, bool Recursive)> callbacks = new List<(FragmentLifecycleCallbacks, bool)>();
        readonly List<FragmentTransaction> pending = new List<FragmentTransaction>();
        Fragment primary;
        bool executeScheduled;
        bool executing;
        int hostState;

        internal FragmentManager(FragmentActivity activity, Fragment parent)
        {
            Activity = activity;
            ParentFragment = parent;
            hostState = activity != null ? Created : parent?.State ?? Initializing;
        }

        internal FragmentActivity Activity { get; }

        internal Fragment ParentFragment { get; }

        internal FragmentActivity HostActivity => Activity ?? ParentFragment?.Activity;

        FragmentManager ParentManager => ParentFragment?.Manager;

        internal int HostState => hostState;

        /// <summary>Raised after a fragment is removed for good (the navigation controller listens).</summary>
        internal event Action<Fragment> FragmentRemoved;

        public IList<Fragment> Fragments => added.ToList();

        public bool IsDestroyed { get; private set; }

        public bool IsStateSaved => false;

        /// <summary>
        /// This is always 0 because no back stack is kept, so PopBackStack does nothing and
        /// PopBackStackImmediate returns false. AndroidX records transactions and reverses them on
        /// pop.
        /// </summary>
        public int BackStackEntryCount => 0;

        /// <summary>The one set by a transaction; at activity level a NavHostFragment when none was set.</summary>
        public Fragment PrimaryNavigationFragment
        {
            // On an activity's manager this falls back to the first added NavHostFragment.
            // AndroidX returns only a fragment set as primary, which a NavHostFragment does for
            // itself when defaultNavHost is true.
            get
            {
                if (primary != null && added.Contains(primary))
                {
                    return primary;
                }

                return Activity != null ? added.FirstOrDefault(f => f is AndroidX.Navigation.Fragment.NavHostFragment) : null;
            }
        }

        internal void SetPrimary(Fragment fragment) => primary = fragment;

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        public Fragment FindFragmentById(int id)
        {
            for (var i = added.Count - 1; i >= 0; i--)
            {
                if (added[i].Id == id)
                {
                    return added[i];
                }
            }

            return active.LastOrDefault(f => f.Id == id);
        }

        public Fragment FindFragmentByTag(string tag)
        {
            if (tag == null)
            {
                return null;
            }

            for (var i = added.Count - 1; i >= 0; i--)
            {
                if (added[i].Tag == tag)
                {
                    return added[i];
                }
            }

            return active.LastOrDefault(f => f.Tag == tag);
        }

        public void RegisterFragmentLifecycleCallbacks(FragmentLifecycleCallbacks cb, bool recursive) => callbacks.Add((cb, recursive));

        public void UnregisterFragmentLifecycleCallbacks(FragmentLifecycleCallbacks cb)
        {
            var index = callbacks.FindIndex(c => c.Callbacks == cb);
            if (index >= 0)
            {
                callbacks.RemoveAt(index);
            }
        }

        public bool ExecutePendingTransactions()
        {
            // A re-entrant call returns false here. AndroidX throws IllegalStateException while it
            // is already executing transactions.
            if (executing)
            {
                return false;
            }

            var any = false;
            executing = true;
            try
            {
                while (pending.Count > 0)
                {
                    var transaction = pending[0];
                    pending.RemoveAt(0);
                    Run(transaction);
                    any = true;
                }
            }
            finally
            {
                executing = false;
            }

            return any;
        }

        public bool PopBackStackImmediate() => false;

        public void PopBackStack()
        {
        }

        // --- transactions ---

        internal void Enqueue(FragmentTransaction transaction)
        {
            pending.Add(transaction);
            if (executeScheduled)
            {
                return;
            }

            executeScheduled = true;
            MainQueue.Instance.Post(() =>
            {
                executeScheduled = false;
                ExecutePendingTransactions();
            });
        }

        internal void RunNow(FragmentTransaction transaction)
        {
            ExecutePendingTransactions();
            Run(transaction);
        }

        void Run(FragmentTransaction transaction)
        {
            foreach (var op in transaction.Ops)
            {
                switch (op.Kind)
                {
                    case FragmentTransaction.OpKind.Add:
                        Add(op.Fragment, op.ContainerId, op.Tag, null);
                        break;
                    case FragmentTransaction.OpKind.Replace:
                        foreach (var old in added.Where(f => f.Id == op.ContainerId && f != op.Fragment).ToList())
                        {
                            Remove(old);
                        }

                        Add(op.Fragment, op.ContainerId, op.Tag, null);
                        break;
                    case FragmentTransaction.OpKind.Remove:
                        Remove(op.Fragment);
                        break;
                    case FragmentTransaction.OpKind.Detach:
                        Detach(op.Fragment);
                        break;
                    case FragmentTransaction.OpKind.Attach:
                        Attach(op.Fragment);
                        break;
                    case FragmentTransaction.OpKind.Show:
                    case FragmentTransaction.OpKind.Hide:
                        var hidden = op.Kind == FragmentTransaction.OpKind.Hide;
                        if (op.Fragment.IsHidden != hidden)
                        {
                            op.Fragment.IsHidden = hidden;
                            if (op.Fragment.View != null)
                            {
                                op.Fragment.View.Visibility = hidden ? ViewStates.Gone : ViewStates.Visible;
                            }

                            op.Fragment.OnHiddenChanged(hidden);
                        }

                        break;
                    case FragmentTransaction.OpKind.SetPrimary:
                        primary = op.Fragment;
                        break;
                }
            }
        }

        internal void Add(Fragment fragment, int containerId, string tag, ViewGroup containerView)
        {
            if (fragment.Manager != null && fragment.Manager != this)
            {
                throw new Java.Lang.IllegalStateException("Fragment already added: " + fragment);
            }

            if (added.Contains(fragment))
            {
                throw new Java.Lang.IllegalStateException("Fragment already added: " + fragment);
            }

            fragment.Manager = this;
            // A new container id or tag simply overwrites the old one, and a null tag keeps the
            // old tag. AndroidX's transaction throws IllegalStateException when a fragment that
            // already has a different tag or container id is added.
            fragment.Id = containerId;
            fragment.Tag = tag ?? fragment.Tag;
            fragment.ContainerView = containerView;
            fragment.Added = true;
            fragment.Removing = false;
            fragment.IsDetached = false;
            added.Add(fragment);
            if (!active.Contains(fragment))
            {
                active.Add(fragment);
            }

            MoveToState(fragment, hostState);
        }

        internal void Remove(Fragment fragment)
        {
            if (fragment.Manager != this)
            {
                return;
            }

            fragment.Removing = true;
            added.Remove(fragment);
            MoveToState(fragment, Initializing);
            active.Remove(fragment);
            if (primary == fragment)
            {
                primary = null;
            }

            fragment.Added = false;
            fragment.Manager = null;
            fragment.ContainerView = null;
            FragmentRemoved?.Invoke(fragment);
        }

        void Detach(Fragment fragment)
        {
            if (fragment.IsDetached)
            {
                return;
            }

            fragment.IsDetached = true;
            added.Remove(fragment);
            MoveToState(fragment, Math.Min(hostState, Created));
        }

        void Attach(Fragment fragment)
        {
            if (!fragment.IsDetached)
            {
                return;
            }

            fragment.IsDetached = false;
            added.Add(fragment);
            MoveToState(fragment, hostState);
        }

        // --- state ---

        /// <summary>Moves every fragment along with the host (activity or parent fragment).</summary>
        internal void SetHostState(int state)
        {
            if (!executing)
            {
                ExecutePendingTransactions();
            }

            hostState = state;
            foreach (var fragment in active.ToList())
            {
                var target = fragment.IsDetached ? Math.Min(state, Created) : state;
                MoveToState(fragment, target);
            }

            // Only an activity's manager marks itself destroyed. AndroidX also marks a child
            // manager destroyed when its parent fragment is destroyed.
            if (state == Initializing && Activity != null)
            {
                IsDestroyed = true;
            }
        }

        internal void MoveToState(Fragment f, int target)
        {
            while (f.State < target)
            {
                switch (f.State)
                {
                    case Initializing:
                        Dispatch(f, c => c.OnFragmentPreAttached(this, f, HostActivity));
                        f.OnAttach(HostActivity);
                        Dispatch(f, c => c.OnFragmentAttached(this, f, HostActivity));
                        Dispatch(f, c => c.OnFragmentPreCreated(this, f, null));
                        f.State = Created;
                        // Every lifecycle call here gets a null savedInstanceState. AndroidX
                        // passes the saved bundle when recreating a fragment.
                        f.OnCreate(null);
                        Dispatch(f, c => c.OnFragmentCreated(this, f, null));
                        f.ChildManagerIfAny?.SetHostState(Created);
                        break;
                    case Created:
                        CreateView(f);
                        break;
                    case ViewCreated:
                        f.State = Started;
                        f.OnStart();
                        Dispatch(f, c => c.OnFragmentStarted(this, f));
                        f.ChildManagerIfAny?.SetHostState(Started);
                        f.AfterStart();
                        break;
                    case Started:
                        f.State = Resumed;
                        f.OnResume();
                        Dispatch(f, c => c.OnFragmentResumed(this, f));
                        f.ChildManagerIfAny?.SetHostState(Resumed);
                        break;
                }

                if (f.State < target && f.Manager != this)
                {
                    return;
                }
            }

            while (f.State > target)
            {
                switch (f.State)
                {
                    case Resumed:
                        f.ChildManagerIfAny?.SetHostState(Started);
                        f.OnPause();
                        f.State = Started;
                        Dispatch(f, c => c.OnFragmentPaused(this, f));
                        break;
                    case Started:
                        f.ChildManagerIfAny?.SetHostState(ViewCreated);
                        f.BeforeStop();
                        f.OnStop();
                        f.State = ViewCreated;
                        Dispatch(f, c => c.OnFragmentStopped(this, f));
                        break;
                    case ViewCreated:
                        f.ChildManagerIfAny?.SetHostState(Created);
                        f.OnDestroyView();
                        if (f.View?.ParentGroup != null)
                        {
                            f.View.ParentGroup.RemoveView(f.View);
                        }

                        f.State = Created;
                        Dispatch(f, c => c.OnFragmentViewDestroyed(this, f));
                        f.AfterDestroyView();
                        f.View = null;
                        f.ResetInflater();
                        break;
                    case Created:
                        f.ChildManagerIfAny?.SetHostState(Initializing);
                        f.OnDestroy();
                        Dispatch(f, c => c.OnFragmentDestroyed(this, f));
                        f.OnDetach();
                        f.State = Initializing;
                        Dispatch(f, c => c.OnFragmentDetached(this, f));
                        break;
                }
            }
        }

        void CreateView(Fragment f)
        {
            f.BeforeCreateView();
            var container = ResolveContainer(f);
            var view = f.OnCreateView(f.LayoutInflater, container, null);
            f.View = view;
            f.State = ViewCreated;
            if (view != null)
            {
                f.PlaceView(view, container);
                if (f.IsHidden)
                {
                    view.Visibility = ViewStates.Gone;
                }

                f.OnViewCreated(view, null);
                Dispatch(f, c => c.OnFragmentViewCreated(this, f, view, null));
            }

            f.OnActivityCreated(null);
            Dispatch(f, c => c.OnFragmentActivityCreated(this, f, null));
            f.OnViewStateRestored(null);
            f.ChildManagerIfAny?.SetHostState(ViewCreated);
        }

        ViewGroup ResolveContainer(Fragment f)
        {
            if (f.ContainerView != null)
            {
                return f.ContainerView;
            }

            if (f.Id == 0)
            {
                return null;
            }

            var root = Activity != null ? Activity.Window.DecorView : ParentFragment?.View;
            var found = root?.FindViewById(f.Id);
            if (found is ViewGroup group)
            {
                return group;
            }

            throw new Java.Lang.IllegalArgumentException("No view found for id 0x" + f.Id.ToString("x") + " (" + ResourceMap.GetName(f.Id) + ") for fragment " + f);
        }

        void Dispatch(Fragment f, Action<FragmentLifecycleCallbacks> call)
        {
            // This manager's callbacks run first, then the recursive ones of each ancestor.
            // AndroidX calls the outermost ancestors' recursive callbacks first.
            for (var manager = this; manager != null; manager = manager.ParentManager)
            {
                foreach (var (cb, recursive) in manager.callbacks.ToArray())
                {
                    if (manager == this || recursive)
                    {
                        call(cb);
                    }
                }
            }
        }

        // --- fragments named in layout XML ---

        /// <summary>Creates the fragment an inflated &lt;fragment&gt; / FragmentContainerView names and adds it into that view.</summary>
        internal static void AddInflatedFragment(LayoutInflater inflater, FragmentContainerView container, string className, StandIn.XmlAttributeSet attrs)
        {
            FragmentManager manager;
            switch (inflater.FragmentOwner)
            {
                case Fragment parent:
                    manager = parent.ChildFragmentManager;
                    break;
                case FragmentActivity activity:
                    manager = activity.SupportFragmentManager;
                    break;
                default:
                    throw new Android.Views.InflateException("<fragment> " + className + " inflated outside a FragmentActivity or Fragment");
            }

            var type = TypeFinder.Find(className);
            if (type == null || !typeof(Fragment).IsAssignableFrom(type))
            {
                throw new Android.Views.InflateException("Unable to instantiate fragment " + className + ": no such Fragment class");
            }

            // A new fragment is created every time. AndroidX first looks for an existing fragment
            // with the same id (or tag, for a fragment element) and reuses it.
            var fragment = (Fragment)Activator.CreateInstance(type);
            fragment.OnInflate(inflater.Context, attrs, null);
            manager.ExecutePendingTransactions();
            manager.Add(fragment, container.Id, attrs.Android("tag"), container);
        }

        /// <summary>Stands in for FragmentManager.FragmentLifecycleCallbacks: every step of every fragment is reported.</summary>
        public abstract class FragmentLifecycleCallbacks : Java.Lang.Object
        {
            public virtual void OnFragmentPreAttached(FragmentManager fm, Fragment f, Android.Content.Context context)
            {
            }

            public virtual void OnFragmentAttached(FragmentManager fm, Fragment f, Android.Content.Context context)
            {
            }

            public virtual void OnFragmentPreCreated(FragmentManager fm, Fragment f, Bundle savedInstanceState)
            {
            }

            public virtual void OnFragmentCreated(FragmentManager fm, Fragment f, Bundle savedInstanceState)
            {
            }

            public virtual void OnFragmentActivityCreated(FragmentManager fm, Fragment f, Bundle savedInstanceState)
            {
            }

            public virtual void OnFragmentViewCreated(FragmentManager fm, Fragment f, View v, Bundle savedInstanceState)
            {
            }

            public virtual void OnFragmentStarted(FragmentManager fm, Fragment f)
            {
            }

            public virtual void OnFragmentResumed(FragmentManager fm, Fragment f)
            {
            }

            public virtual void OnFragmentPaused(FragmentManager fm, Fragment f)
            {
            }

            public virtual void OnFragmentStopped(FragmentManager fm, Fragment f)
            {
            }

            public virtual void OnFragmentSaveInstanceState(FragmentManager fm, Fragment f, Bundle outState)
            {
            }

            public virtual void OnFragmentViewDestroyed(FragmentManager fm, Fragment f)
            {
            }

            public virtual void OnFragmentDestroyed(FragmentManager fm, Fragment f)
            {
            }

            public virtual void OnFragmentDetached(FragmentManager fm, Fragment f)
            {
            }
        }
    }
}
