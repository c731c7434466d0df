/*
 * Drives the energy tab: a local chart page in a WebView, a swipeable carousel of heating loops,
 * and boiler and smart energy cards whose look depends on the building's contract. OnViewCreated
 * sets the texts, then binds view model properties (Building, the loading flags, HeatingLoops) to
 * card visibility, fade animations and the carousel adapter. The WebView loads index.html;
 * ConfigureChart calls createChart and only then starts plotting each new Chart with plotData. The
 * page calls back through the "Android" JavaScript object into ToggleInterval and ShowInfo, which
 * run view model commands on the main thread. OnResume and OnPause tell the view model the tab
 * appeared or disappeared.
 */
using System;
using System.Globalization;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.CardView.Widget;
using AndroidX.Core.Text;
using GalaSoft.MvvmLight.Helpers;
using Google.Android.Material.ProgressIndicator;
using Google.Android.Material.SwitchMaterial;
using Google.Android.Material.Tabs;
using AndroidX.ViewPager2.Widget;
using Android.Graphics.Drawables;
using com.lorvebex.dradedor.Common;
using com.lorvebex.dradedor.Utils;
using Microsoft.AppCenter.Crashes;
using LormeBex.Core.Common;
using LormeBex.Core.Localization;
using LormeBex.Core.Model;
using LormeBex.Core.Service.Api.Request;
using LormeBex.Core.Service.Api.Response;
using LormeBex.Core.ViewModel.Energy;
using Xamarin.Essentials;
using AndroidX.RecyclerView.Widget;
using Java.Interop;


namespace com.lorvebex.dradedor.Pages.Landing.Energy
{
    /// <summary>
    /// Also serves as the TabLayoutMediator strategy for the carousel indicator; OnConfigureTab is
    /// empty, so each tab gets no text or icon.
    /// </summary>
    class EnergyTabFragment : BaseFragment, ILocalizable, TabLayoutMediator.ITabConfigurationStrategy
    {
        [InjectView(Resource.Id.energySwitch)] SwitchMaterial energySwitch;
        [InjectView(Resource.Id.scrollableHost)] NestedScrollableHost scrollableHost;
        [InjectView(Resource.Id.boilerSwitch)] SwitchMaterial boilerSwitch;
        [InjectView(Resource.Id.chartCard)] FrameLayout chartCard;
        [InjectView(Resource.Id.webView)] WebView webView;

        [InjectView(Resource.Id.boilerCard)] CardView boilerCard = null;
        [InjectView(Resource.Id.boilerTitle)] TextView boilerTitle = null;
        [InjectView(Resource.Id.boilerSubtitle)] TextView boilerSubtitle = null;
        [InjectView(Resource.Id.energyCard)] CardView energyCard = null;
        [InjectView(Resource.Id.houseCard)] CardView houseCard = null;
        [InjectView(Resource.Id.energyTitle)] TextView energyTitle = null;
        [InjectView(Resource.Id.energySubtitle)] TextView energySubtitle = null;
        [InjectView(Resource.Id.upgradeButton)] Button upgradeButton = null;
        [InjectView(Resource.Id.chartProgressIndicator)] CircularProgressIndicator chartProgressIndicator;
        [InjectView(Resource.Id.carouselViewPager)] ViewPager2 carouselViewPager;
        [InjectView(Resource.Id.indicatorTabLayout)] TabLayout indicatorTabLayout;
        [InjectView(Resource.Id.heatingLoopProgressIndicator)] CircularProgressIndicator heatingLoopProgressIndicator;
        [InjectView(Resource.Id.houseParentView)] View houseParentView;

        /// <summary>
        /// Kept in a field so the same instance can be unregistered before re-registering in
        /// OnViewCreated and again in OnDestroyView.
        /// </summary>
        PageChangeCallback pageChangeCallback;
        readonly EnergyTabViewModel tabViewModel;

        /// <summary>
        /// Single gate for the contract-dependent UI: card alpha, switch and chart host
        /// clickability, and chart host clickability after loading ends.
        /// </summary>
        bool HasContractOrLegacySmartGuard => tabViewModel.Building.HasContract ||
                                     tabViewModel.Building.IsLegacySmartGuardDevice;

        public EnergyTabFragment(EnergyTabViewModel tabViewModel) : base(Resource.Layout.fragment_energy)
        {
            this.tabViewModel = tabViewModel;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Paired with SendDisappearing in OnPause, so the view model sees one appear/disappear
            // cycle per resume/pause.
            tabViewModel.SendAppearing(default);
        }

