/*
 * Shows one building's management tab: a list of assigned users with an invite row, a list of
 * heating loops, a delete-building button, and network and temperature settings whose visibility
 * follows the view model. The view model is passed in through the constructor; OnViewCreated
 * builds both adapters over its collections and binds the switches, labels and groups to its
 * properties. The user list adds an empty header row at position 0 and an invite footer after the
 * last user, so adapter position p shows user p - 1. User rows and the invite row report clicks
 * through weakly held callbacks to OnActionButton, which unassigns a user or opens the invite
 * screen.
 */
using AndroidX.RecyclerView.Widget;
using Android.OS;
using Android.Runtime;
using GalaSoft.MvvmLight.Helpers;
using Google.Android.Material.SwitchMaterial;
using System;
using Acr.UserDialogs;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using com.lorvebex.dradedor.Common;
using com.lorvebex.dradedor.Services;
using com.lorvebex.dradedor.Utils;
using Java.Lang;
using AndroidX.ConstraintLayout.Widget;
using LormeBex.Core.Common;
using LormeBex.Core.Localization;
using LormeBex.Core.Service.Api.Response;
using static LormeBex.Core.Service.Api.Response.Device;
using LormeBex.Core.ViewModel.Landing.InviteUsers;
using R = Resource;

namespace com.lorvebex.dradedor.Pages.Landing.ManageBuildings
{
    class ManageBuildingsTabFragment : BaseFragment
    {
        [InjectView(Resource.Id.recyclerView)] private RecyclerView recyclerView;
        [InjectView(Resource.Id.headerTitle)] private TextView headerTitle;

        [InjectView(Resource.Id.hlRecyclerView)] private RecyclerView hlRecyclerView;
        [InjectView(Resource.Id.hlHeaderTitle)] private TextView hlHeaderTitle;
        
        [InjectView(Resource.Id.deleteBuildingBtn)] private Button deleteBuildingBtn;

        [InjectView(Resource.Id.internetConnection)] private TextView internetConnection;

        [InjectView(Resource.Id.internetConnectionLabel)]
        private TextView internetConnectionLabel;

        [InjectView(Resource.Id.networkSwitch)] private SwitchMaterial networkSwitch;

        [InjectView(Resource.Id.allSettingsGroup)]
        private Group allSettingsGroup;
        
        [InjectView(Resource.Id.networkSettingsGroup)]
        private Group networkSettingsGroup;
        
        [InjectView(Resource.Id.temperatureSettingsGroup)]
        private Group temperatureSettingsGroup;
        
        [InjectView(Resource.Id.smartComfortTitle)]
        private TextView smartComfortTitle;
        
        private UserAdapter userAdapter;
        private HeatingLoopsAdapter heatingLoopsAdapter;
        /// <summary>
        /// Shared with both adapters, whose data sources are its AssignedUsers and HeatingLoops
        /// collections.
        /// </summary>
        private readonly InviteUsersTabViewModel tabViewModel;

