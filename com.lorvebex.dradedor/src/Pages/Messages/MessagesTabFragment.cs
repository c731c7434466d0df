/*
 * Shows one tab of messages in a list, with chips that filter by error, warning or information,
 * plus an empty-list text, a loading spinner and an upgrade button. OnViewCreated styles the chips
 * and then binds to the tab view model. A new Messages collection gets a new adapter, IsLoading
 * swaps the spinner with the empty-state check, HasContract decides the upgrade button and
 * ScrollToPosition checks the matching chip and scrolls. Empty text and list visibility are
 * recomputed on each Reset of Messages, which the fragment hears between OnStart and OnStop, and
 * on a synthetic Reset it raises itself.
 */
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using com.lorvebex.dradedor.Common;
using com.lorvebex.dradedor.Pages.Messages.Helpers;
using com.lorvebex.dradedor.Utils;
using Google.Android.Material.Chip;
using GalaSoft.MvvmLight.Helpers;
using LormeBex.Core.Common;
using LormeBex.Core.Localization;
using LormeBex.Core.ViewModel.Messages;
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;

namespace com.lorvebex.dradedor.Pages.Messages
{
    class MessagesTabFragment : BaseFragment, ChipGroup.IOnCheckedChangeListener, ILocalizable
    {
        [InjectView(Resource.Id.recyclerView)]
        RecyclerView recyclerView;

        [InjectView(Resource.Id.chipGroup)]
        ChipGroup chipGroup;

        [InjectView(Resource.Id.chipError)]
        Chip chipError;

        [InjectView(Resource.Id.chipWarning)]
        Chip chipWarning;

        [InjectView(Resource.Id.chipInformation)]
        Chip chipInformation;

        [InjectView(Resource.Id.emptyRecyclerView)]
        TextView emptyRecyclerView;

        [InjectView(Resource.Id.upgradeButton)]
        Button upgradeButton;

        [InjectView(Resource.Id.progressIndicator)]
        Google.Android.Material.ProgressIndicator.CircularProgressIndicator progressIndicator;

        readonly MessagesTabViewModel tabViewModel;

        public MessagesTabFragment(MessagesTabViewModel tabViewModel) : base(Resource.Layout.messages_tab)
        {
            this.tabViewModel = tabViewModel;

            // RetainInstance keeps this instance, and the view model passed to the constructor,
            // across activity recreation instead of building a new fragment.
            RetainInstance = true;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            upgradeButton.Text = Strings.UpgradeToSmartGuardButton;
            emptyRecyclerView.Text = Strings.MessagesEmptyListText;
            emptyRecyclerView.SetIsVisible(false);

            recyclerView.SetLayoutManager(new LinearLayoutManagerWithSmoothScroller(RequireContext()));

            // Hidden until the HasContract binding below runs.
            upgradeButton.SetIsVisible(false);

            upgradeButton.SetCommand(tabViewModel.UpgradeButtonCommand);

            ConfigureChipFilters();

            SaveBinding(this.SetBinding(() => tabViewModel.Messages)
                .WhenSourceChanges(() =>
            {
                // A null collection leaves the current adapter in place.
                if (tabViewModel.Messages == null) return;

                ObservableRecyclerAdapter<BaseMessage, RecyclerView.ViewHolder> adapter = tabViewModel.Messages.GetRecyclerAdapter(BindViewHolder, CreateViewHolder, GetItemViewType: GetItemViewType);
                recyclerView.SetAdapter(adapter);
                // No collection event accompanies the adapter swap, so a synthetic Reset updates
                // the empty-state views for the new list.
                Messages_CollectionChanged(null, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }));

            SaveBinding(this.SetBinding(() => tabViewModel.Parent.IsLoading)
                .WhenSourceChanges(() =>
            {
                // While loading, only the empty text is hidden and the spinner shown; the list's
                // visibility is untouched. Once loading ends, a synthetic Reset decides again
                // between list and empty text.
                if (tabViewModel.Parent.IsLoading)
                {
                    emptyRecyclerView.SetIsVisible(false);
                    progressIndicator.Show();
                }
                else
                {
                    progressIndicator.Hide();
                    Messages_CollectionChanged(null, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                }
            }));

            SaveBinding(this.SetBinding(() => tabViewModel.HasContract)
                .WhenSourceChanges(() =>
                {
                    upgradeButton.SetIsVisible(!tabViewModel.HasContract);
                }));

            SaveBinding(this.SetBinding(() => tabViewModel.ScrollToPosition)
                .WhenSourceChanges(async () =>
                {
                    // A negative ScrollToPosition means no scroll is requested. The chip matching
                    // StatusFilter is checked first, which feeds back through OnCheckedChanged.
                    // The awaited 100 ms delay then puts the scroll on a later pass of the UI
                    // thread.
                    if (tabViewModel.ScrollToPosition >= 0)
                    {
                        CheckChipForMessageStatus(tabViewModel.StatusFilter);
                        await Task.Delay(100);
                        recyclerView.SmoothScrollToPosition(tabViewModel.ScrollToPosition);
                    }
                }));
        }

        public override void OnStop()
        {
            base.OnStop();
            // Detaches from the collection Messages references now, pairing with the subscription
            // made in OnStart.
            tabViewModel.Messages.CollectionChanged -= Messages_CollectionChanged;
        }

        public override void OnStart()
        {
            base.OnStart();

            // Subscribes to the collection Messages references at this moment, so its Reset events
            // update the empty state while the fragment is started.
            tabViewModel.Messages.CollectionChanged += Messages_CollectionChanged;
        }

        private void Messages_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Reset is handled, and items count only if they are SystemMessage. For example,
            // a list of two VideoMessage items and no SystemMessage hides the list and shows the
            // empty text.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                bool hasItems = tabViewModel.Messages.OfType<SystemMessage>().Any();

                recyclerView.SetIsVisible(hasItems);
                emptyRecyclerView.SetIsVisible(!hasItems);
            }
        }