        public override void OnPause()
        {
            base.OnPause();
            tabViewModel.SendDisappearing();
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            try
            {
                // Null-safe chain: a missing view model or building leaves the house card visible.
                if (tabViewModel?.Building?.HasSmartComfort == true)
                    houseCard?.SetIsVisible(false);

                // Puts the chart into its loading look at once, before the IsLoadingChart binding
                // has reported anything.
                StartAnimatingChartProgress();

                boilerTitle.Text = Strings.EnergyBoilerTitle;
                boilerSubtitle.TextFormatted = HtmlCompat.FromHtml(Strings.EnergyBoilerSubtitle, HtmlCompat.FromHtmlModeCompact);

                energyTitle.Text = Strings.EnergySmartEnergyTitle;
                energySubtitle.TextFormatted = HtmlCompat.FromHtml(Strings.EnergySmartEnergySubtitle, HtmlCompat.FromHtmlModeCompact);
                
                upgradeButton.Text = Strings.EnergyUpgradeToSmartEnergyButton;

                chartProgressIndicator.Visibility = ViewStates.Visible;
                // Visible but transparent, so the indicator can be faded in by alpha animations
                // rather than popping in.
                chartProgressIndicator.Alpha = 0;
                // Hidden until the Building binding runs ConfigureViewsBasedOnContract and decides
                // from contract and ownership.
                upgradeButton?.SetIsVisible(false);
                if (tabViewModel != null)
                    upgradeButton?.SetCommand(tabViewModel.UpgradeButtonCommand);
                
                webView.Alpha = 1;
                webView.Visibility = ViewStates.Visible;

                if (tabViewModel != null)
                {
                    SaveBinding(this.SetBinding(() => tabViewModel.Building)
                        .WhenSourceChanges(() =>
                        {
                            // With contract or legacy device both cards are hidden here; without
                            // one, ConfigureViewsBasedOnContract hides them, so after a Building
                            // change they are hidden in both cases and only their alpha still
                            // differs.
                            if (HasContractOrLegacySmartGuard)
                            {
                                energyCard?.SetIsVisible(false);
                                boilerCard?.SetIsVisible(false);
                            }
                            
                            ConfigureViewsBasedOnContract(HasContractOrLegacySmartGuard, tabViewModel.Building.IsOwner);
                        }));

                    SaveBinding(this.SetBinding(() => tabViewModel.IsLoadingChart)
                        .WhenSourceChanges(() =>
                        {
                            if (tabViewModel.IsLoadingChart)
                                StartAnimatingChartProgress();
                            else
                                StopAnimatingChartProgress();

                        }));

                    SaveBinding(this.SetBinding(() => tabViewModel.IsLoadingHeatingLoops)
                        .WhenSourceChanges(() =>
                        {
                            if (tabViewModel.IsLoadingHeatingLoops)
                                StartAnimatingHeatingLoopProgress();
                            else
                                StopAnimatingHeatingLoopProgress();
                        }));

                    SaveBinding(this.SetBinding(() => tabViewModel.IsLoadingInBackground)
                        .WhenSourceChanges(() =>
                        {
                            // Only a resumed tab touches the activity's outer progress bar, so a
                            // tab that is not in front leaves it alone.
                            if (!IsResumed) return;
                            // Looked up on the activity each time because the bar lives outside
                            // this fragment's layout.
                            var progressbar = RequireActivity().FindViewById<CircularProgressIndicator>(Resource.Id.progressbar_outer);
                            if (tabViewModel.IsLoadingInBackground)
                            {
                                progressbar?.SetIsVisible(true);
                            }
                            else
                            {
                                progressbar?.SetIsVisible(false);
                            }
                        }));

                    SaveBinding(this.SetBinding(() => tabViewModel.HeatingLoops)
                        .WhenSourceChanges(async () =>
                        {
                            // A null or empty list keeps the previous adapter and indicator tabs
                            // as they were.
                            if (tabViewModel.HeatingLoops.IsNullOrEmpty()) return;

                            indicatorTabLayout.SetIsVisible(tabViewModel.HasMultipleLoops);

                            // A fresh adapter is built on every list change, with the two methods
                            // below as its bind and create callbacks.
                            carouselViewPager.Adapter = tabViewModel.HeatingLoops.GetRecyclerAdapter(
                                onBindViewHolder: BindHeatingLoopViewHolder,
                                onCreateViewHolder: CreateHeatingLoopViewHolder);

                            // Arguments after the views are autoRefresh and smoothScroll; passing
                            // this makes OnConfigureTab the per-tab strategy. A new mediator is
                            // attached on each list change.
                            var tabLayoutMediator = new TabLayoutMediator(indicatorTabLayout, carouselViewPager, true, true, this);
                            tabLayoutMediator.Attach();
                        }));
                }

                // Unregistering first keeps a repeated OnViewCreated from leaving an older
                // callback attached; on the first run the field is still null.
                carouselViewPager?.UnregisterOnPageChangeCallback(pageChangeCallback);
                pageChangeCallback = new PageChangeCallback(OnHeatingLoopSelected, OnHeatingLoopScrolled);
                carouselViewPager?.RegisterOnPageChangeCallback(pageChangeCallback);

                webView.SetBackgroundColor(Color.Transparent);
                // ConfigureChart is handed to the client; it calls createChart, which index.html
                // must have defined when it runs.
                webView.SetWebViewClient(new LoadableWebViewClient(null, ConfigureChart));
                // Scale 1 together with overview mode and wide viewport lets the page lay itself
                // out to the view's width.
                webView.SetInitialScale(1);
                webView.Settings.JavaScriptEnabled = true;
                webView.Settings.LoadWithOverviewMode = true;
                webView.Settings.UseWideViewPort = true;
                webView.Settings.SetAppCacheEnabled(true);
                // CacheElseNetwork serves cached resources even when expired and only goes to the
                // network when nothing is cached.
                webView.Settings.CacheMode = global::Android.Webkit.CacheModes.CacheElseNetwork;
                // Exposes this fragment to page script as window.Android; only members marked
                // JavascriptInterface and Export (ToggleInterval, ShowInfo) are callable.
                webView.AddJavascriptInterface(this, "Android");
                webView.LoadUrl("file:///android_asset/Graph/index.html");
            }
            catch (Exception e)
            {
                // Any failure during setup is reported to App Center and swallowed, which leaves
                // the remaining steps after the failing line undone.
                Crashes.TrackError(e);
            }
        }

