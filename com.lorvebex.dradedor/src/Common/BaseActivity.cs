/*
 * Base Android activities that inflate an optional layout, inject its views with Cheeseknife, then
 * run the SetupUI and SetupBindings hooks in that order. Bindings handed to SaveBinding are
 * detached, and injected views reset, in OnDestroy. The generic form resolves its view model from
 * the Resolver between the two hooks. It initializes that model either once at creation or on
 * every resume.
 */
using System.Collections.Generic;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using AndroidX.AppCompat.App;
using GalaSoft.MvvmLight.Helpers;
using Xamarin.Essentials;

using com.lorvebex.dradedor.Services;

using Cheeseknife;
using LormeBex.Core.IOC;
using LormeBex.Core.ViewModel;

namespace com.lorvebex.dradedor.Common
{
	public class BaseActivity : AppCompatActivity
	{
		#region Fields

		readonly int? _contentLayoutId;
		readonly List<Binding> _bindings = new List<Binding>();

		#endregion

		#region Constructors

		public BaseActivity(int? contentLayoutId = null)
		{
			_contentLayoutId = contentLayoutId;
		}

		#endregion

		#region Activity methods

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			// A null id skips inflation and view injection; PostCreate still runs.
			if (_contentLayoutId != null)
			{
				SetContentView(_contentLayoutId.Value);
			}
			PostCreate();
		}

		public override void SetContentView(int layoutResID)
		{
			base.SetContentView(layoutResID);
			// Injecting after every content change keeps Cheeseknife fields pointing at the views
			// of the current layout.
			Cheeseknife.Inject(this);
		}

		protected virtual void PostCreate()
		{
			SetupUI();
			SetupBindings();
		}

		protected override void OnDestroy()
		{
			ClearBindings();
			Cheeseknife.Reset(this);
			base.OnDestroy();
		}

		public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
		{
			// Xamarin.Essentials must see the result for its pending permission requests to
			// complete.
			Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

			base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
		}

		#endregion

		#region Binding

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

		#region Helpers

		protected virtual void SetupUI() { }
		protected virtual void SetupBindings() { }

		#endregion

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
	}

	public class BaseActivity<TViewModel> : BaseActivity where TViewModel : MTBaseViewModel
	{
		#region Helpers

		protected TViewModel ViewModel { get; private set; }

		#endregion

		#region Constructors

		bool initOnlyOnLoad = true;
		/// <summary>
		/// With initOnlyOnLoad true the view model is initialized once in PostCreate; with false it
		/// is initialized in OnResume instead, again on every return to the foreground.
		/// </summary>
		public BaseActivity(int? contentLayoutId = null, bool initOnlyOnLoad = true) : base(contentLayoutId)
		{
			this.initOnlyOnLoad = initOnlyOnLoad;
		}

		#endregion

		protected override void OnResume()
		{
			base.OnResume();

			if (initOnlyOnLoad == false)
			{
				ViewModel.Initialize(null);
			}
		}

		protected override void OnDestroy()
		{
			ViewModel = null;
			base.OnDestroy();
		}

		protected override void PostCreate()
		{
			SetupUI();
			// Resolved after SetupUI, so SetupUI must not touch ViewModel; SetupBindings can,
			// since it runs after.
			ViewModel = Resolver.Resolve<TViewModel>();
			if (initOnlyOnLoad == true)
			{
				ViewModel.Initialize(null);
			}
			SetupBindings();
		}
	}
}
