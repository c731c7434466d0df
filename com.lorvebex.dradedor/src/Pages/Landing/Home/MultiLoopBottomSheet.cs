/*
 * Bottom sheet that lists a view model's options as checkboxes and sends the indices of the
 * checked ones to OnActivate. Nothing is built until the view model reports IsLoaded. Then the
 * title, the info text and one checkbox per option are filled in, with the option at SelectedIndex
 * pre-checked. Every check change enables or dims the Activate button. Closing any other way than
 * Activate invokes OnReset on dismissal.
 */
using System;
using System.Collections.Generic;

using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using GalaSoft.MvvmLight.Helpers;
using Google.Android.Material.Button;
using Google.Android.Material.CheckBox;
using Google.Android.Material.TextView;

using com.lorvebex.dradedor;
using com.lorvebex.dradedor.Common;
using com.lorvebex.dradedor.Utils;

using LormeBex.Core.UI;
using static LormeBex.Core.UI.BuildingDataItem;
using LormeBex.Core.ViewModel.Landing.Home;

namespace com.lorvebex.dradedor.Pages.Landing.Home
{
	[Register("com.lorvebex.dradedor.Pages.Landing.Home.MultiLoopBottomSheet")]
	public class MultiLoopBottomSheet : BaseBottomSheet<MultiHeatingLoopsViewModel>, CompoundButton.IOnCheckedChangeListener
	{
		#region StaticFields

		public const string TAG = nameof(MultiLoopBottomSheet);

		#endregion

		#region FieldsDefinition

		[InjectView(Resource.Id.btnClose)]
		MaterialButton btnClose = null;
		[InjectView(Resource.Id.btnActivate)]
		MaterialButton btnActivate = null;
		[InjectView(Resource.Id.txtTitle)]
		MaterialTextView txtTitle = null;
		[InjectView(Resource.Id.txtInfo)]
		MaterialTextView txtInfo = null;
		[InjectView(Resource.Id.listView)]
		LinearLayout listView = null;

		/// <summary>
		/// Set just before Dismiss in OnActivate so OnDismiss can tell activation apart from a
		/// plain close.
		/// </summary>
		bool closeOnActivate = false;

		#endregion

		#region Constructors

		public MultiLoopBottomSheet() : base(Resource.Layout.bottom_sheet_multi_loop) { }

		#endregion

		#region Overriden methods

		public override int Theme => Resource.Style.BusinessTelegramBottomSheetTheme;

		public override void OnDismiss(IDialogInterface dialog)
		{
			base.OnDismiss(dialog);

			if (closeOnActivate == false)
			{
				ViewModel?.OnReset.Invoke();
			}
		}

		#endregion

		#region Tap

		[InjectOnClick(Resource.Id.btnClose)]
		void OnClose(object sender, EventArgs args)
		{
			Dismiss();
		}

		[InjectOnClick(Resource.Id.btnActivate)]
		void OnActivate(object sender, EventArgs args)
		{
			closeOnActivate = true;
			var selected = new List<int>();
			// Child order matches Options order, so each index names an option: with options A, B,
			// C and with B and C checked, the list is [1, 2].
			for (int i = 0; i < listView.ChildCount; i++)
			{
				var checkbox = listView.GetChildAt(i) as MaterialCheckBox;
				if (checkbox.Checked)
				{
					selected.Add(i);
				}
			}

			ViewModel.OnActivate.Invoke(selected);
			Dismiss();
		}

		#endregion

		#region Private logic

		protected override void BindViewModel()
		{
			base.BindViewModel();

			SaveBinding(this.SetBinding(() => ViewModel.IsLoaded).WhenSourceChanges(() =>
			{
				// The false state is ignored, so only a change to loaded builds the list.
				if (ViewModel.IsLoaded == false)
				{
					return;
				}

				OnViewModelLoaded();
			}));
		}

		void OnViewModelLoaded()
		{
			txtInfo.Text = ViewModel.Subtitle;
			txtTitle.Text = ViewModel.Title;

			btnActivate.Text = LormeBex.Core.Localization.Strings.CalendarButtonActivate;

			for (int i = 0; i < ViewModel.Options.Count; i++)
			{
				var option = ViewModel.Options[i];
				// Inflating against listView gives the checkbox its layout parameters; AddView
				// attaches it below.
				var checkbox = listView.Inflate(Resource.Layout.list_view_item_building_checkbox, attachToRoot: false) as MaterialCheckBox;
				checkbox.Text = option;
				// Checked is set before the listener is attached, so pre-checking does not run
				// OnCheckedChanged.
				if (i == ViewModel.SelectedIndex)
				{
					checkbox.Checked = true;
				}
				checkbox.SetOnCheckedChangeListener(this);
				listView.AddView(checkbox);
			}
		}

		View GetTemplate(int position, HeatingLoopItem loop, View convertView)
		{
			var view = convertView ?? LayoutInflater.Inflate(Resource.Layout.list_view_item_building_checkbox, null);
			var root = view.FindViewById<MaterialCheckBox>(Resource.Id.checkbox);
			root.Text = loop.Name;
			return view;
		}

		bool IsAnySelected()
		{
			// Returns on the first checked box; an empty list gives false.
			for (int i = 0; i < listView.ChildCount; i++)
			{
				var checkbox = listView.GetChildAt(i) as MaterialCheckBox;
				if (checkbox.Checked)
				{
					return true;
				}
			}

			return false;
		}

		#endregion

		#region From IOnCheckedChangeListener

		public void OnCheckedChanged(CompoundButton buttonView, bool isChecked)
		{
			btnActivate.Enabled = IsAnySelected();
			// Example: unchecking the last checked box disables Activate and drops it to half
			// opacity.
			btnActivate.Alpha = btnActivate.Enabled ? 1f : .5f;
		}

		#endregion
	}
}