        public override void OnDestroyView()
        {
            carouselViewPager?.UnregisterOnPageChangeCallback(pageChangeCallback);
            base.OnDestroyView();
        }

        void OnHeatingLoopScrolled(int position)
        {
        }

        /// <summary>
        /// Forwards the settled page index so the view model knows which heating loop is current.
        /// </summary>
        void OnHeatingLoopSelected(int index)
        {
            tabViewModel.SetCurrentHeatingLoopPage(index);
        }

        void BindHeatingLoopViewHolder(RecyclerView.ViewHolder viewHolder, HeatingLoopInfo heatingLoop, int index)
        {
            var name = viewHolder.ItemView.FindViewById<TextView>(Resource.Id.titleTextView);
            var outsideTempTextView = viewHolder.ItemView.FindViewById<TextView>(Resource.Id.outsideTempTextView);
            var returnTempTextView = viewHolder.ItemView.FindViewById<TextView>(Resource.Id.returnTempTextView);
            var warmWaterTextView = viewHolder.ItemView.FindViewById<TextView>(Resource.Id.warmWaterTextView);
            var lineGroup = viewHolder.ItemView.FindViewById<ImageView>(Resource.Id.lineGroup);
            var statusImageView = viewHolder.ItemView.FindViewById<ImageView>(Resource.Id.statusImageView);

            name.Text = heatingLoop.Name;
            warmWaterTextView.Text = heatingLoop.WarmWaterTemperature;
            outsideTempTextView.Text = heatingLoop.OutsideTemperature;
            returnTempTextView.Text = heatingLoop.ReturnTemperature;

            // Ok and Warning show the temperatures and lines and differ only in icon; Error hides
            // them behind a grey cross. Any other status has no case, so a recycled holder keeps
            // whatever the previous item set.
            switch (heatingLoop.Status)
            {
                case DeviceStatus.Ok:
                    warmWaterTextView.SetIsVisible(true);
                    outsideTempTextView.SetIsVisible(true);
                    returnTempTextView.SetIsVisible(true);
                    lineGroup.SetIsVisible(true);
                    statusImageView.SetImageDrawable(Context.GetDrawable(Resource.Drawable.ic_check));
                    break;
                case DeviceStatus.Error:
                    warmWaterTextView.SetIsVisible(false);
                    outsideTempTextView.SetIsVisible(false);
                    returnTempTextView.SetIsVisible(false);
                    lineGroup.SetIsVisible(false);
                    statusImageView.SetImageDrawable(Context.GetDrawable(Resource.Drawable.ic_grey_cross));
                    break;
                case DeviceStatus.Warning:
                    warmWaterTextView.SetIsVisible(true);
                    outsideTempTextView.SetIsVisible(true);
                    returnTempTextView.SetIsVisible(true);
                    lineGroup.SetIsVisible(true);
                    statusImageView.SetImageDrawable(Context.GetDrawable(Resource.Drawable.ic_info));
                    break;
            }
        }

