/*
 * Bottom sheet that lets the user pick entries from the view model's Loops and sends the chosen
 * indices to OnActivate. Once IsLoaded turns true, it fills the header and title and hides the
 * header when HideSubtitleText is set. It builds one checkbox per loop only when there is more
 * than one, pre-checking the loop whose UniqueId matches SelectedLoop. Check changes enable or dim
 * Activate. Closing without activating invokes OnReset on dismissal.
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
	[Register("com.lorvebex.dradedor.Pages.Landing.Home.NoCalendarBottomSheet")]
	public class NoCalendarBottomSheet : BaseBottomSheet<NoCalendarViewModel>, CompoundButton.IOnCheckedChangeListener
	{
		#region StaticFields

		public const string TAG = nameof(NoCalendarBottomSheet);

		#endregion

		#region FieldsDefinition

		[InjectView(Resource.Id.btnClose)]
		MaterialButton btnClose = null;
		[InjectView(Resource.Id.btnActivate)]
		MaterialButton btnActivate = null;
		[InjectView(Resource.Id.txtTitle)]
		MaterialTextView txtTitle = null;
		[InjectView(Resource.Id.txtHeader)]
		MaterialTextView txtHeader = null;
		[InjectView(Resource.Id.listView)]
		LinearLayout listView = null;

		/// <summary>
		/// Set before Dismiss in OnActivate so OnDismiss skips OnReset after an activation.
		/// </summary>
		bool closeOnActivate = false;

		#endregion

		#region Constructors

		public NoCalendarBottomSheet() : base(Resource.Layout.bottom_sheet_no_calendar) { }

		#endregion

		#region Overriden methods

		public override int Theme => Resource.Style.BusinessTelegramBottomSheetTheme;

		protected override void BindViewModel()
		{
			base.BindViewModel();

			SaveBinding(this.SetBinding(() => ViewModel.IsLoaded).WhenSourceChanges(() =>
			{
				if (ViewModel.IsLoaded == false)
				{
					return;
				}

				OnViewModelLoaded();
			}));
		}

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
			// Mirrors OnViewModelLoaded: checkboxes exist only for more than one loop, so
			// otherwise index 0 is sent without reading the list.
			if (ViewModel.Loops.Count > 1)
			{
				// Example: with loops L1, L2, L3, L2 pre-checked and L3 also checked, the indices
				// sent are [1, 2].
				for (int i = 0; i < listView.ChildCount; i++)
				{
					var checkbox = listView.GetChildAt(i) as MaterialCheckBox;
					if (checkbox.Checked)
					{
						selected.Add(i);
					}
				}
			}
			else
			{
				selected.Add(0);
			}

			ViewModel.OnActivate.Invoke(selected);
			Dismiss();
		}

		#endregion

		#region Private logic

		void OnViewModelLoaded()
		{
			txtHeader.Text = ViewModel.SubtitleText;
			txtHeader.SetIsVisible(!ViewModel.HideSubtitleText);
			txtTitle.Text = ViewModel.TitleText;

			btnActivate.Text = LormeBex.Core.Localization.Strings.CalendarButtonActivate;

			// With one loop, or none, the list stays empty and Activate keeps its laid-out state,
			// since OnCheckedChanged never runs.
			if (ViewModel.Loops.Count > 1)
			{
				foreach (var loop in ViewModel.Loops)
				{
					var checkbox = listView.Inflate(Resource.Layout.list_view_item_building_checkbox, attachToRoot: false) as MaterialCheckBox;
					checkbox.Text = loop.Name;
					// Matching by UniqueId rather than by reference pre-checks the selected loop
					// even when it is a different object instance.
					if (loop.UniqueId == ViewModel.SelectedLoop.UniqueId)
					{
						checkbox.Checked = true;
					}
					// Attached after Checked is set, so the pre-check does not trigger
					// OnCheckedChanged.
					checkbox.SetOnCheckedChangeListener(this);
					listView.AddView(checkbox);
				}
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
			// Returns true on the first checked box and false for an empty list.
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
			// Enabled is read back to pick the alpha: 1 when any box is checked, 0.5 otherwise.
			btnActivate.Enabled = IsAnySelected();
			btnActivate.Alpha = btnActivate.Enabled ? 1f : .5f;
		}

		#endregion
	}
}
