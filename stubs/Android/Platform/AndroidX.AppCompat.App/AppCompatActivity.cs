// Stands in for androidx.appcompat.app.AppCompatActivity: an activity with a support action bar made
// from a Toolbar; the toolbar's navigation click goes to OnSupportNavigateUp.
using System;
using Android.Runtime;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
    {
        public AppCompatActivity()
        {
        }

        protected AppCompatActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ActionBar SupportActionBar { get; private set; }

        public virtual void SetSupportActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar)
        {
            if (toolbar == null)
            {
                SupportActionBar = null;
                return;
            }

            SupportActionBar = new ActionBar(toolbar);
            toolbar.ActionBarNavigationClick = () => OnSupportNavigateUp();
        }

        /// <summary>
        /// Always false in this stub; the real method navigates up to the activity's declared
        /// parent, when it has one, and then returns true.
        /// </summary>
        public virtual bool OnSupportNavigateUp() => false;

        public Android.Views.MenuInflater SupportMenuInflater => MenuInflater;
    }

    /// <summary>Stands in for androidx.appcompat.app.ActionBar: a face over the activity's toolbar.</summary>
    public class ActionBar : Java.Lang.Object
    {
        readonly AndroidX.AppCompat.Widget.Toolbar toolbar;

        internal ActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar)
        {
            this.toolbar = toolbar;
        }

        public bool DisplayShowTitleEnabled { get; private set; } = true;

        public bool DisplayHomeAsUpEnabled { get; private set; }

        public string Title
        {
            get => toolbar.Title;
            set => toolbar.Title = value;
        }

        public bool IsShowing => toolbar.Visibility == Android.Views.ViewStates.Visible;

        public void SetDisplayShowTitleEnabled(bool showTitle) => DisplayShowTitleEnabled = showTitle;

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp)
        {
            DisplayHomeAsUpEnabled = showHomeAsUp;
            toolbar.HomeAsUp = showHomeAsUp;
        }

        public void SetHomeAsUpIndicator(int resId) => toolbar.SetNavigationIcon(resId);

        public void SetHomeButtonEnabled(bool enabled)
        {
        }

        public void Hide() => toolbar.Visibility = Android.Views.ViewStates.Gone;

        public void Show() => toolbar.Visibility = Android.Views.ViewStates.Visible;
    }
}