        private void CheckChipForMessageStatus(MessageStatus messageStatus)
        {
            // Maps a single status to its chip id. Any other value, such as all three flags
            // combined, maps to 0, which is none of the three chip ids.
            int chipId = messageStatus switch
            {
                MessageStatus.Information => Resource.Id.chipInformation,
                MessageStatus.Warning => Resource.Id.chipWarning,
                MessageStatus.Error => Resource.Id.chipError,
                _ => 0
            };

            chipGroup.Check(chipId);
        }

        public void OnCheckedChanged(ChipGroup group, int checkedId)
        {
            // Reverses CheckChipForMessageStatus: a checked chip selects its one status. Any other
            // id, as when no chip is checked, selects all three statuses combined by bitwise OR.
            tabViewModel.StatusFilter = checkedId switch
            {
                Resource.Id.chipInformation => MessageStatus.Information,
                Resource.Id.chipWarning => MessageStatus.Warning,
                Resource.Id.chipError => MessageStatus.Error,
                _ => MessageStatus.Error | MessageStatus.Warning | MessageStatus.Information
            };
        }

        protected void ConfigureChipFilters()
        {
            chipError.Text = Strings.MessagesFilterError;
            chipInformation.Text = Strings.MessagesFilterInformation;
            chipWarning.Text = Strings.MessagesFilterWarning;

            // Each chip gets three two-entry color lists, in which the first matching state wins.
            // The StateChecked row applies when the chip is checked, and the empty row after it
            // matches every other state, so the order of rows matters. A checked chip takes its
            // category color (red, orange or primary) as background, with colorPrimary icon and
            // text. An unchecked chip inverts this, with a colorPrimary background, a
            // category-colored icon and textLightColor text.
            chipError.ChipBackgroundColor = new ColorStateList(new[]
            {
                new int[] { Android.Resource.Attribute.StateChecked },
                new int[0]
            }, new[]
            {
                Context.GetColor(Resource.Color.red),
                Context.GetColor(Utils.Extensions.ResolveResourceAttribute(Context, Resource.Attribute.colorPrimary))
            });

            chipError.ChipIconTint = new ColorStateList(new[]
            {
                new int[] { Android.Resource.Attribute.StateChecked },
                new int[0]
            }, new[]
            {
                Context.GetColor(Utils.Extensions.ResolveResourceAttribute(Context, Resource.Attribute.colorPrimary)),
                Context.GetColor(Resource.Color.red)
            });

            chipError.SetTextColor(new ColorStateList(new[]
            {
                new int[] { Android.Resource.Attribute.StateChecked },
                new int[0]
            }, new[]
            {
                Context.GetColor(Utils.Extensions.ResolveResourceAttribute(Context, Resource.Attribute.colorPrimary)),
                Context.GetColor(Utils.Extensions.ResolveResourceAttribute(Context, Resource.Attribute.textLightColor))
            }));

            chipWarning.ChipBackgroundColor = new ColorStateList(new[]
            {
                new int[] { Android.Resource.Attribute.StateChecked },
                new int[0]
            }, new[]
            {
                Context.GetColor(Resource.Color.orange),
                Context.GetColor(Utils.Extensions.ResolveResourceAttribute(Context, Resource.Attribute.colorPrimary))
            });

            chipWarning.ChipIconTint = new ColorStateList(new[]
            {
                new int[] { Android.Resource.Attribute.StateChecked },
                new int[0]
            }, new[]
            {
                Context.GetColor(Utils.Extensions.ResolveResourceAttribute(Context, Resource.Attribute.colorPrimary)),
                Context.GetColor(Resource.Color.orange)
            });

            chipWarning.SetTextColor(new ColorStateList(new[]
            {
                new int[] { Android.Resource.Attribute.StateChecked },
                new int[0]
            }, new[]
            {
                Context.GetColor(Utils.Extensions.ResolveResourceAttribute(Context, Resource.Attribute.colorPrimary)),
                Context.GetColor(Utils.Extensions.ResolveResourceAttribute(Context, Resource.Attribute.textLightColor))
            }));

            chipInformation.ChipBackgroundColor = new ColorStateList(new[]
            {
                new int[] { Android.Resource.Attribute.StateChecked },
                new int[0]
            }, new[]
            {
                Context.GetColor(Resource.Color.primary),
                Context.GetColor(Utils.Extensions.ResolveResourceAttribute(Context, Resource.Attribute.colorPrimary))
            });

            chipInformation.ChipIconTint = new ColorStateList(new[]
            {
                new int[] { Android.Resource.Attribute.StateChecked },
                new int[0]
            }, new[]
            {
                Context.GetColor(Utils.Extensions.ResolveResourceAttribute(Context, Resource.Attribute.colorPrimary)),
                Context.GetColor(Resource.Color.primary)
            });

            chipInformation.SetTextColor(new ColorStateList(new[]
            {
                new int[] { Android.Resource.Attribute.StateChecked },
                new int[0]
            }, new[]
            {
                Context.GetColor(Utils.Extensions.ResolveResourceAttribute(Context, Resource.Attribute.colorPrimary)),
                Context.GetColor(Utils.Extensions.ResolveResourceAttribute(Context, Resource.Attribute.textLightColor))
            }));

            chipGroup.SetOnCheckedChangeListener(this);
        }

