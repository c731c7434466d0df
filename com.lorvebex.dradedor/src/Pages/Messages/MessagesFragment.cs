/*
 * Hosts the message tabs: it builds one MessagesTabFragment per pager position from the view
 * model's tab view models, forwards Localize to every tab that already has a view, and drives the
 * activity's circular progress indicator from IsLoadingInBackground. SetupUI hides the indicator
 * first, and the binding then shows or hides it each time that flag changes.
 */
using Android.Graphics;
using AndroidX.Fragment.App;
using GalaSoft.MvvmLight.Helpers;
using LormeBex.Core.ViewModel.Messages;
using Xamarin.Essentials;
using com.lorvebex.dradedor.Utils;

namespace com.lorvebex.dradedor.Pages.Messages
{
    public class MessagesFragment : Landing.BaseTabFragment<MessagesViewModel>, ILocalizable
    {
        #region Constructors

        public MessagesFragment() : base(Resource.Layout.messages_layout)
        {
        }

        #endregion

        #region ILocalizable implementation

        public void Localize()
        {
            // The adapter's Fragments holds the tab fragments created so far; tabs whose view is
            // not built yet are skipped.
            var pager = viewPager2.Adapter as TabPagerAdapter;
            foreach (var pair in pager.Fragments)
            {
                var fragment = pair.Value as BaseFragment;
                if (fragment.IsViewCreated &&
                    fragment is ILocalizable localizableFragment)
                {
                    localizableFragment.Localize();
                }
            }
        }

        #endregion

        #region Protected methods

        protected override Fragment CreateFragment(int position)
        {
            // The pager position goes straight to the view model, so tab order follows the view
            // model's tab order.
            var tabViewModel = ViewModel.GetTabViewModel(position);
            return new MessagesTabFragment(tabViewModel);
        }

        protected override void SetupUI()
        {
            base.SetupUI();

            // The indicator is looked up in the hosting activity, not in this fragment's layout;
            // the null-conditional call lets activities without it pass.
            var progressIndicator = RequireActivity().FindViewById<Google.Android.Material.ProgressIndicator.CircularProgressIndicator>(Resource.Id.progress_circular);
            progressIndicator?.SetIsVisible(false);
        }

        protected override void BindViewModel()
        {
            base.BindViewModel();

            SaveBinding(this.SetBinding(() => ViewModel.IsLoadingInBackground).WhenSourceChanges(() =>
            {
                // The lookup and toggle are queued to the main thread, so the view is touched on
                // the UI thread whichever thread raises the change.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    var progressIndicator = RequireActivity().FindViewById<Google.Android.Material.ProgressIndicator.CircularProgressIndicator>(Resource.Id.progress_circular);
                    if (ViewModel.IsLoadingInBackground)
                    {
                        progressIndicator?.SetIsVisible(true);
                    }
                    else
                    {
                        progressIndicator?.SetIsVisible(false);
                    }
                });
            }));
        }

        #endregion
    }
}
