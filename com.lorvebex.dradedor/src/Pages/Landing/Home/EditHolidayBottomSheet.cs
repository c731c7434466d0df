/*
 * Shows a bottom sheet for an existing holiday plan, with buttons to change its dates or delete
 * it; each button hands the action to the view model. Once the view model reports IsLoaded, the
 * title, info text and button labels are filled. The change-dates button is shown only when the
 * view model allows it.
 */
using System;
using Android.App;
using Android.OS;
using AndroidX.Fragment.App;
using com.lorvebex.dradedor.Common;
using MaterialTextView = Google.Android.Material.TextView.MaterialTextView;
using MaterialButton = Google.Android.Material.Button.MaterialButton;
using LormeBex.Core.ViewModel.Landing.Home;
using LormeBex.Core.Localization;
using GalaSoft.MvvmLight.Helpers;
using MaterialRadioButton = Google.Android.Material.RadioButton.MaterialRadioButton;
using Android.Widget;
using AndroidX.Core.Content;
using Android.Views;
using LormeBex.Core.Common;
using ColorStateList = Android.Content.Res.ColorStateList;
using Com.Kizitonwose.Calendarview.UI;
using Org.Threeten.BP.Temporal;
using Com.Kizitonwose.Calendarview.Model;
using Org.Threeten.BP;
using Com.Kizitonwose.Calendarview;
using com.lorvebex.dradedor.Utils;

namespace com.lorvebex.dradedor.Pages.Landing.Home
{
    public class EditHolidayBottomSheet : BaseBottomSheet<EditHolidayPlanViewModel>
    {
        public EditHolidayBottomSheet() : base(Resource.Layout.fragment_edit_holiday_bottom_sheet) { }

        public const string TAG = nameof(EditHolidayBottomSheet);

        [InjectView(Resource.Id.btnClose)]
        private MaterialButton btnClose;

        [InjectView(Resource.Id.btnDeleetePlan)]
        private MaterialButton btnDeleetePlan;

        [InjectView(Resource.Id.btnChangePlan)]
        private MaterialButton btnChangePlan;

        [InjectView(Resource.Id.txtTitle)]
        private MaterialTextView txtTitle;
        
        [InjectView(Resource.Id.txtInfo)]
        private MaterialTextView txtInfo;

        [InjectView(Resource.Id.txtHeader)]
        private MaterialTextView txtHeader;
        
        public override int Theme => Resource.Style.CalendarBottomSheetTheme;
        
        [InjectOnClick(Resource.Id.btnClose)]
        private void OnClose(object sender, EventArgs args)
        {
            Dismiss();
        }
        
        [InjectOnClick(Resource.Id.btnDeleetePlan)]
        private void OnDeletePlan(object sender, EventArgs args)
        {
            // The sheet is removed synchronously before DeletePlan runs, so the deletion starts
            // only after the sheet is gone.
            DismissNow();

            ViewModel.DeletePlan();
        }

        [InjectOnClick(Resource.Id.btnChangePlan)]
        private void OnChangePlan(object sender, EventArgs args)
        {
            // Same order as delete: the sheet closes first, then ChangeDates takes over.
            DismissNow();

            ViewModel.ChangeDates();
        }
        
        protected override void SetupUI()
        {
            base.SetupUI();

            // The header view stays hidden; the view model's HeaderText is shown in txtInfo
            // instead.
            this.txtHeader.Visibility = ViewStates.Gone;
        }
        
        protected override void BindViewModel()
        {
            base.BindViewModel();

            // The callback fires on changes of IsLoaded and ignores false, so labels are filled
            // only once data is present.
            SaveBinding(this.SetBinding(() => this.ViewModel.IsLoaded).WhenSourceChanges(() =>
            {
                if (!this.ViewModel.IsLoaded)
                {
                    return;
                }

                this.OnViewModelLoaded();
            }));
        }

        private void OnViewModelLoaded()
        {
            this.txtTitle.Text = Strings.HolidayPlaning;
            this.txtInfo.Text = ViewModel.HeaderText;

            this.btnChangePlan.Text = Strings.HolidayPlanChangeDates;
            this.btnDeleetePlan.Text = Strings.HolidayPlanDeletePlan;
            
            // Visibility follows ShouldShowChangeDatesButton at load time only; the value is not
            // bound afterwards.
            this.btnChangePlan.SetIsVisible(ViewModel.ShouldShowChangeDatesButton);
        }
    }
}