        public ManageBuildingsTabFragment(InviteUsersTabViewModel tabViewModel) : base(Resource.Layout.tab_manage_buildings)
        {
            this.tabViewModel = tabViewModel;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // The delete button stays hidden until the users or loops collection first changes, so
            // it never shows before data arrives.
            deleteBuildingBtn.SetIsVisible(false);

            smartComfortTitle.Text = Strings.BasicSettings;
            internetConnectionLabel.Text = Strings.ExternalInternetConnection;
            
            headerTitle.Text = Strings.User;
            hlHeaderTitle.Text = Strings.HeatingLoops;

            recyclerView.SetLayoutManager(new LinearLayoutManager(RequireContext()));

            // OnActionButton receives the clicked view holder itself, not an index.
            userAdapter = new UserAdapter(tabViewModel.AssignedUsers, OnActionButton);
            recyclerView.SetAdapter(userAdapter);

            hlRecyclerView.SetLayoutManager(new LinearLayoutManager(RequireContext()));
            // OnLoopClick receives the loop index from the row's click callback.
            heatingLoopsAdapter = new HeatingLoopsAdapter(tabViewModel.HeatingLoops, OnLoopClick);
            hlRecyclerView.SetAdapter(heatingLoopsAdapter);
            
            // Both lists start hidden and are revealed only by AssignedUsersOnCollectionChanged,
            // which runs when the users or the loops collection changes.
            hlHeaderTitle.SetIsVisible(false);
            hlRecyclerView.SetIsVisible(false);
            
            headerTitle.SetIsVisible(false);
            recyclerView.SetIsVisible(false);
            // One handler serves both collections, because it sets the visibility of both sections
            // from both counts.
            tabViewModel.AssignedUsers.CollectionChanged += AssignedUsersOnCollectionChanged;
            tabViewModel.HeatingLoops.CollectionChanged += AssignedUsersOnCollectionChanged;
            // Users or loops loaded before this view was made are shown at once.
            if (tabViewModel.AssignedUsers.Count != 0 || tabViewModel.HeatingLoops.Count != 0)
                AssignedUsersOnCollectionChanged(this, null);
            
            // The delete button runs the view model's DeleteBuildingCommand; its label is then set
            // to underlined text.
            deleteBuildingBtn.SetCommand(tabViewModel.DeleteBuildingCommand);
            ConfigureDeleteBuildingButton();

            SaveBinding(this.SetBinding(() => tabViewModel.AssignedUsers)
                .WhenSourceChanges(() =>
                {
            }));
            
            // Only the footer row is redrawn when the invite permission changes.
            SaveBinding(this.SetBinding(() => tabViewModel.CanInviteUser)
                .WhenSourceChanges(() => { userAdapter.SetIsVisibleFooter(tabViewModel.CanInviteUser); }));
            
            SaveBinding(this.SetBinding(() => tabViewModel.SavedNetwork)
                .WhenSourceChanges(() =>
                {
                    // A null or empty saved network hides the label rather than showing blank
                    // text.
                    if (tabViewModel.SavedNetwork.IsNullOrEmpty())
                    {
                        internetConnection.SetIsVisible(false);
                    }
                    else
                    {
                        internetConnection.Text = tabViewModel.SavedNetwork;
                        internetConnection.SetIsVisible(true);
                    }
                }));
            
            // The switch only mirrors IsNetworkSet; a tap goes to OnInternetConnectionClick, and
            // the shown state is rewritten here whenever the view model changes IsNetworkSet.
            SaveBinding(this.SetBinding(() => tabViewModel.IsNetworkSet)
                .WhenSourceChanges(() => networkSwitch.Checked = tabViewModel.IsNetworkSet));

            // This binding and the next run the same body, so all three groups update whichever
            // flag changes; for example, network false and temperature true hides the network
            // group and shows the temperature and outer groups.
            SaveBinding(this.SetBinding(() => tabViewModel.ShouldShowNetworkConfiguration)
                .WhenSourceChanges(() =>
                {
                    networkSettingsGroup.SetIsVisible(tabViewModel.ShouldShowNetworkConfiguration);
                    temperatureSettingsGroup.SetIsVisible(tabViewModel.ShouldShowTemperatureChange);

                    // The outer group shows while either flag is set.
                    allSettingsGroup.SetIsVisible(tabViewModel.ShouldShowNetworkConfiguration || tabViewModel.ShouldShowTemperatureChange);
                }));

            SaveBinding(this.SetBinding(() => tabViewModel.ShouldShowTemperatureChange)
                .WhenSourceChanges(() =>
                {
                    networkSettingsGroup.SetIsVisible(tabViewModel.ShouldShowNetworkConfiguration);
                    temperatureSettingsGroup.SetIsVisible(tabViewModel.ShouldShowTemperatureChange);

                    allSettingsGroup.SetIsVisible(tabViewModel.ShouldShowNetworkConfiguration || tabViewModel.ShouldShowTemperatureChange);
                }));
        }

        /// <summary>
        /// Runs for changes in either collection, and once directly with null arguments, which it
        /// does not read. It first shows both sections when either collection has items, then hides
        /// the loop section if there are no loops: with 2 users and 0 loops, the user list shows
        /// and the loop list stays hidden. The delete button is shown on every call.
        /// </summary>
        private void AssignedUsersOnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (tabViewModel.AssignedUsers.Count != 0 || tabViewModel.HeatingLoops.Count != 0)
            {
                hlHeaderTitle.SetIsVisible(true);
                hlRecyclerView.SetIsVisible(true);
                
                headerTitle.SetIsVisible(true);
                recyclerView.SetIsVisible(true);
            }

            if (tabViewModel.HeatingLoops?.Count == 0)
            {
                hlHeaderTitle.SetIsVisible(false);
                hlRecyclerView.SetIsVisible(false);
            }
            else
            {
                hlHeaderTitle.SetIsVisible(true);
                hlRecyclerView.SetIsVisible(true);
            }

            deleteBuildingBtn.SetIsVisible(true);
        }