        RecyclerView.ViewHolder CreateHeatingLoopViewHolder(ViewGroup parent, int viewType)
        {
            var view = parent.Inflate(Resource.Layout.view_item_heating_loop);
            return new HeatingLoopViewHolder(view);
        }
     
        void StartAnimatingHeatingLoopProgress()
        {
            // Dims the house to 35% over 700 ms while the indicator fades in; SetListener(null)
            // clears a listener left on the view's shared animator.
            houseParentView.Animate().Alpha(0.35f).SetDuration(700).SetListener(null);
            heatingLoopProgressIndicator.Show();
            heatingLoopProgressIndicator.Animate().Alpha(1).SetDuration(700);
        }

        void StopAnimatingHeatingLoopProgress()
        {
            if (houseParentView != null)
            {
                houseParentView?.Animate().Alpha(1).SetDuration(700).SetListener(null);
            }

            if (heatingLoopProgressIndicator != null)
            {
                // Hide runs in the end action, so the indicator first fades to 0 over 700 ms and
                // is only then removed.
                heatingLoopProgressIndicator
                    ?.Animate().Alpha(0).SetDuration(700)
                    .WithEndAction(new Java.Lang.Runnable(() =>
                    {
                        heatingLoopProgressIndicator?.Hide();
                    }));
            }
        }

        void StartAnimatingChartProgress()
        {
            // Chart host stops taking clicks while the chart loads; StopAnimatingChartProgress
            // restores it.
            scrollableHost.Clickable = false;
            webView.Animate()?.Alpha(0.35f).SetDuration(700).SetListener(null);
            chartProgressIndicator.Show();
            chartProgressIndicator.Animate()?.Alpha(1).SetDuration(700);
        }

        void StopAnimatingChartProgress()
        {
            if (webView != null)
            {
                webView?.Animate()?.Alpha(1).SetDuration(700).SetListener(null);
            }
            if (chartProgressIndicator != null)
            {
                chartProgressIndicator
                    ?.Animate()?.Alpha(0).SetDuration(700)
                    .WithEndAction(new Java.Lang.Runnable(() =>
                    {
                        chartProgressIndicator?.Hide();
                        // Clickability returns only after the fade-out, and only with a contract
                        // or legacy device.
                        if (scrollableHost != null)
                            scrollableHost.Clickable = HasContractOrLegacySmartGuard;
                    }));
            }
        }

        /// <summary>
        /// Localized labels are pasted straight into the script text; months are passed as the
        /// numbers 1 to 12.
        /// </summary>
        void ConfigureChart()
        {
            var script = @"
createChart({
    title: """ + Strings.EnergyChartTitle + @""",
    year: '" + Strings.EnergyChartYear + @"',
    month: '" + Strings.EnergyChartMonth + @"',
    week: '" + Strings.EnergyChartWeek + @"',
    day: '" + Strings.EnergyChartDay + @"',
    shortDays: ['" + Strings.SundayShort + "', '" + Strings.MondayShort + "', '" + Strings.TuesdayShort + "', '" + Strings.WednesdayShort + "', '" + Strings.ThursdayShort + "', '" + Strings.FridayShort + "', '" + Strings.SaturdayShort + @"'],
    shortMonths: ['1', '2', '3', '4', '5', '6', '7', '8', '9', '10', '11', '12'],
})
";

            // The Chart binding is created inside createChart's callback, so plotData can never be
            // evaluated before the chart exists.
            webView?.EvaluateJavascript(script, new JsCallback((_) =>
            {
                SaveBinding(this.SetBinding(() => tabViewModel.Chart)
                    .WhenSourceChanges(() =>
                    {
                        if (tabViewModel.Chart == null) return;

                        // The three data values are inserted unquoted and must already be script
                        // literals such as arrays; only Interval is wrapped in quotes.
                        var plotScript =
                            $"plotData({tabViewModel.Chart.ReturnTempData}, {tabViewModel.Chart.OutsideTempData}, {tabViewModel.Chart.WarmWaterData}, '{tabViewModel.Chart.Interval}')";
                        webView?.EvaluateJavascript(plotScript, new JsCallback(ShowWebview));
                    }));
            }));
        }

