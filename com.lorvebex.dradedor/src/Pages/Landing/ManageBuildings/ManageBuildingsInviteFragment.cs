/*
 * Shows a bottom sheet that asks for an email address and invites that user through the view
 * model's InviteUserCommand. The view model comes from the navigation parameters when the view is
 * created and is cleared on dismiss. The invite button is enabled only while CanExecute accepts
 * the typed text, and a click checks it once more before executing and closing the sheet.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views.InputMethods;
using Android.Widget;
using com.lorvebex.dradedor.Common;
using com.lorvebex.dradedor.Services;
using Google.Android.Material.BottomSheet;
using LormeBex.Core.Localization;
using LormeBex.Core.ViewModel.Landing.InviteUsers;
using Android.Runtime;
using Android.Views;
using Java.Text;
using R = Resource;

namespace com.lorvebex.dradedor.Pages.Landing.ManageBuildings
{
	[Register("com.lorvebex.dradedor.Pages.Landing.ManageBuildings.ManageBuildingsInviteFragment")]
	public class ManageBuildingsInviteFragment : BaseBottomSheet
	{
		[InjectView(Resource.Id.txtTitle)]
		TextView title;
		
		[InjectView(Resource.Id.message)]
		TextView message;
		
		[InjectView(Resource.Id.input)]
		EditText input;
		
		[InjectView(Resource.Id.button_invite)]
		Button inviteButton;

		private InviteUsersTabViewModel viewModel;

		public ManageBuildingsInviteFragment() : base(R.Layout.fragment_manage_buildings_user_invite)
		{
		}
		
		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);

			// The view model is taken from the navigation parameters here, so the text and click
			// handlers depend on OnViewCreated having run first.
			viewModel = Navigation.GetParameter<InviteUsersTabViewModel>(this, true);

			title.Text = Strings.InviteUser;
			message.Text = Strings.InviteUserSubtitle;

			// Starts disabled because the field is empty until the first text change runs
			// CanExecute again.
			inviteButton.Enabled = false;
			inviteButton.Text = Strings.InviteUser;
			input.RequestFocus();
		}
		
		[InjectOnClick(Resource.Id.btnClose)]
		void OnClose(object sender, EventArgs args)
		{
			Dismiss();
		}
		
		[InjectOnEditorAction(Resource.Id.input)]
		void Input_EditorAction(object sender, TextView.EditorActionEventArgs e){
			HideKeyboard();
		}
		
		[InjectOnTextChanged(Resource.Id.input)]
		void Input_TextChanged(object sender, TextChangedEventArgs e)
		{
			inviteButton.Enabled = viewModel.InviteUserCommand.CanExecute(input.Text);
		}

		[InjectOnClick(Resource.Id.button_invite)]
		void InviteButton_Click(object sender, EventArgs e)
		{
			var email = input.Text;

			// CanExecute is checked again at click time; when it fails, the sheet stays open.
			if (viewModel.InviteUserCommand.CanExecute(email))
			{
				viewModel.InviteUserCommand.Execute(email);
				Dismiss();
			}
		}

		public override void OnDismiss(IDialogInterface dialog)
		{
			base.OnDismiss(dialog);
			// Dropping the reference ends this sheet's hold on the view model once it closes.
			viewModel = null;
		}

		public override int Theme => R.Style.LormeBex_BottomSheetDialogTheme;

		void HideKeyboard()
		{
			InputMethodManager.FromContext(RequireContext())
				.HideSoftInputFromWindow(RequireView().WindowToken, default(HideSoftInputFlags));
		}
	}
}
