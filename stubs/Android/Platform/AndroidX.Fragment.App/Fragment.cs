// Stands in for androidx.fragment.app.Fragment: a piece of a screen with its own view and lifecycle,
// driven by its FragmentManager (see FragmentManager.cs for the order of the calls).
using System;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.Fragment.App
{
    public class Fragment : Java.Lang.Object
    {
        FragmentManager childFragmentManager;
        LayoutInflater inflater;

        public Fragment()
        {
        }

        protected Fragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Bundle Arguments { get; set; }

        /// <summary>The container view id it was added with.</summary>
        public int Id { get; internal set; }

        public string Tag { get; internal set; }

        public View View { get; internal set; }

        public bool RetainInstance { get; set; }

        public bool HasOptionsMenu { get; private set; }

        public bool UserVisibleHint { get; set; } = true;

        /// <summary>The manager it is added to.</summary>
        public FragmentManager ParentFragmentManager => Manager ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " not associated with a fragment manager.");

        public FragmentManager FragmentManager => Manager;

        public Fragment ParentFragment => Manager?.ParentFragment;

        public FragmentManager ChildFragmentManager => childFragmentManager ?? (childFragmentManager = new FragmentManager(null, this));

        internal FragmentManager ChildManagerIfAny => childFragmentManager;

        public FragmentActivity Activity => Manager?.HostActivity;

        public Context Context => Activity;

        public Resources Resources => RequireContext().Resources;

        public LayoutInflater LayoutInflater => inflater ?? (inflater = OnGetLayoutInflater(null));

        public bool IsAdded => Manager != null && Added && !Removing;

        public bool IsDetached { get; internal set; }

        public bool IsRemoving => Removing;

        public bool IsHidden { get; internal set; }

        public bool IsResumed => State == FragmentManager.Resumed;

        public bool IsVisible => IsAdded && !IsHidden && View != null && View.IsAttachedToWindow && View.Visibility == ViewStates.Visible;

        /// <summary>
        /// This is always false. AndroidX turns it true once the host has saved its state.
        /// </summary>
        public bool IsStateSaved => false;

        // --- state kept for the manager ---

        internal FragmentManager Manager { get; set; }

        internal int State { get; set; } = FragmentManager.Initializing;

        internal bool Added { get; set; }

        internal bool Removing { get; set; }

        /// <summary>The container view given directly (a FragmentContainerView being inflated).</summary>
        internal ViewGroup ContainerView { get; set; }

        // --- requirements ---

        public FragmentActivity RequireActivity() => Activity ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " not attached to an activity.");

        public Context RequireContext() => Context ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " not attached to a context.");

        public View RequireView() => View ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " did not return a View from onCreateView() or this was called before onCreateView().");

        public Bundle RequireArguments() => Arguments ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " does not have any arguments.");

        public Fragment RequireParentFragment() => ParentFragment ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " is not a child Fragment.");

        // --- lifecycle callbacks ---

        public virtual void OnInflate(Context context, IAttributeSet attrs, Bundle savedInstanceState)
        {
        }

        public virtual void OnAttach(Context context)
        {
        }

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        /// <summary>The inflater handed to OnCreateView: it puts &lt;fragment&gt; elements into the child manager.</summary>
        public virtual LayoutInflater OnGetLayoutInflater(Bundle savedInstanceState)
        {
            // When the fragment is unattached, this falls back to the application context.
            // AndroidX throws IllegalStateException instead.
            var context = Activity ?? (Context)Android.App.Application.Context;
            return new LayoutInflater(context, this);
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnViewCreated(View view, Bundle savedInstanceState)
        {
        }

        public virtual void OnActivityCreated(Bundle savedInstanceState)
        {
        }

        public virtual void OnViewStateRestored(Bundle savedInstanceState)
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnResume()
        {
        }

        public virtual void OnPause()
        {
        }

        public virtual void OnStop()
        {
        }

        public virtual void OnDestroyView()
        {
        }

        public virtual void OnDestroy()
        {
        }

        public virtual void OnDetach()
        {
        }

        public virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        public virtual void OnHiddenChanged(bool hidden)
        {
        }

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent data)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
        }

        /// <summary>
        /// This only records the flag. AndroidX also invalidates the host's options menu when an
        /// added, visible fragment changes it.
        /// </summary>
        public void SetHasOptionsMenu(bool hasMenu) => HasOptionsMenu = hasMenu;

        // --- hooks for DialogFragment ---

        internal virtual void BeforeCreateView()
        {
        }

        /// <summary>Puts the created view into its container (DialogFragment puts it into its dialog).</summary>
        internal virtual void PlaceView(View view, ViewGroup container)
        {
            if (container != null && view.ParentGroup == null)
            {
                container.AddView(view);
            }
        }

        internal virtual void AfterStart()
        {
        }

        internal virtual void BeforeStop()
        {
        }

        internal virtual void AfterDestroyView()
        {
        }

        internal void ResetInflater() => inflater = null;

        // --- helpers the app calls ---

        public string GetString(int resId) => RequireContext().GetString(resId);

        public void StartActivity(Intent intent) => RequireContext().StartActivity(intent);

        public void StartActivity(Intent intent, Bundle options) => RequireContext().StartActivity(intent, options);

        /// <summary>
        /// The activity starts it with the plain request code. AndroidX routes the result back to
        /// this fragment's OnActivityResult.
        /// </summary>
        public void StartActivityForResult(Intent intent, int requestCode) => RequireActivity().StartActivityForResult(intent, requestCode);

        public override string ToString()
        {
            // The text gives the class name, the container's resource name and the tag. AndroidX
            // prints an identity hash, an internal key, a hex id and "tag=".
            var name = StandIn.ResourceMap.GetName(Id);
            return GetType().Name + (name != null ? " #" + name : "") + (Tag != null ? " " + Tag : "");
        }
    }
}
