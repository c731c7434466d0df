/*
 * Generic fragment base that gives each page a view model resolved from the container in OnCreate
 * and initialized with its navigation parameter. OnViewCreated calls SetupUI and then
 * BindViewModel, so bindings see views that are already configured. OnResume fetches the parameter
 * again with a second flag and passes it to SendAppearing, and OnPause calls SendDisappearing.
 */
using GalaSoft.MvvmLight.Helpers;

using LormeBex.Core.IOC;
using LormeBex.Core.ViewModel;

namespace com.lorvebex.dradedor.Pages
{
  public class BaseFragment<TViewModel> : BaseFragment where TViewModel : MTBaseViewModel
  {
    internal TViewModel ViewModel { get; private set; }

    public BaseFragment(int contentLayoutId) : base(contentLayoutId)
    {
    }

    public override void OnCreate(Android.OS.Bundle savedInstanceState)
    {
      base.OnCreate(savedInstanceState);
      ViewModel = Resolver.Resolve<TViewModel>();
      var parameter = Services.Navigation.GetParameter(this);
      ViewModel.Initialize(parameter);
    }

    public override void OnViewCreated(Android.Views.View view, Android.OS.Bundle savedInstanceState)
    {
      base.OnViewCreated(view, savedInstanceState);

      SetupUI();
      BindViewModel();
    }

    public override void OnDestroy()
    {
      // From here on ViewModel is null, so a late callback that reads it throws.
      ViewModel = null;
      base.OnDestroy();
    }

    public override void OnResume()
    {
      base.OnResume();
      var parameter = Services.Navigation.GetParameter(this, true);
      ViewModel.SendAppearing(parameter);
    }

    public override void OnPause()
    {
      base.OnPause();
      ViewModel.SendDisappearing();
    }

    protected virtual void SetupUI()
    {
    }

    protected virtual void BindViewModel()
    {
    }
  }
}
