// Stands in for androidx.navigation.fragment.NavHostFragment: the fragment that hosts the navigation
// graph's fragments in its child fragment manager and owns the NavController.
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.Fragment.App;

namespace AndroidX.Navigation.Fragment
{
    /// <summary>
    /// Loads the graph in OnCreate from the navGraph attribute or the Create argument; unlike
    /// AndroidX, it ignores defaultNavHost and never restores a saved navigation back stack.
    /// </summary>
    public class NavHostFragment : AndroidX.Fragment.App.Fragment
    {
        const string GraphIdKey = "android-support-nav:fragment:graphId";

        NavController navController;
        int graphId;

        public NavHostFragment()
        {
        }

        protected NavHostFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public static NavHostFragment Create(int graphResId)
        {
            var args = new Bundle();
            args.PutInt(GraphIdKey, graphResId);
            return new NavHostFragment { Arguments = args };
        }

        public NavController NavController => navController ?? (navController = new NavController(this));

        public override void OnInflate(Context context, IAttributeSet attrs, Bundle savedInstanceState)
        {
            base.OnInflate(context, attrs, savedInstanceState);
            graphId = attrs.GetAttributeResourceValue(StandIn.XmlAttributeSet.AppNs, "navGraph", graphId);
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var id = graphId != 0 ? graphId : Arguments?.GetInt(GraphIdKey, 0) ?? 0;
            if (id != 0)
            {
                NavController.SetGraph(id);
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return new FragmentContainerView(inflater.Context) { Id = Id };
        }

        /// <summary>The controller of the navigation host this fragment is in (or is).</summary>
        public static NavController FindNavController(AndroidX.Fragment.App.Fragment fragment)
        {
            for (var f = fragment; f != null; f = f.ParentFragment)
            {
                if (f is NavHostFragment host)
                {
                    return host.NavController;
                }

                if (f.FragmentManager?.PrimaryNavigationFragment is NavHostFragment primary)
                {
                    return primary.NavController;
                }
            }

            // AndroidX also checks the fragment's view before throwing; this stub does not.
            throw new Java.Lang.IllegalStateException("Fragment " + fragment + " does not have a NavController set");
        }
    }
}
