using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FluentResults;
using GalaSoft.MvvmLight;
using LormeBex.Core.IOC;
using LormeBex.Core.Localization;
using LormeBex.Core.Logging;
using LormeBex.Core.Repository;
using LormeBex.Core.Service;
using Refit;
using Serilog;
using Xamarin.Essentials;
using Resolver = LormeBex.Core.IOC.Resolver;

namespace LormeBex.Core.ViewModel
{
    /// <summary>
    /// Keeps all members for the platform linker, which could otherwise strip members used only
    /// through binding.
    /// </summary>
    [Preserve(AllMembers = true)]
    public abstract class MTBaseViewModel : ViewModelBase
    {
        #region private fields

        protected readonly IMTNavigationService Nav;

        protected readonly IHudService Hud;

        protected readonly ILogger Logger;

        private bool _isBusy;
        #endregion

        #region properties

        public object NavigationParam { get; set; }

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                // The setter always posts to the main thread, so the reads in RunSafe can still
                // see the old value. Two calls in quick succession may therefore both pass the
                // busy check.
                MainThread.BeginInvokeOnMainThread(() => { Set(ref _isBusy, value); });
            }
        }
        #endregion

        #region constructors

        public MTBaseViewModel(IMTNavigationService navigationService, IHudService hudService)
            : base()
        {
            Logger = Serilog.Log.Logger.ForSource(GetType());
            Nav = navigationService;
            Hud = hudService;

            Logger.Verbose("Created");
        }

        #endregion

        #region public methods

        /// <summary>
        /// For sending from app base, shouldn't be called directly so as to 
        /// not mess up events - only app should call it
        /// </summary>
        public void SendDisappearing()
        {
            Logger.Verbose("Dissapearing");
            OnDisappearing();
        }

        /// <summary>
        /// For sending from app base, shouldn't be called directly so as to 
        /// not mess up events - only app should call it
        /// </summary>
        /// <param name="navParam"></param>
        public void SendAppearing(object navParam)
        {
            // Stored before OnAppearing so overrides can read the current parameter.
            NavigationParam = navParam; // set nav param

            Logger.Verbose("Appearing with {NavigationParam}", NavigationParam);
            OnAppearing();
        }

        /// <summary>
        /// For sending from app base, shouldn't be called directly so as to 
        /// not mess up events - only app should call it
        /// </summary>
        public void SendOnForeground()
        {
            Logger.Verbose("Appearing from foreground");
            OnForeground();
        }
        
        /// <summary>
        /// For sending from app base, shouldn't be called directly so as to 
        /// not mess up events - only app should call it.
        /// Follow up on <see cref="SendAppearing"/> only called once
        /// </summary>
        /// <param name="navParam"></param>
        public void Initialize(object navParam)
        {
            NavigationParam = navParam;

            Logger.Verbose("Initializing with {NavigationParam}", NavigationParam);
            Init();
        }
        
        #endregion

        #region protected methods

        protected virtual void Init()
        {
        }

        protected virtual void OnAppearing()
        {
        }

        protected virtual void OnForeground()
        {
        }

        protected virtual void OnDisappearing()
        {
        }

        /// <summary>
        /// Runs the task with an optional loading overlay. Returns default(T) if another RunSafe is
        /// busy or the task throws; callers treat null as failure.
        /// </summary>
        internal async Task<T> RunSafe<T>(Func<Task<T>> task, bool showLoading = true, string loadingMessage = null)
        {
            // Checked before the try, so the finally block does not clear IsBusy or hide the
            // overlay of the RunSafe that is running.
            if (IsBusy)
            {
                return default(T);
            }
            try
            {
                IsBusy = true;
                if (showLoading)
                {
                    Hud.ShowLoading(loadingMessage ?? Strings.Loading);
                }
                // Runs the delegate on a thread-pool thread, so its synchronous part leaves the
                // caller's thread.
                return await Task.Run(task);
            }
            catch (Exception e)
            {
                //for the sake of simplicity there's no retry logic here, just return default value -> null
                IsBusy = false;
                
                if (showLoading)
                {
                    Hud.HideLoading();
                }

                // The exception is not rethrown; callers see only the default result.
                HandleError(e);
            }
            finally
            {
                IsBusy = false;
                if (showLoading)
                {
                    Hud.HideLoading();
                }
            }
            return default(T);
        }

        /// <summary>
        /// Receives a task that is already running, so the busy check cannot stop the work, only
        /// the wait on it and the overlay.
        /// </summary>
        internal async Task RunSafe(Task task, bool showLoading = true, string loadinMessage = null)
        {
            if (IsBusy)
            {

                return;
            }
            try
            {
                IsBusy = true;
                if (showLoading)
                {
                    Hud.ShowLoading(loadinMessage ?? Strings.Loading);
                }
                // The busy check exits before this point, so the passed task is not awaited and
                // its exceptions go unobserved.
                await task;
            }
            catch (Exception e)
            {
                IsBusy = false;
                
                if (showLoading)
                {
                    Hud.HideLoading();
                }
                
                HandleError(e);
            }
            finally
            {
                IsBusy = false;
                if (showLoading)
                {
                    Hud.HideLoading();
                }
            }
        }

        private void HandleError(List<Error> errors)
        {
            App.Instance.TrackError(errors);
        }
        
        /// <summary>
        /// Logs and reports every exception. Only HTTP 401 from Refit also clears the session and
        /// returns to onboarding.
        /// </summary>
        public virtual async void HandleError(Exception e)
        {
            Logger.Error(e, "Handled exception received"); 
            Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
            
            //for now let the user know
            if (e is ApiException apiEx && apiEx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                await Hud.ShowError(Strings.TokenExpiredDialogMessage, Strings.TokenExpiredDialogTitle,
                    Strings.Ok);

                var cacheProvider = Resolver.Resolve<ICacheProvider>();
                var userRepo = Resolver.Resolve<IUserRepository>();

                // Order matches LogoutTask: clear the cache, then sign out, then navigate.
                await cacheProvider.ClearAll();
                await userRepo.SignOutAsync();
                
                Nav.NavigateTo("OnboardingPageKey", true);
            }
        }
        
        protected Task AlertAsync(Exception ex)
        {
            Logger.Error(ex, "Alert exception");
            
            return Hud.ShowError(ex, Strings.Error, Strings.Ok);
        }

        protected Task AlertAsync(string text)
        {
            Logger.Error(text);
            
            return Hud.ShowError(text, Strings.Error, Strings.Ok);
        }
        #endregion
    }
}