        /// <summary>
        /// The clicked view is not used; only the loop index is passed on.
        /// </summary>
        private void OnLoopClick(int index, View view)
        {
            tabViewModel.OnTemperatureChange(index);
        }

        private void ConfigureDeleteBuildingButton()
        {
            // Underline turns the localized label into formatted underlined text, which is set
            // through TextFormatted.
            deleteBuildingBtn.TextFormatted = Strings.RemoveBuilding.Underline();
        }
        
        /// <summary>
        /// Fires on the switch's click, so the view model decides the new network state.
        /// </summary>
        [InjectOnClick(Resource.Id.networkSwitch)]
        private void SwitchInternectConnectionChange(object sender, EventArgs e)
        {
            tabViewModel.OnInternetConnectionClick();
        }
        
        /// <summary>
        /// The view holder is matched by type. An item holder unassigns the user at its adapter
        /// position minus one for the header row, so position 1 removes user 0. A footer holder
        /// opens the invite screen. Holders at NoPosition, such as one already removed from the
        /// list, are ignored.
        /// </summary>
        private void OnActionButton(object obj)
        {
            if (obj is ManageBuildingsItemViewHolder viewHolder && viewHolder.AbsoluteAdapterPosition != RecyclerView.NoPosition)
            {
                tabViewModel.UnassignUserCommand.Execute(viewHolder.AbsoluteAdapterPosition - 1);
            }

            else if (obj is ManageBuildingsFooterViewHolder footerViewHolder)
            {
                tabViewModel.NavigateToInviteUserCommand.Execute(null);
            }
        }

        /// <summary>
        /// Adapter positions map straight to loop indexes; this list has no header or footer.
        /// </summary>
        private class HeatingLoopsAdapter : ObservableRecyclerAdapter<InviteUsersTabViewModel.ManageHeatingLoopItem, BaseViewHolder>
        {
            private readonly Action<int, View> _onClick;

            public HeatingLoopsAdapter(ObservableRangeCollection<InviteUsersTabViewModel.ManageHeatingLoopItem> source, Action<int, View> action)
            {
                _onClick = action;
                DataSource = source;
            }
            
            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                // The click callback is set once when the holder is created, not on each bind.
                return new ManageHeatingLoopItemViewHolder(parent.Inflate(R.Layout.item_manage_buildings_hl, false)){ClickCallback = _onClick};
            }

