/*
 * Non-generic dialog base that inflates the given layout, injects the annotated view fields, and
 * keeps a list of bindings that subclasses register through SaveBinding. When the view is
 * destroyed the bindings are detached and injection is reset, so a recreated view starts with an
 * empty list.
 */
using System.Collections.Generic;

using Android.OS;
using Android.Views;

using AndroidX.Fragment.App;

using GalaSoft.MvvmLight.Helpers;

using LormeBex.Core.Logging;

using Serilog;

namespace com.lorvebex.dradedor.Pages
{
  public class BaseDialogFragment : DialogFragment
  {
    private readonly int _contentLayoutId;
    private readonly ILogger _logger;
    /// <summary>
    /// Every binding added here is detached and removed in OnDestroyView, while a binding that is
    /// not saved stays attached.
    /// </summary>
    private readonly List<Binding> _bindings = new List<Binding>();

    public BaseDialogFragment(int contentLayoutId)
    { 
      _contentLayoutId = contentLayoutId;
      _logger = Log.Logger.ForSource(GetType());
    }

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
      var view = inflater.Inflate(_contentLayoutId, container, false);
      Cheeseknife.Inject(this, view);

      return view;
    }

    public override void OnDestroyView()
    {
      ClearBindings();
      Cheeseknife.Reset(this);
      base.OnDestroyView();
    }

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
      _logger.Verbose("Disposing: {Disposing}", disposing);
      base.Dispose(disposing);
    }
  }
}
