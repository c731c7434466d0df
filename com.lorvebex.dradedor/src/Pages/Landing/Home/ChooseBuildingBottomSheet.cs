/*
 * Shows a bottom sheet that lets the user pick one option from the view model's list and confirm
 * it. Once the view model reports IsLoaded, the title, the header text and one radio button per
 * option are added, and the first button is checked. Each radio button's id is its option index.
 * The Activate click reads the checked id, closes the sheet at once and hands that index to the
 * view model's OnActivate callback.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.lorvebex.dradedor.Common;
using com.lorvebex.dradedor.Services;
using GalaSoft.MvvmLight.Helpers;
using Google.Android.Material.Button;
using Google.Android.Material.RadioButton;
using Google.Android.Material.TextView;
using LormeBex.Core.Localization;
using LormeBex.Core.ViewModel.Landing.Home;
using Object = Java.Lang.Object;
using R = Resource;
using ViewGroup = Android.Views.ViewGroup;

namespace com.lorvebex.dradedor.Pages.Landing.Home
{
    [Register("com.lorvebex.dradedor.Pages.Landing.Home.ChooseBuildingBottomSheet")]
    public class ChooseBuildingBottomSheet : BaseBottomSheet<BuildingChooserViewModel>
    {
        public const string TAG = "ChooseBuildingBottomSheet";
        
        [InjectView(Resource.Id.btnClose)]
        private MaterialButton btnClose;
        [InjectView(Resource.Id.btnActivate)]
        private MaterialButton btnActivate;
        [InjectView(Resource.Id.txtTitle)]
        private MaterialTextView txtTitle;
        [InjectView(Resource.Id.txtInfo)]
        private MaterialTextView txtInfo;
        [InjectView(Resource.Id.radioGroup)]
        private RadioGroup radioGroup;

        public ChooseBuildingBottomSheet() : base(R.Layout.fragment_choose_building) { }

        public override int Theme => R.Style.LormeBex_BottomSheetDialogTheme;

        [InjectOnClick(Resource.Id.btnClose)]
        void OnClose(object sender, EventArgs args)
        {
            Dismiss();
        }

        [InjectOnClick(Resource.Id.btnActivate)]
        void OnActivate(object sender, EventArgs args)
        {
            // The checked id is the option index set in GetTemplate, and RadioGroup reports -1
            // when no button is checked. It is read before DismissNow, while the view still
            // exists.
            var index = radioGroup.CheckedRadioButtonId;
            DismissNow();
            // The callback is optional; when none is set, the click only closes the sheet.
            ViewModel.OnActivate?.Invoke(index);
        }

        protected override void BindViewModel()
        {
            base.BindViewModel();

            // The sheet is filled only when IsLoaded is true, so a change back to false adds
            // nothing.
            SaveBinding(
                    this.SetBinding(
                        () => ViewModel.IsLoaded)
                .WhenSourceChanges(
                    () =>
                    {
                        if (!ViewModel.IsLoaded)
                            return;
                        
                        OnViewModelLoaded();
                    }));
        }

        private void OnViewModelLoaded()
        {
            txtTitle.Text = Strings.HolidayPlaning;
            txtInfo.Text = ViewModel.HeaderText;
            btnActivate.Text = Strings.Next;

            for (int i = 0; i < ViewModel.Options.Count; i++)
            {
                var template = GetTemplate(i, ViewModel.Options[i].Text);
                radioGroup.AddView(template);
            }
            
            // Checking the first child gives a default choice, so pressing Activate without
            // touching any option passes 0.
            if (radioGroup.GetChildAt(0) is MaterialRadioButton radioButton)
            {
                radioButton.Checked = true;
            }
        }

        private View GetTemplate(int position, string text)
        {
            View view = LayoutInflater.Inflate(Resource.Layout.radiobutton_template, null);
            MaterialRadioButton radioButton = view.FindViewById<MaterialRadioButton>(Resource.Id.radioButton);

            radioButton.Text = text;
            // Using the position as the id ties a checked button straight to its option: with
            // options A, B and C, picking B yields id 1.
            radioButton.Id = position;
            
            // The radio button found inside the inflated layout is returned, not the layout's root
            // view.
            return radioButton;
        }
    }
}
