using Android.App;
using com.lorvebex.dradedor.Common;

namespace com.lorvebex.dradedor
{
    /// <summary>
    /// Screen for users who are not signed in. Its layout hosts OnboardingFragment, which brings its
    /// own view model for login, sign-up and demo.
    /// </summary>
    [Activity(Theme = "@style/AppTheme")]
    public class OnboardingActivity : BaseActivity
    {
        public OnboardingActivity() : base(Resource.Layout.activity_onboarding)
        {
        }
    }
}
