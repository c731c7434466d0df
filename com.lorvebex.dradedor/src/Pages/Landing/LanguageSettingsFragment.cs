/*
 * Shows the available languages as a full-screen dialog with a single checked row. The list comes
 * from the view model's Languages, wrapped in a recycler adapter that tracks the tapped item. A
 * tap marks that row, redraws every row, hands the culture to LanguageSelectedCommand and rewrites
 * the header and toolbar text from Strings. The toolbar's navigation button closes the dialog
 * through OnClick.
 */
using System.Globalization;
using AndroidX.Navigation.Fragment;
using AndroidX.RecyclerView.Widget;
using GalaSoft.MvvmLight.Helpers;
using LormeBex.Core.Common;
using LormeBex.Core.Localization;
using com.lorvebex.dradedor.Common;
using Google.Android.Material.AppBar;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;

namespace com.lorvebex.dradedor.Pages.Landing;

using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Navigation;
using com.lorvebex.dradedor.Utils;
using LormeBex.Core.ViewModel.Landing.InviteUsers;


[Register("com.lorvebex.dradedor.Pages.Landing.ChangeHeatingLoopTemperatureFragment")]
public class LanguageSettingsFragment : BaseDialogFragment<LanguageSettingsViewModel>, View.IOnClickListener
{
    [InjectView(Resource.Id.languagesRecyclerView)]
    private RecyclerView recyclerView;

    [InjectView(Resource.Id.headerTitle)]
    private TextView headerTitle;

    [InjectView(Resource.Id.toolbar)]
    private MaterialToolbar toolbar;

    // Access language adapter shortcut
    private ObservableRecyclerAdapter<CultureInfo, LanguageItemViewHolder> RecyclerAdapter =>
        recyclerView.GetAdapter() as ObservableRecyclerAdapter<CultureInfo, LanguageItemViewHolder>;

    public LanguageSettingsFragment() : base(Resource.Layout.fragmentLanguageSettings)
    {
    }

    #region Lifecycle


    public override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);

        // Dialog cannot use full width, that's the reason for this messy code here
        SetStyle(StyleNormal, Resource.Style.FullScreenDialogStyle);
    }

    public override Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
    {
        // We do not want the dialog to have a title, because we show it in the fragment
        var dialog = base.OnCreateDialog(savedInstanceState);
        dialog.RequestWindowFeature((int)WindowFeatures.NoTitle);
        return dialog;
    }

    public override void OnStart()
    {
        base.OnStart();
        // We need to request full width and height after the parent fragment is visible,
        // that's why we do this here and not on a different lifecycle
        RequireDialog().Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
    }

    #endregion

    #region Setup

    protected override void SetupUI()
    {
        base.SetupUI();

        headerTitle.Text = Strings.SideMenuLanguage;

        // Setup Toolbar
        toolbar.Title = Strings.LanguageSettingsTitle;
        toolbar.SetNavigationOnClickListener(this);

        // Setup languages recycler
        recyclerView.SetLayoutManager(new LinearLayoutManager(RequireContext()));
        // Tells the recycler that content changes do not alter its own size, so rebinding every
        // row on a tap does not resize the list itself.
        recyclerView.HasFixedSize = true;
    }

    #endregion

    #region UI Events

    public void OnClick(View v)
    {
        // Navigation up and Dismiss both run, so the dialog closes whether it was opened as a
        // navigation destination or shown directly, where there is no nav controller to find.
        try
        {
            var navController = NavHostFragment.FindNavController(this);
            navController.NavigateUp();
        }
        catch (Java.Lang.IllegalStateException)
        {
        }
        
        Dismiss();
    }

    #endregion

    #region Binding

    protected override void BindViewModel()
    {
        base.BindViewModel();

        SaveBinding(this.SetBinding(() => ViewModel.Languages)
            .WhenSourceChanges(() =>
            {
                // A null list leaves the current adapter in place; each non-null list gets a new
                // adapter built from it.
                if (ViewModel.Languages == null)
                {
                    return;
                }

                recyclerView.SetAdapter(
                    ViewModel.Languages.GetRecyclerAdapter<CultureInfo, LanguageItemViewHolder>(
                        BindViewHolder,
                        CreateViewHolderDelegate
                    )
                );
            }));
    }

    private void BindViewHolder(LanguageItemViewHolder viewHolder, CultureInfo item, int position)
    {
        // Until a row is tapped the adapter has no SelectedItem, so the view model's current
        // language decides the check; after that the tapped item does. With English current and
        // nothing tapped, only the English row is checked; tapping German then checks only German.
        var selected = RecyclerAdapter.SelectedItem == null
            ? ViewModel.SelectedLanguage.Equals(item)
            : RecyclerAdapter.SelectedItem.Equals(item);

        viewHolder.Bind(item, selected);
    }

    private LanguageItemViewHolder CreateViewHolderDelegate(ViewGroup parent, int viewType)
    {
        return new LanguageItemViewHolder(parent.Inflate(Resource.Layout.languageRecyclerItemView
            , false))
        {
            ClickCallback = OnLanguageItemClicked
        };
    }
    
    private void OnLanguageItemClicked(int position, View view)
    {
        // OnItemClick must run first so SelectedItem is the tapped culture before the rows rebind
        // and before the command receives it. The change range covers all ItemCount rows, for
        // example positions 0 to 4 for five languages, so the old row's check is cleared as well
        // as the new one set.
        RecyclerAdapter.OnItemClick(position, view);
        RecyclerAdapter.NotifyItemRangeChanged(0, RecyclerAdapter.ItemCount);
        ViewModel.LanguageSelectedCommand.Execute(RecyclerAdapter.SelectedItem);
        // Both texts are read from Strings again after the command runs, so any change the command
        // makes to what Strings returns shows here.
        headerTitle.Text = Strings.SideMenuLanguage;
        toolbar.Title = Strings.LanguageSettingsTitle;
    }

    #endregion

    internal class LanguageItemViewHolder : BaseViewHolder<CultureInfo>
    {
        [InjectView(Resource.Id.itemCheckedTextView)]
        public AppCompatCheckedTextView checkedTextView;

        public LanguageItemViewHolder(View itemView) : base(itemView)
        {
        }

        public void Bind(CultureInfo viewModel, bool selected)
        {
            base.Bind(viewModel);

            // NativeName is the language's own name for itself, passed through ToTitleCase; the
            // checked state comes from the caller, not from the holder.
            checkedTextView.Text = viewModel.NativeName.ToTitleCase();
            checkedTextView.Checked = selected;
        }
    }
}
