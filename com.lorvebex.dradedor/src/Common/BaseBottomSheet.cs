/*
 * Base bottom-sheet dialog fragments that inflate a fixed layout, inject its views with
 * Cheeseknife and open fully expanded with animated dismissal. Bindings kept through SaveBinding
 * live as long as the view: OnDestroyView detaches them and resets injection. The generic form
 * resolves and initializes its view model in OnCreate, runs SetupUI and BindViewModel once the
 * view exists, and reports appearing and disappearing on resume and pause. The file also holds a
 * sheet callback that fades the sheet while sliding, and a day view that binds a time-program slot
 * model to its title and slot graph.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.CoordinatorLayout.Widget;
using AndroidX.Core.View;
using AndroidX.Fragment.App;
using AndroidX.ViewPager2.Widget;
using GalaSoft.MvvmLight.Helpers;
using Google.Android.Material.BottomSheet;

using com.lorvebex.dradedor.Pages.Landing.TimeProgram;
using com.lorvebex.dradedor.Services;

using Cheeseknife;
using Microsoft.IdentityModel.Tokens;
using Serilog;

using LormeBex.Core.Common;
using LormeBex.Core.Common.Disposable;
using LormeBex.Core.IOC;
using LormeBex.Core.Logging;
using LormeBex.Core.UI;
using LormeBex.Core.ViewModel;
using LormeBex.Core.ViewModel.Landing.TimeProgram;

using Debug = System.Diagnostics.Debug;

namespace com.lorvebex.dradedor.Common
{
	public class BaseBottomSheet : BottomSheetDialogFragment, IDialogInterfaceOnShowListener
	{
		#region Fields

		private readonly List<Binding> _bindings = new List<Binding>();
		private readonly int _contentLayoutId;
		private readonly ILogger _logger;

		#endregion

		#region Constructors

		public BaseBottomSheet(int contentLayoutId)
		{
			_contentLayoutId = contentLayoutId;
			_logger = Log.Logger.ForSource(GetType());
		}

		#endregion

		#region Overrides

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// attachToRoot is false because the fragment attaches the returned view to its
			// container itself.
			var root = inflater.Inflate(_contentLayoutId, container, false);
			Cheeseknife.Inject(this, root);

			// The dialog is created before OnCreateView is called, so it already exists here.
			var dialog = Dialog as BottomSheetDialog;
			dialog.Behavior.DisableShapeAnimations();

			return root;
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);
			view.SetBackgroundResource(Resource.Drawable.transparent);
		}

		public override void OnDestroyView()
		{
			ClearBindings();
			Cheeseknife.Reset(this);
			base.OnDestroyView();
		}

		protected override void Dispose(bool disposing)
		{
			_logger.Verbose("Disposing: {Disposing}", disposing);
			base.Dispose(disposing);
		}

		#endregion

		#region Public methods

		public override void SetupDialog(Dialog dialog, int style)
		{
			base.SetupDialog(dialog, style);
			var bottomSheetDialog = (BottomSheetDialog)dialog;
			bottomSheetDialog.DismissWithAnimation = true;
			var behavior = bottomSheetDialog.Behavior;
			// SkipCollapsed makes a downward drag from expanded hide the sheet instead of stopping
			// at the collapsed height.
			behavior.SkipCollapsed = true;
			behavior.State = BottomSheetBehavior.StateExpanded;
		}

		/// <summary>
		/// Bindings saved here are detached in OnDestroyView, so they should belong to the current
		/// view.
		/// </summary>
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

		#endregion

		#region From IDialogInterfaceOnShowListener

		public override Dialog OnCreateDialog(Bundle savedInstanceState)
		{
			var dialog = base.OnCreateDialog(savedInstanceState);
			// Registering this as the show listener is what makes OnShow overrides run.
			dialog.SetOnShowListener(this);
			return dialog;
		}

		public virtual void OnShow(IDialogInterface dialog) { }

		#endregion
	}

	public class BaseBottomSheet<TViewModel> : BaseBottomSheet where TViewModel : MTBaseViewModel
	{
		#region Constructors

		public BaseBottomSheet(int contentLayoutId) : base(contentLayoutId) { }

		#endregion

		#region Helpers

		internal TViewModel ViewModel { get; private set; }

		#endregion

		#region Overriding methods

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			ViewModel = Resolver.Resolve<TViewModel>();
			// OnCreate precedes OnCreateView and OnViewCreated, so the view model exists and is
			// initialized before SetupUI and BindViewModel use it.
			ViewModel.Initialize(this.GetParameter(false));
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);
			view.SetBackgroundResource(Resource.Drawable.transparent);

			// Runs after OnCreateView has injected the views, so both hooks can read injected
			// fields.
			SetupUI();
			BindViewModel();
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
		}

		public override void OnResume()
		{
			base.OnResume();

			ViewModel.SendAppearing(this.GetParameter(true));
		}

		public override void OnPause()
		{
			base.OnPause();

			ViewModel.SendDisappearing();
		}

		#endregion

		#region Helpers

		protected virtual void SetupUI() { }
		protected virtual void BindViewModel() { }

		#endregion
	}

	internal class MySheetCallback : BottomSheetBehavior.BottomSheetCallback
	{
#pragma warning disable CS0672 // Member overrides obsolete member
		/// <summary>
		/// Alpha falls as the slide offset rises: an offset of 0.25 gives alpha 0.75, and an offset
		/// of 0 leaves the sheet fully opaque.
		/// </summary>
		public override void OnSlide(View bottomSheet, float slideOffset) => bottomSheet.Alpha = 1 - slideOffset;
#pragma warning restore CS0672 // Member overrides obsolete member

		public override void OnStateChanged(View p0, int newState)
		{
			switch (newState)
			{
				case BottomSheetBehavior.StateExpanded: { break; }
				case BottomSheetBehavior.StateCollapsed: { break; }
				case BottomSheetBehavior.StateDragging: { break; }
				case BottomSheetBehavior.StateHidden: { break; }
				case BottomSheetBehavior.StateSettling: { break; }
			}
		}
	}

	public class TimeProgramDayView : FrameLayout
	{
		[InjectView(Resource.Id.timeProgramView)]
		public TimeProgramView timeProgramView;
		[InjectView(Resource.Id.titleText)]
		public TextView titleText;

		protected readonly CompositeDisposable DisposableBag = new CompositeDisposable();

		public TimeProgramDayView(Context context) : base(context) => Setup();
		public TimeProgramDayView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) => Setup();
		public TimeProgramDayView(Context context, Android.Util.IAttributeSet attrs, int styleDef) : base(context, attrs, styleDef) => Setup();
		/// <summary>
		/// The runtime wrapper constructor skips Setup, so on this path no layout is inflated and
		/// no views are injected.
		/// </summary>
		public TimeProgramDayView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

		void Setup()
		{
			Inflate(Context, Resource.Layout.view_time_program_day, this);
			Cheeseknife.Inject(this, this);
			Clickable = true;
			Focusable = true;
		}

		public void Bind(TimeProgramSlotViewModel viewModel)
		{
			if (viewModel == null)
			{
				return;
			}

			// Empties the bag of bindings from any earlier Bind call before the new ones are
			// added.
			DisposableBag.Clear();

			SaveBinding(new Binding<string, string>(viewModel, () => viewModel.ShortDayName, titleText, () => titleText.Text));
			SaveBinding(new Binding<bool[], bool[]>(viewModel, () => viewModel.Slots).WhenSourceChanges(() =>
			{
				// A null or empty slot array leaves the graph showing its previous slots.
				if (viewModel.Slots.IsNullOrEmpty())
				{
					return;
				}

				timeProgramView.SetSlots(viewModel.Slots);
			}));
		}

		protected IDisposable SaveBinding(Binding binding)
		{
			// Wrapping Detach in a disposable lets the bag end each binding when it is disposed.
			var disposable = LormeBex.Core.Common.Disposable.Disposable.Create(binding.Detach);
			DisposableBag.Add(disposable);
			return disposable;
		}
	}
}