        private RecyclerView.ViewHolder CreateViewHolder(ViewGroup parent, int viewType)
        {
            // The int view type is cast back to ViewType, and an unknown type yields null. Message
            // rows get OnSubtitleClick, so a tap on a subtitle runs ContactCommand with the object
            // it passes.
            return (ViewType)viewType switch
            {
                ViewType.Video => new VideoViewHolder(parent.Inflate(Resource.Layout.messages_video_item, false)),
                ViewType.Message => new MessagesViewHolder(parent.Inflate(Resource.Layout.messages_item, false)) { OnSubtitleClick = OnSubtitleClick},
                _ => null
            };
        }

        private void OnSubtitleClick(object obj)
        {
            tabViewModel?.ContactCommand.Execute(obj);
        }

        private void BindViewHolder(RecyclerView.ViewHolder viewHolder, BaseMessage item, int position)
        {
            // The item is cast to the message type of the holder, so each holder type has to
            // receive items of its matching type.
            if (viewHolder is MessagesViewHolder messageViewHolder)
            {
                messageViewHolder.Bind((SystemMessage) item);
            }
            else if (viewHolder is VideoViewHolder videoViewHolder)
            {
                videoViewHolder.Bind((VideoMessage)item);
            }
        }

        private int GetItemViewType(int position)
        {
            // Every position reports Message, so each row is inflated from messages_item with a
            // MessagesViewHolder.
            return (int)ViewType.Message;
        }

        public void Localize()
        {
            chipError.Text = Strings.MessagesFilterError;
            chipInformation.Text = Strings.MessagesFilterInformation;
            chipWarning.Text = Strings.MessagesFilterWarning;

            upgradeButton.Text = Strings.UpgradeToSmartGuardButton;
            emptyRecyclerView.Text = Strings.MessagesEmptyListText;

            // Makes every displayed row bind again after the texts above are switched.
            recyclerView.GetAdapter()?.NotifyDataSetChanged();
        }

        enum ViewType
        {
            /// <summary>
            /// Enum values double as RecyclerView view type ints: Video is 0 and Message is 1.
            /// </summary>
            Video,
            Message,
        }
    }
}
