/*
 * Generic dialog base that ties a view model to the dialog lifecycle. OnCreate resolves TViewModel
 * from the container and initializes it with the navigation parameter. OnViewCreated runs SetupUI
 * then BindViewModel, after the base has inflated and injected the views. OnResume and OnPause
 * report appearing and disappearing. ViewModel is null before OnCreate and after OnDestroy, so
 * subclasses use it only between them.
 */
using GalaSoft.MvvmLight.Helpers;

using LormeBex.Core.IOC;
using LormeBex.Core.ViewModel;

namespace com.lorvebex.dradedor.Pages
{
  public class BaseDialogFragment<TViewModel> : BaseDialogFragment where TViewModel : MTBaseViewModel
  {
    internal TViewModel ViewModel { get; private set; }

    public BaseDialogFragment(int contentLayoutId) : base(contentLayoutId)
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
