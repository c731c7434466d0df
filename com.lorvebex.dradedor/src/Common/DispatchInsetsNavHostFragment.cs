/*
 * Nav host fragment that starts listening for window insets on its own view once that view exists.
 * It hands the same unconsumed insets to each direct child and returns them unchanged.
 */
using Android.OS;
using Android.Views;
using AndroidX.Navigation.Fragment;

using com.lorvebex.dradedor.Services;
using com.lorvebex.dradedor.Utils;

using Cheeseknife;
using LormeBex.Core.IOC;
using LormeBex.Core.ViewModel;

namespace com.lorvebex.dradedor.Common
{
	public class DispatchInsetsNavHostFragment : NavHostFragment, View.IOnApplyWindowInsetsListener
	{
		public WindowInsets OnApplyWindowInsets(View v, WindowInsets insets)
		{
			if (v is ViewGroup viewGroup)
			{
				viewGroup.ForEach(child => child.DispatchApplyWindowInsets(insets));
			}
			return insets;
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);
			view.SetOnApplyWindowInsetsListener(this);
		}
	}
}