            public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
            {
                if (viewHolder is ManageHeatingLoopItemViewHolder itemViewHolder)
                {
                    var dataItem = GetItem(position);
                    itemViewHolder.Bind(dataItem);
                }
            }
        }

        /// <summary>
        /// Lays out one header, then each user, then the invite footer, and shifts positions by one
        /// when reading users.
        /// </summary>
        private class UserAdapter : ObservableRecyclerAdapter<AssignedUser, BaseViewHolder>
        {
            private readonly Action<object> _actionButtonHandler;
            /// <summary>
            /// Whether the footer row is shown; it is applied on each footer bind.
            /// </summary>
            private bool _isVisibleFooter;

            public UserAdapter(ObservableRangeCollection<AssignedUser> source, Action<object> action)
            {
                _actionButtonHandler = action;
                DataSource = source;
            }
            
            /// <summary>
            /// The member order gives Header 0, Footer 1 and Item 2, which are the ints passed as
            /// view types.
            /// </summary>
            enum ViewType
            {
                Header,
                Footer,
                Item
            }
            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                switch ((ViewType ) viewType)
                {   
                    case ViewType.Header: 
                        // The header is an empty View that only takes up position 0.
                        return new BaseViewHolder(new View(parent.Context));
                    case ViewType.Footer:
                    {
                        return new ManageBuildingsFooterViewHolder(parent.Inflate(R.Layout.item_manage_buildings_action, false));
                    }
                    case ViewType.Item:
                    {
                        return new ManageBuildingsItemViewHolder(parent.Inflate(R.Layout.item_manage_buildings_user, false));
                    }
                    default:
                        // Any other view type yields no holder.
                        return null;
                }
            }
            
            /// <summary>
            /// Converts an adapter position to a data index, so position 1 reads item 0. Without
            /// override this hides the base GetItem, and only calls made through a UserAdapter
            /// reference get the shift.
            /// </summary>
            public AssignedUser GetItem(int position)
            {
                return base.GetItem(position - 1);
            }

            public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
            {
                switch (viewHolder)
                {
                    case ManageBuildingsItemViewHolder itemViewHolder:
                    {
                        // Set on every bind; each set wraps the handler in a new WeakAction.
                        itemViewHolder.OnActionButton = _actionButtonHandler;
                        var dataItem = GetItem(position);
                        itemViewHolder.Bind(dataItem);
                        break;
                    }
                    case ManageBuildingsFooterViewHolder footerViewHolder:
                    {
                        footerViewHolder.OnActionButton = _actionButtonHandler;
                        // The footer row always exists and is hidden on its view, so the row count
                        // never changes with the invite permission.
                        footerViewHolder.ItemView.SetIsVisible(_isVisibleFooter);
                        break;
                    }
                }
            }
            
            /// <summary>
            /// Example: 3 users give 5 rows, with the header at 0, the users at 1 to 3 and the
            /// footer at 4.
            /// </summary>
            public override int ItemCount => base.ItemCount + 2; // Added Header 1 item and Actions 1 item
            
            public override int GetItemViewType(int position)
            {
                if (position == 0) 
                    return (int) ViewType.Header;
                // The footer sits right after the last user, at DataSource.Count + 1.
                if (position == DataSource.Count + 1) 
                    return (int) ViewType.Footer;
                
                return (int) ViewType.Item;
            }

            internal void SetIsVisibleFooter(bool canInviteUser)
            {
                _isVisibleFooter = canInviteUser;
                // Rebinds only the footer, so OnBindViewHolder applies the new flag.
                NotifyItemChanged(DataSource.Count + 1);
            }
        }
    }

    // items  
    internal class ManageBuildingsFooterViewHolder : BaseViewHolder, View.IOnClickListener
    {
        [InjectView(Resource.Id.button_invite)] private Button button_invite;
        
        /// <summary>
        /// WeakAction keeps only a weak reference to the handler's target, so the holder does not
        /// keep the fragment alive.
        /// </summary>
        private WeakAction<object> _onActionButton;

        public Action<object> OnActionButton
        {
            // Write-only; each set replaces the earlier wrapper.
            set => _onActionButton = new WeakAction<object>(value);
        }
        
        public ManageBuildingsFooterViewHolder(View itemView) : base(itemView)
        {
            button_invite.Text = Strings.InviteUser;
            // The holder is its own click listener and passes itself on, so the fragment can tell
            // the footer from a user row by type.
            button_invite.SetOnClickListener(this);
        }
        
        /// <summary>
        /// The footer shows no data, so binding has nothing to set.
        /// </summary>
        public override void Bind(object item)
        {
        }

        public void OnClick(View v)
        {
            _onActionButton?.Execute(this);
        }
    }

    internal class ManageBuildingsItemViewHolder : BaseViewHolder<AssignedUser>, View.IOnClickListener
    {
        [InjectView(Resource.Id.text_title)] private TextView text_title;
        [InjectView(Resource.Id.text_subtitle)] private TextView text_subtitle;
        [InjectView(Resource.Id.img_icon)] private ImageView img_icon;
        
        [InjectView(Resource.Id.button_unassign)] private Button button_unassign;
        
        /// <summary>
        /// Held weakly, as in the footer holder.
        /// </summary>
        private WeakAction<object> _onActionButton;

        public Action<object> OnActionButton
        {
            set => _onActionButton = new WeakAction<object>(value);
        }
        
        public ManageBuildingsItemViewHolder(View itemView) : base(itemView)
        {
            button_unassign.Text = Strings.UnassignUser;
            button_unassign.SetOnClickListener(this);
        }
        
        /// <summary>
        /// A null item returns early and leaves the previous row's text and icon in place.
        /// </summary>
        public override void Bind(AssignedUser item)
        {
            if(item == null) 
                return;

            text_title.Text = item.Name;
            text_subtitle.Text = item.Subtitle;
            // Users get the user icon and groups the guest icon; any other type gives resource id
            // 0.
            img_icon.SetImageResource(GetStatusImage(item));
            
            // The item decides, per user, whether the unassign button appears.
            button_unassign.SetIsVisible(item.ShowUnassignButton);
        }

        private int GetStatusImage(AssignedUser item)
        {
            switch (item.Type)
            {
                case AssignedUserType.User:
                    return R.Drawable.ic_user;
                case AssignedUserType.Group:
                    return R.Drawable.ic_guest;
                default:
                    return 0;
            }
        }
        
        public void OnClick(View v)
        {
            // Passes the holder itself, from which OnActionButton reads the adapter position.
            _onActionButton?.Execute(this);
        }
    }
}
