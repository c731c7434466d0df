// Stands in for androidx.fragment.app.FragmentTransaction: a list of add/replace/remove/... steps run
// by the manager on the next loop turn (Commit) or at once (CommitNow).
using System.Collections.Generic;

namespace AndroidX.Fragment.App
{
    /// <summary>
    /// Records each add, replace, remove, attach, detach, show, hide and primary-fragment call in
    /// Ops for the manager to run; unlike AndroidX, back stack, reordering, animation and
    /// transition calls do nothing here.
    /// </summary>
    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager manager;
        bool committed;

        internal FragmentTransaction(FragmentManager manager)
        {
            this.manager = manager;
        }

        internal enum OpKind
        {
            Add,
            Replace,
            Remove,
            Detach,
            Attach,
            Show,
            Hide,
            SetPrimary,
        }

        internal List<(OpKind Kind, Fragment Fragment, int ContainerId, string Tag)> Ops { get; } = new List<(OpKind, Fragment, int, string)>();

        FragmentTransaction Op(OpKind kind, Fragment fragment, int containerId = 0, string tag = null)
        {
            Ops.Add((kind, fragment, containerId, tag));
            return this;
        }

        public FragmentTransaction Add(int containerViewId, Fragment fragment) => Op(OpKind.Add, fragment, containerViewId);

        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) => Op(OpKind.Add, fragment, containerViewId, tag);

        public FragmentTransaction Add(Fragment fragment, string tag) => Op(OpKind.Add, fragment, 0, tag);

        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Op(OpKind.Replace, fragment, containerViewId);

        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) => Op(OpKind.Replace, fragment, containerViewId, tag);

        public FragmentTransaction Remove(Fragment fragment) => Op(OpKind.Remove, fragment);

        public FragmentTransaction Detach(Fragment fragment) => Op(OpKind.Detach, fragment);

        public FragmentTransaction Attach(Fragment fragment) => Op(OpKind.Attach, fragment);

        public FragmentTransaction Show(Fragment fragment) => Op(OpKind.Show, fragment);

        public FragmentTransaction Hide(Fragment fragment) => Op(OpKind.Hide, fragment);

        public FragmentTransaction SetPrimaryNavigationFragment(Fragment fragment) => Op(OpKind.SetPrimary, fragment);

        public FragmentTransaction AddToBackStack(string name) => this;

        public FragmentTransaction DisallowAddToBackStack() => this;

        public FragmentTransaction SetReorderingAllowed(bool reorderingAllowed) => this;

        public FragmentTransaction SetCustomAnimations(int enter, int exit) => this;

        public FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit) => this;

        public FragmentTransaction SetTransition(int transit) => this;

        public bool IsEmpty => Ops.Count == 0;

        public int Commit()
        {
            Seal();
            manager.Enqueue(this);
            // AndroidX returns the back stack entry id when AddToBackStack was called; this stub
            // always gives -1.
            return -1;
        }

        public int CommitAllowingStateLoss() => Commit();

        public void CommitNow()
        {
            Seal();
            manager.RunNow(this);
        }

        public void CommitNowAllowingStateLoss() => CommitNow();

        void Seal()
        {
            if (committed)
            {
                throw new Java.Lang.IllegalStateException("commit already called");
            }

            committed = true;
        }
    }
}
