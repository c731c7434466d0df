// Stands in for androidx.viewpager2.adapter.FragmentStateAdapter: pages made of fragments. The
// ViewPager2 stand-in shows only the current page's fragment, made by CreateFragment(position) and
// added to the owner's fragment manager inside the pager (the page shown before is removed).
using System;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using RV = AndroidX.RecyclerView.Widget.RecyclerView;

namespace AndroidX.ViewPager2.Adapter
{
    public abstract class FragmentStateAdapter : RV.Adapter
    {
        protected FragmentStateAdapter(AndroidX.Fragment.App.Fragment fragment)
        {
            Manager = fragment.ChildFragmentManager;
        }

        protected FragmentStateAdapter(FragmentActivity fragmentActivity)
        {
            Manager = fragmentActivity.SupportFragmentManager;
        }

        protected FragmentStateAdapter(FragmentManager fragmentManager, AndroidX.Lifecycle.Lifecycle lifecycle)
        {
            Manager = fragmentManager;
        }

        internal FragmentManager Manager { get; }

        public abstract AndroidX.Fragment.App.Fragment CreateFragment(int position);

        public override long GetItemId(int position) => position;

        public virtual bool ContainsItem(long itemId) => itemId >= 0 && itemId < ItemCount;

        public override RV.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType) => new FragmentViewHolder(new FrameLayout(parent.Context));

        public override void OnBindViewHolder(RV.ViewHolder holder, int position)
        {
        }

        public sealed override void OnBindViewHolder(RV.ViewHolder holder, int position, System.Collections.Generic.IList<Java.Lang.Object> payloads)
        {
        }
    }

    public sealed class FragmentViewHolder : RV.ViewHolder
    {
        internal FragmentViewHolder(View itemView) : base(itemView)
        {
        }
    }
}

namespace AndroidX.Lifecycle
{
    /// <summary>Stands in for androidx.lifecycle.Lifecycle (only passed along).</summary>
    public abstract class Lifecycle : Java.Lang.Object
    {
    }
}
