using Android.App;
using com.lorvebex.dradedor.Common;
using LormeBex.Core.ViewModel;

namespace com.lorvebex.dradedor
{
    /// <summary>
    /// Launcher screen without a layout: its view model sends the user on to the landing page (demo
    /// mode or a stored token) or to onboarding, and this activity is finished on the way.
    /// </summary>
    [Activity(Theme = "@style/AppTheme", MainLauncher = true, Exported = true)]
    public class LaunchActivity : BaseActivity<LaunchViewModel>
    {
    }
}