        void ConfigureViewsBasedOnContract(bool hasContract, bool isOwner)
        {
            // Full opacity with a contract, 35% without; applied to energy, boiler and chart cards
            // over 700 ms.
            var contractAlpha = hasContract ? 1 : 0.35f;

            if (!hasContract)
            {
                energyCard.SetIsVisible(false);
                boilerCard.SetIsVisible(false);
            }

            energyCard.Animate().Alpha(contractAlpha).SetDuration(700).SetListener(null);
            boilerCard.Animate().Alpha(contractAlpha).SetDuration(700).SetListener(null);
            chartCard.Animate().Alpha(contractAlpha).SetDuration(700).SetListener(null);

            // Without a contract the button is shown; with one it is hidden.
            upgradeButton.SetIsVisible(!hasContract);
            if (!hasContract && isOwner)
                upgradeButton.SetIsVisible(true);

            // Switches and chart host take clicks only with a contract, so the dimmed cards stay
            // inert.
            energySwitch.Clickable = hasContract;
            boilerSwitch.Clickable = hasContract;
            scrollableHost.Clickable = hasContract;
        }

        void ShowWebview(object value)
        {
        }

        /// <summary>
        /// Called by page script on a WebView thread, hence the hop to the main thread before
        /// touching the view model.
        /// </summary>
        [global::Android.Webkit.JavascriptInterface]
        [Export]
        public void ToggleInterval(string interval)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // The interval string must exactly match a ChartInterval name; Enum.Parse is
                // case-sensitive and throws on anything else.
                tabViewModel.LoadChartCommand.Execute(Enum.Parse<ChartInterval>(interval));
            });
        }

        [global::Android.Webkit.JavascriptInterface]
        [Export]
        public void ShowInfo()
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                tabViewModel.InfoButtonCommand.Execute(null);
            });
        }

        /// <summary>
        /// Re-applies the same texts as OnViewCreated and relabels the existing chart; the culture
        /// is passed as a two-letter code, for example "de" under a German culture.
        /// </summary>
        public void Localize()
        {
            boilerTitle.Text = Strings.EnergyBoilerTitle;
            boilerSubtitle.TextFormatted = HtmlCompat.FromHtml(Strings.EnergyBoilerSubtitle, HtmlCompat.FromHtmlModeCompact);
            
            energyTitle.Text = Strings.EnergySmartEnergyTitle;
            energySubtitle.TextFormatted = HtmlCompat.FromHtml(Strings.EnergySmartEnergySubtitle, HtmlCompat.FromHtmlModeCompact);
            
            upgradeButton.Text = Strings.EnergyUpgradeToSmartEnergyButton;

            var script = @"
                localizeChart({
                    title: '" + Strings.EnergyChartTitle + @"',
                    year: '" + Strings.EnergyChartYear + @"',
                    month: '" + Strings.EnergyChartMonth + @"',
                    week: '" + Strings.EnergyChartWeek + @"',
                    day: '" + Strings.EnergyChartDay + @"',
                    culture: '" + CultureInfo.CurrentCulture.TwoLetterISOLanguageName + @"',
                })";

            webView?.EvaluateJavascript(script, null);
        }


        public void OnConfigureTab(TabLayout.Tab p0, int p1)
        {

        }
    }

    /// <summary>
    /// Adapts an Action to IValueCallback so EvaluateJavascript can report the script's result
    /// value; a null action makes the result ignored.
    /// </summary>
    class JsCallback : Java.Lang.Object, IValueCallback
    {
        readonly Action<Java.Lang.Object> callback;

        public JsCallback(Action<Java.Lang.Object> callback)
        {
            this.callback = callback;
        }

        public void OnReceiveValue(Java.Lang.Object value)
        {
            callback?.Invoke(value);
        }
    }

    /// <summary>
    /// OnTouch returns true, so every touch is consumed and never reaches the view's own handling;
    /// OnClick does nothing.
    /// </summary>
    class PreventTouchListener : Java.Lang.Object, View.IOnTouchListener, View.IOnClickListener
    {
        public void OnClick(View v)
        {

        }

        public bool OnTouch(View v, MotionEvent e)
        {
            return true;
        }
    }
}
