/*
 * Non-generic fragment base that inflates the layout passed to its constructor, injects annotated
 * view fields, and tracks whether a view currently exists. Subclasses register bindings through
 * SaveBinding. OnDestroyView detaches them all before resetting injection, so a later OnCreateView
 * starts with an empty list.
 */
using System.Collections.Generic;

using Android.OS;
using Android.Views;

using AndroidX.Fragment.App;

using GalaSoft.MvvmLight.Helpers;

using LormeBex.Core.IOC;
using LormeBex.Core.Logging;
using LormeBex.Core.ViewModel;

using Serilog;

namespace com.lorvebex.dradedor.Pages
{
  public class BaseFragment : Fragment
  {
    private readonly ILogger _logger;
    private readonly int _contentLayoutId;

    /// <summary>
    /// True from OnCreateView until OnDestroyView, so callers can skip view work while the fragment
    /// has no view.
    /// </summary>
    public bool IsViewCreated { get; private set; }

    public BaseFragment(int contentLayoutId)
    {
      _logger = Log.Logger.ForSource(GetType());
      _contentLayoutId = contentLayoutId;
    }

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
      var view = inflater.Inflate(_contentLayoutId, container, false);
      Cheeseknife.Inject(this, view);

      IsViewCreated = true;

      return view;
    }

    public override void OnDestroyView()
    {
      ClearBindings();
      IsViewCreated = false;
      Cheeseknife.Reset(this);
      base.OnDestroyView();
    }

    private readonly List<Binding> _bindings = new List<Binding>();

    public void SaveBinding(Binding binding)
    {
      _bindings.Add(binding);
    }

    public void ClearBindings()
    {
      foreach (var binding in _bindings)
      {
        binding.Detach();
      }
      _bindings.Clear();
    }

    protected override void Dispose(bool disposing)
    {
      // Logs only whether disposal was explicit, then defers to the base.
      _logger.Verbose("Disposing: {Disposing}", disposing);
      base.Dispose(disposing);
    }
  }
}
