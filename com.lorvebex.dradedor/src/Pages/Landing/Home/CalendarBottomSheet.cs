/*
 * Shows a bottom-sheet calendar where the user either acts immediately or schedules a single end
 * date or a start-to-end range, then reports the choice to the view model. BindViewModel waits for
 * the view model to load, copies its flags and any still-running schedule into static fields, and
 * wires the calendar's day binder, month header binder and scroll listener. Those static fields
 * are the one selection state shared by the sheet and its nested classes. DayViewContainer changes
 * them on taps, DayBinder reads them to paint each day, and OnDayClicked redraws the calendar and
 * gates the Activate button. LoadCalendar rebuilds the visible month range whenever the mode radio
 * buttons change.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using Com.Kizitonwose.Calendarview;
using Com.Kizitonwose.Calendarview.Model;
using Com.Kizitonwose.Calendarview.UI;
using GalaSoft.MvvmLight.Helpers;
using Java.Util;
using Kotlin.Jvm.Functions;
using com.lorvebex.dradedor.Common;
using com.lorvebex.dradedor.Utils;
using LormeBex.Core.Common;
using LormeBex.Core.Localization;
using LormeBex.Core.ViewModel.Landing.Home;
using Org.Threeten.BP;
using Org.Threeten.BP.Format;
using Google.Android.Material.Button;
using Strings = LormeBex.Core.Localization.Strings;
using MaterialTextView = Google.Android.Material.TextView.MaterialTextView;
using DayOfWeek = Org.Threeten.BP.DayOfWeek;
using CalendarView = Com.Kizitonwose.Calendarview.CalendarView;

namespace com.lorvebex.dradedor.Pages.Landing.Home
{
    /// <summary>
    /// Also listens for the calendar's first global layout, so day cell sizes can be set once the
    /// view has a measured width.
    /// </summary>
    public class CalendarBottomSheet : BaseBottomSheet<CalendarViewModel>, ViewTreeObserver.IOnGlobalLayoutListener
    {

        /// <summary>
        /// The selection state is static so that the nested DayViewContainer and DayBinder, which
        /// hold no reference to the sheet, can read and change it. It therefore belongs to the
        /// class rather than to one open sheet, and BindViewModel resets all five fields on each
        /// bind.
        /// </summary>
        public static bool IsScheduled = false;
        static bool isRangeable = false;

        /// <summary>
        /// Refreshed in BindViewModel. Taps on days before this date are ignored, and such days are
        /// painted as not selectable.
        /// </summary>
        static LocalDate Today = LocalDate.Now();
        static LocalDate StartDate = null;
        static LocalDate EndDate = null;

        public CalendarBottomSheet() : base(Resource.Layout.fragment_calendar_bottom_sheet) { }

        public override int Theme => Resource.Style.CalendarBottomSheetTheme;

        public const string TAG = nameof(CalendarBottomSheet);

        [InjectView(Resource.Id.calendarView)]
        private CalendarView calendarView;

        [InjectView(Resource.Id.prevMonthNav)]
        private ImageView prevMonthNav;

        [InjectView(Resource.Id.nextMonthNav)]
        private ImageView nextMonthNav;

        [InjectView(Resource.Id.txtMonthYear)]
        private MaterialTextView txtMonthYear;

        [InjectView(Resource.Id.btnClose)]
        private MaterialButton btnClose;

        [InjectView(Resource.Id.modeSelectionGroup)]
        private RadioGroup modeSelectionGroup;

        [InjectView(Resource.Id.rdImmediately)]
        private RadioButton rdImmediately;

        [InjectView(Resource.Id.rdScheduled)]
        private RadioButton rdScheduled;

        [InjectView(Resource.Id.btnActivate)]
        private MaterialButton btnActivate;

        [InjectView(Resource.Id.txtTitle)]
        private MaterialTextView txtTitle;

        [InjectView(Resource.Id.txtInfo)]
        private MaterialTextView txtInfo;

        [InjectView(Resource.Id.txtHeader)]
        private MaterialTextView txtHeader;

        [InjectView(Resource.Id.navHeader)]
        private View navHeader;

        /// <summary>
        /// Set once when the sheet is constructed; LoadCalendar uses it as the first month in both
        /// modes.
        /// </summary>
        YearMonth currentMont = YearMonth.Now();
        public bool InChangeState = false;
        DayOfWeek[] daysOfWeek = null;
        /// <summary>
        /// Set only by OnActivate, so OnDismiss can tell an activation from any other way of
        /// closing and skip the reset callback.
        /// </summary>
        bool closeOnActivate = false;

        protected override void BindViewModel()
        {
            base.BindViewModel();

            // Clears the static selection left by any earlier sheet before the view model's values
            // are applied.
            isRangeable = false;
            IsScheduled = false;
            Today = LocalDate.Now();
            StartDate = null;
            EndDate = null;

            // Computed before the binding callback runs, because LoadCalendar and MonthBinder both
            // read this array.
            daysOfWeek = DaysOfWeekFromLocale();

            // The callback runs when IsLoaded changes. A false value is ignored, so all calendar
            // setup waits until the view model has its data.
            SaveBinding(this.SetBinding(() => this.ViewModel.IsLoaded).WhenSourceChanges(() =>
            {
                if (!ViewModel.IsLoaded)
                {
                    return;
                }

                isRangeable = ViewModel.EnableRangeSelection;
                InChangeState = ViewModel.IsInChangeState;
                
                DateTime endDate = ViewModel.EndDate;
                // Timestamps are compared including the time of day, so an existing schedule
                // counts only if its end is not yet past. An end at midnight of the current day
                // already fails this test once that day has started.
                if (endDate >= DateTime.Now)
                {
                    DateTime startDate = ViewModel.StartDate;
                    InChangeState = true;
                    IsScheduled = true;
                    // Only year, month and day are carried over; the time part of the view model's
                    // dates is dropped.
                    StartDate = LocalDate.Of(startDate.Year, startDate.Month, startDate.Day);
                    EndDate = LocalDate.Of(endDate.Year, endDate.Month, endDate.Day);
                }

                // Without range selection the start is today even if a loaded schedule had another
                // start date, so only the end date is chosen by tapping.
                if (!isRangeable)
                {
                    StartDate = Today;
                }

                // A loaded schedule forces InChangeState to true above, so the button then shows
                // the change label.
                this.btnActivate.Text = InChangeState ? Strings.CalendarButtonChange : Strings.CalendarButtonActivate;
                if (IsScheduled)
                {
                    modeSelectionGroup.Check(Resource.Id.rdScheduled);
                }

                LoadCalendar();
                OnDayClicked();

                // OnDayClicked just enabled Activate because both loaded dates are set. It is
                // disabled again here, so it stays off until a day tap calls OnDayClicked once
                // more.
                if (IsScheduled)
                {
                    btnActivate.Enabled = false;
                    btnActivate.Alpha = 0.5f;
                }

                // Taps inside DayViewContainer reach OnDayClicked through this delegate, since the
                // container itself only changes the static dates.
                calendarView.DayBinder = new DayBinder(OnDayClicked);

                // Weekday labels take their enabled state from txtMonthYear, which LoadCalendar
                // enables only in scheduled mode.
                calendarView.MonthHeaderBinder = new MonthBinder(daysOfWeek, () =>
                txtMonthYear.Enabled);

                calendarView.MonthScrollListener = new Function1Impl<CalendarMonth>(month =>
                {
                    // The month is turned into its name in the app culture followed by the year.
                    // This relies on DateTime.Parse reading the ISO year-month text produced by
                    // YearMonth.ToString.
                    var monthNav = DateTime.Parse(month.YearMonth.ToString()).ToString("MMMM", Strings.Culture)
                        + " " + month.YearMonth.Year.ToString();
                    this.txtMonthYear.Text = monthNav;
                });

                SetupLabels();

                // When the second option is disabled, the sheet falls back to immediate mode and
                // hides the calendar, its navigation and the info text entirely.
                if (ViewModel.ShouldDisableSecondOption)
                {
                    rdScheduled.Enabled = false;
                    modeSelectionGroup.Check(Resource.Id.rdImmediately);

                    calendarView.SetIsVisible(false);
                    prevMonthNav.SetIsVisible(false);
                    nextMonthNav.SetIsVisible(false);
                    navHeader.SetIsVisible(false);
                    rdScheduled.SetIsVisible(false);

                    txtInfo.SetIsVisible(false);
                }
                else
                {
                    rdScheduled.Enabled = true;

                    calendarView.SetIsVisible(true);
                    prevMonthNav.SetIsVisible(true);
                    nextMonthNav.SetIsVisible(true);
                    navHeader.SetIsVisible(true);
                    
                    // txtInfo was filled by SetupLabels just above, so it is shown only when the
                    // view model gave a non-blank subtitle.
                    if (string.IsNullOrWhiteSpace(this.txtInfo.Text))
                    {
                        this.txtInfo.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        this.txtInfo.Visibility = ViewStates.Visible;
                    }

                    rdScheduled.SetIsVisible(true);
                }
            }));
        }

        /// <summary>
        /// Redraws every day so highlights follow the static selection, then updates Activate.
        /// Without range selection the start is today, so only the end date decides.
        /// </summary>
        private void OnDayClicked()
        {

            // NotifyCalendarChanged makes the calendar rebind every day, which is how a tap's new
            // StartDate and EndDate become visible; DayBinder reads them on each bind.
            calendarView?.NotifyCalendarChanged();

            // In scheduled mode Activate needs both dates. For example, after a range tap that set
            // only the start, EndDate is null and the button stays disabled at half opacity.
            // Immediate mode needs no dates.
            if (IsScheduled)
            {
                var validCalendar = StartDate != null && EndDate != null;

                btnActivate.Enabled = validCalendar;
                btnActivate.Alpha = validCalendar ? 1f : 0.5f;
            }
            else
            {
                btnActivate.Enabled = true;
                btnActivate.Alpha = 1f;
            }
        }

        /// <summary>
        /// Holds one day cell's views and the day last bound to it. DayBinder.Bind sets Day, and a
        /// click on the cell edits the static selection.
        /// </summary>
        public class DayViewContainer : ViewContainer, View.IOnClickListener
        {
            public View Background { get; set; }
            public TextView DayText { get; set; }
            public CalendarDay Day { get; set; }
            public Action OnDayClicked { get; set; }

            public DayViewContainer(View view, Action onDayClicked = null) : base(view)
            {
                Background = view.FindViewById<View>(Resource.Id.dayBackground);
                DayText = view.FindViewById<TextView>(Resource.Id.dayText);
                OnDayClicked = onDayClicked;
                view.SetOnClickListener(this);
            }
            public void OnClick(View v)
            {
                // Taps count only in scheduled mode and on days of the displayed month, not on
                // padding days from neighbouring months.
                if (Day != null && IsScheduled && Day.Owner == DayOwner.ThisMonth)
                {   
                    // Days before today are ignored, matching DayBinder, which paints them as not
                    // selectable.
                    if (Day.Date.IsEqual(Today) || Day.Date.IsAfter(Today))
                    {
                        LocalDate localDate = Day.Date;
                        if (StartDate != null)
                        {
                            // A tap before the current start, or any tap once a range is complete,
                            // starts over. With range selection the tapped day becomes the new
                            // start: with start on the 10th and end on the 15th, tapping the 12th
                            // gives start on the 12th and no end.
                            if (localDate.IsBefore(StartDate) || EndDate != null)
                            {
                                if (isRangeable)
                                {
                                    StartDate = localDate;
                                    EndDate = null;
                                }
                                else
                                {
                                    // Without range selection the start stays today, and each tap
                                    // just moves the end date.
                                    EndDate = localDate;
                                }
                            }
                            else if (localDate != StartDate)
                            {
                                // A start with no end, then a tap on a later day: that day closes
                                // the range. For example, start on the 10th plus a tap on the 15th
                                // gives end on the 15th.
                                EndDate = localDate;
                            }
                        }
                        else
                        {
                            // With no start yet, only range mode takes the tap as a start. In
                            // single-date mode the start comes from BindViewModel, so a null start
                            // leaves the dates unchanged.
                            if (isRangeable)
                            {
                                StartDate = localDate;
                            }
                        }
                        // Runs even when no date changed, so the calendar is redrawn and Activate
                        // is re-evaluated.
                        OnDayClicked?.Invoke();
                    }
                }
            }

        } // DayViewContainer

        public class MonthViewContainer : ViewContainer
        {

            public LinearLayout WeekdaysLayout { get; set; }

            public MonthViewContainer(View view) : base(view)
            {
                WeekdaysLayout = view.FindViewById<LinearLayout>(Resource.Id.public_days_of_week_layout);
            }
        } // MonthViewContainer

        public class DayBinder : Java.Lang.Object, IDayBinder
        {
            /// <summary>
            /// Built in Create from the context's drawables and reused by Bind: the start bubble,
            /// the end bubble, and the bubble for today outside scheduled mode. Each Create call
            /// replaces them with fresh instances.
            /// </summary>
            private LayerDrawable startTextBack;

            private LayerDrawable endTextBack;

            private LayerDrawable singleTextBack;

            public Action OnDayClicked { get; private set; }

            public DayBinder(Action onDayCicked)
            {
                OnDayClicked = onDayCicked;
            }

            public void Bind(Java.Lang.Object containerObject, CalendarDay day)
            {
                DayViewContainer container = (DayViewContainer)containerObject;
                // The container keeps the bound day so its click handler knows which date was
                // tapped.
                container.Day = day;
                TextView textView = container.DayText;
                View background = container.Background;

                // Every day view is reset first because the calendar recycles containers. A view
                // that showed a selected day must lose its text, bubble and range strip before the
                // new day is painted, and days from neighbouring months end up blank.
                textView.Text = null;
                textView.Background = null;
                background.Visibility = ViewStates.Invisible;

                LocalDate localStart = StartDate;
                LocalDate localEnd = EndDate;

                if (day.Owner == DayOwner.ThisMonth)
                {
                    textView.Text = day.Day.ToString();
                    // In immediate mode, and for past days in scheduled mode, no selection is
                    // drawn: today only gets the single-day bubble, and every other day gets the
                    // plain day colour.
                    if (!IsScheduled || day.Date.IsBefore(Today))
                    {
                        if (day.Date.IsEqual(Today))
                        {
                            textView.SetTextColor(textView.Context.Resources.GetColor(Resource.Color.contextSecondaryColor, textView.Context.Theme));
                            textView.Background = singleTextBack;
                        }
                        else
                        {
                            textView.SetTextColor(textView.Context.Resources.GetColor(Resource.Color.contextCalendarDayColor, textView.Context.Theme));
                        }
                    }
                    else
                    {
                        // Scheduled days from today on. Today gets its own background first, and
                        // the selection checks below may then replace it.
                        if (day.Date.IsEqual(Today))
                        {
                            textView.SetBackgroundResource(Resource.Drawable.today_background);
                        }
                        else
                        {
                            textView.Background = null;
                        }

                        // A start with no end yet gets only the start bubble, with no strip.
                        if (localStart != null && day.Date.IsEqual(localStart) && localEnd == null)
                        {
                            textView.SetTextColor(textView.Context.Resources.GetColor(Resource.Color.contextSecondaryColor, textView.Context.Theme));
                            textView.Background = startTextBack;
                        }
                        else
                        {
                            // A start equal to the end is drawn as a lone start bubble without the
                            // connecting strip.
                            if (localStart != null && localEnd != null && day.Date.IsEqual(localStart) && day.Date.IsEqual(localEnd))
                            {
                                textView.SetTextColor(textView.Context.Resources.GetColor(Resource.Color.contextSecondaryColor, textView.Context.Theme));
                                textView.Background = startTextBack;
                            }
                            else
                            {
                                // A full range is painted in three parts: the start bubble with
                                // the left_date_background strip, the in-between days with the
                                // in_between strip alone, and the end bubble with the
                                // right_date_background strip. With start on the 10th and end on
                                // the 12th, the 11th takes the in-between branch.
                                if (localStart != null && day.Date.IsEqual(localStart))
                                {
                                    textView.SetTextColor(textView.Context.Resources.GetColor(Resource.Color.contextSecondaryColor, textView.Context.Theme));
                                    textView.Background = startTextBack;
                                    background.Visibility = ViewStates.Visible;
                                    background.SetBackgroundResource(Resource.Drawable.left_date_background);
                                }
                                else if (localStart != null && localEnd != null && day.Date.IsAfter(localStart) && day.Date.IsBefore(localEnd))
                                {
                                    textView.SetTextColor(textView.Context.Resources.GetColor(Resource.Color.contextCalendarInBetweenColor, textView.Context.Theme));
                                    background.Visibility = ViewStates.Visible;
                                    background.SetBackgroundResource(Resource.Drawable.in_between_date_background);
                                }
                                else if (localEnd != null && day.Date.IsEqual(localEnd))
                                {
                                    textView.SetTextColor(textView.Context.Resources.GetColor(Resource.Color.contextSecondaryColor, textView.Context.Theme));
                                    textView.Background = endTextBack;
                                    background.Visibility = ViewStates.Visible;
                                    background.SetBackgroundResource(Resource.Drawable.right_date_background);
                                }
                                else
                                {
                                    // Any other selectable day uses the in-between text colour
                                    // without a strip.
                                    textView.SetTextColor(textView.Context.Resources.GetColor(Resource.Color.contextCalendarInBetweenColor, textView.Context.Theme));
                                }
                            }
                        }
                    }                            

                } //this month if
            }

            /// <summary>
            /// The calendar calls Create for each new cell. The click delegate is passed on so that
            /// taps can trigger OnDayClicked.
            /// </summary>
            public Java.Lang.Object Create(View view)
            {
                startTextBack = view.Context.GetDrawable(Resource.Drawable.left_date_selected_background) as LayerDrawable;
                endTextBack = view.Context.GetDrawable(Resource.Drawable.right_date_selected_background) as LayerDrawable;
                singleTextBack = view.Context.GetDrawable(Resource.Drawable.single_date_selected_background) as LayerDrawable;

                return new DayViewContainer(view, OnDayClicked);
            }


            private bool IsInDateBetween(LocalDate inDate, LocalDate startDate, LocalDate endDate)
            {
                if (startDate.YearMonth() == endDate.YearMonth()) return false;

                if (inDate.YearMonth() == startDate.YearMonth()) return true;

                LocalDate firstDate = inDate.PlusMonths(1).YearMonth().AtDay(1);

                return (firstDate.IsAfter(startDate) || firstDate.IsEqual(startDate)) &&
                    (firstDate.IsBefore(endDate) || firstDate.IsEqual(endDate)) && startDate != firstDate;
            }
            private bool IsOutDateBetween(LocalDate outDate, LocalDate startDate, LocalDate endDate)
            {
                if (startDate.YearMonth() == endDate.YearMonth()) return false;

                if (outDate.YearMonth() == endDate.YearMonth()) return true;

                LocalDate lastDate = outDate.MinusMonths(1).YearMonth().AtEndOfMonth();

                return lastDate.IsAfter(startDate) && lastDate.IsBefore(endDate) && endDate != lastDate;
            }
        } // DayBinder

        public class MonthBinder : Java.Lang.Object, IMonthHeaderFooterBinder
        {
            public DayOfWeek[] DaysOfWeek { get; set; }
            private readonly Func<bool> IsEnabled;

            public MonthBinder(DayOfWeek[] dayOfWeeks, Func<bool> isEnabled)
            {
                DaysOfWeek = dayOfWeeks;
                IsEnabled = isEnabled;
            }

            public void Bind(Java.Lang.Object containerObject, CalendarMonth month)
            {
                MonthViewContainer container = (MonthViewContainer)containerObject;

                // The tag marks a header whose weekday names are already filled, so the text is
                // set only on the first bind of each recycled header. Later binds only refresh the
                // enabled state.
                if (container.WeekdaysLayout.Tag == null)
                {
                    container.WeekdaysLayout.Tag = month.YearMonth;

                    foreach (TextView textView in container.WeekdaysLayout.OfType<TextView>())
                    {
                        // IndexOfChild counts every child, so each label's position indexes
                        // DaysOfWeek directly. That array is already rotated so the culture's
                        // first day is at index 0.
                        int child = container.WeekdaysLayout.IndexOfChild(textView);
                        // Names use only the two-letter language of the app culture, so regional
                        // variants share one language's short names.
                        var locale = new Locale(Strings.Culture.TwoLetterISOLanguageName);
                        textView.Text = DaysOfWeek[child].GetDisplayName(TextStyle.ShortStandalone, locale);
                    }
                }

                foreach (TextView textView in container.WeekdaysLayout.OfType<TextView>())
                {
                    // IsEnabled is read on every bind, so headers rebound after a mode change pick
                    // up the current state.
                    textView.Enabled = IsEnabled();
                }
            }
            public Java.Lang.Object Create(View view)
            {
                return new MonthViewContainer(view);
            }
        } //Month Binder

        [InjectOnClick(Resource.Id.btnClose)]
        private void OnClose(object sender, EventArgs args)
        {
            Dismiss();
        }
        
        [InjectOnClick(Resource.Id.btnActivate)]
        private void OnActivate(object sender, EventArgs args)
        {
            // Set before dismissing so that OnDismiss, whenever it runs, skips the view model's
            // reset.
            closeOnActivate = true;
            DismissNow();
            // Dates go out as LocalDate strings in ISO year-month-day form. A missing date, such
            // as the end in immediate mode, is passed as null.
            ViewModel.OnActivate.Invoke(StartDate?.ToString(), EndDate?.ToString());
        }

        private void SetupLabels()
        {

            // The header and subtitle views collapse when the view model gives blank text, so no
            // empty space is left.
            this.txtHeader.Text = ViewModel.HeaderText;
            this.txtInfo.Text = ViewModel.SubtitleText;

            if (string.IsNullOrWhiteSpace(this.txtHeader.Text))
            {
                this.txtHeader.Visibility = ViewStates.Gone;
            }
            else
            {
                this.txtHeader.Visibility = ViewStates.Visible;
            }

            if (string.IsNullOrWhiteSpace(this.txtInfo.Text))
            {
                this.txtInfo.Visibility = ViewStates.Gone;
            }
            else
            {
                this.txtInfo.Visibility = ViewStates.Visible;
            }

            this.txtTitle.Text = ViewModel.TitleText;
            rdImmediately.Text = ViewModel.FirstChoiceText;
            rdScheduled.Text = ViewModel.SecondChoiceText;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // The listener is registered here because the calendar's width is known only after
            // layout; OnGlobalLayout removes it after the first pass.
            this.calendarView
                .ViewTreeObserver
                .AddOnGlobalLayoutListener(this);
        }

        /// <summary>
        /// Adapts a C# callback to Kotlin's one-argument function type, which the calendar library
        /// expects for its scroll listener.
        /// </summary>
        class Function1Impl<T> : Java.Lang.Object, IFunction1 where T : Java.Lang.Object
        {
            private readonly Action<T> OnInvoked;

            public Function1Impl(Action<T> onInvoked)
            {
                OnInvoked = onInvoked;
            }

            public Java.Lang.Object Invoke(Java.Lang.Object objParameter)
            {
                // A failed cast or an exception in the callback is swallowed, so nothing crosses
                // back into Java. Null is returned in every case.
                try
                {
                    var parameter = (T)objParameter;
                    OnInvoked?.Invoke(parameter);

                    return null;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        [InjectOnCheckedChange(Resource.Id.rdImmediately)]
        private void RdImmediately_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (e.IsChecked)
            {
                // Switching to immediate mode rebuilds a one-month calendar and clears the end
                // date, plus the start in range mode. It then re-enables Activate through
                // OnDayClicked.
                IsScheduled = false;

                LoadCalendar();
                OnDayClicked();
            }
        }

        [InjectOnCheckedChange(Resource.Id.rdScheduled)]
        private void RdScheduled_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (e.IsChecked)
            {
                // Switching to scheduled mode opens twelve more months. Coming from immediate mode
                // the end date is null, so OnDayClicked leaves Activate disabled until the needed
                // dates are tapped.
                IsScheduled = true;

                LoadCalendar();

                OnDayClicked();
            }
        }

        public override void OnDismiss(IDialogInterface dialog)
        {
            base.OnDismiss(dialog);

            // Closing without Activate, by the close button or any other way, lets the view model
            // run OnReset.
            if (!this.closeOnActivate)
            {
                this.ViewModel?.OnReset?.Invoke();
            }
        }

        //Prev nav
        [InjectOnClick(Resource.Id.prevMonthNav)]
        private void OnPrevMonthNavClicked(object sender, EventArgs e)
        {
            // Scrolls to the month before the first visible month. In immediate mode LoadCalendar
            // disables these arrows.
            calendarView?.SmoothScrollToMonth(calendarView?.FindFirstVisibleMonth().YearMonth.MinusMonths(1));
        }

        //Next Nav
        [InjectOnClick(Resource.Id.nextMonthNav)]
        private void OnNextMonthNavClicked(object sender, EventArgs e)
        {
            // Same as the previous-month arrow, but one month forward.
            calendarView?.SmoothScrollToMonth(calendarView?.FindFirstVisibleMonth().YearMonth.PlusMonths(1));
        }

        /// <summary>
        /// Calendar setups
        /// </summary>
        private void LoadCalendar()
        {
            if (IsScheduled)
            {
                // Scheduled mode shows the current month plus twelve more, thirteen in all. Weeks
                // start on the culture's first day, taken from DaysOfWeekFromLocale.
                calendarView.Setup(currentMont, currentMont.PlusMonths(12), daysOfWeek.First());
                calendarView.ScrollToMonth(currentMont);

                prevMonthNav.Enabled = true;
                nextMonthNav.Enabled = true;
                txtMonthYear.Enabled = true;

                calendarView.NotifyCalendarChanged();
            }
            else
            {
                // Immediate mode needs no end date. The start is kept in single-date mode because
                // it stays today there.
                if (isRangeable) StartDate = null;
                EndDate = null;

                // The start and end month are the same, so only the current month is shown, and
                // the arrows and header are disabled.
                calendarView.Setup(currentMont, currentMont, daysOfWeek.First());
                calendarView.ScrollToMonth(currentMont);

                prevMonthNav.Enabled = false;
                nextMonthNav.Enabled = false;
                txtMonthYear.Enabled = false;

                calendarView.NotifyCalendarChanged();
            }
        }
        /// <summary>
        /// Get the days of the current language and sorts them based on the startDayOfWeek
        /// </summary>
        private DayOfWeek[] DaysOfWeekFromLocale()
        {
            // Rotates the Monday-first list so the culture's first day comes first. System's
            // DayOfWeek counts from Sunday (0), so its value is shifted to the Monday-first
            // index; for example Sunday gives the list starting at its index 6, then 0 to 5.
            var firstDayOfWeek = Thread.CurrentThread.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
            DayOfWeek[] daysOfWeeks = DayOfWeek.Values();
            if (firstDayOfWeek != System.DayOfWeek.Monday) //If it is Monday no need to sort
            {
                // For Saturday (6): (6 + 6) % 7 = 5, so the list becomes Saturday, Sunday, then
                // Monday to Friday.
                var firstIndex = ((int)firstDayOfWeek + 6) % 7;
                var days = daysOfWeeks.Slice(firstIndex, daysOfWeeks.Length);
                var days2 = daysOfWeeks.Slice(0, firstIndex);
                List<DayOfWeek> newList = new List<DayOfWeek>();
                newList.AddRange(days);
                newList.AddRange(days2);
                daysOfWeeks = newList.ToArray();
            }
            return daysOfWeeks;
        }

        public void OnGlobalLayout()
        {
            // Each day row is 36 density-independent pixels converted to pixels; at density 3 that
            // is 108 px.
            calendarView.DayHeight = (int)(this.Resources.DisplayMetrics.Density * 36);
            // Seven equal columns from the measured width. Integer division drops the remainder,
            // so 1080 px gives 154 px per day.
            calendarView.DayWidth = calendarView.Width / 7;

            // Removed after the first pass, so the sizing runs once and later layouts do not set
            // the sizes again.
            this.calendarView
                .ViewTreeObserver
                .RemoveOnGlobalLayoutListener(this);
        }

    } //CalendarBottomSheet
} //com.lorvebex.dradedor.Pages.Landing.Home
