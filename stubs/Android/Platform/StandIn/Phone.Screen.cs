// The stand-in phone's screen (host and test plumbing, not part of Android): what is visible, the screen
// as text, and the user's hands (tap, type, check, back, scan, push, drag...). Each action runs on the
// calling (main) thread and then pumps the looper until idle.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.DrawerLayout.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using AndroidX.ViewPager2.Widget;
using Google.Android.Material.Navigation;
using Google.Android.Material.Slider;
using Google.Android.Material.Tabs;
using Xamarin.Essentials;

namespace StandIn
{
    public static partial class Phone
    {
        static int toastsShown;
        static int handoffsShown;
        static int errorsShown;

        /// <summary>The root view of the top-most window: the top dialog's, else the current activity's.</summary>
        static View TopRoot()
        {
            var dialog = OpenDialogs.LastOrDefault();
            if (dialog != null)
            {
                return dialog.Window.DecorView;
            }

            return CurrentActivity?.Window.DecorView;
        }

        /// <summary>The visible view tree of the top-most window, depth-first (only a pager's current page, only an open drawer).</summary>
        public static IEnumerable<View> VisibleViews()
        {
            var root = TopRoot();
            return root == null ? Enumerable.Empty<View>() : Walk(root, 0).Select(v => v.View);
        }

        static IEnumerable<(View View, int Depth)> Walk(View view, int depth)
        {
            if (view.Visibility != ViewStates.Visible)
            {
                yield break;
            }

            yield return (view, depth);
            if (!(view is ViewGroup group))
            {
                yield break;
            }

            IEnumerable<View> children = group.Children.ToArray();
            if (view is ViewPager2 pager)
            {
                var page = pager.CurrentPageView;
                children = page == null ? Enumerable.Empty<View>() : children.SelectMany(c => c is RecyclerView ? new[] { page } : new[] { c });
            }
            else if (view is DrawerLayout drawer)
            {
                var drawerView = drawer.DrawerView;
                children = drawer.IsOpen ? new[] { drawerView } : children.Where(c => c != drawerView);
            }

            foreach (var child in children)
            {
                if (child == null)
                {
                    continue;
                }

                foreach (var item in Walk(child, depth + 1))
                {
                    yield return item;
                }
            }
        }

        // --- the screen as text ---

        /// <summary>The screen as text: the top window's views (one line a view), then what else is on top or was handed out.</summary>
        public static string Describe()
        {
            var text = new StringBuilder();
            var activity = CurrentActivity;
            if (activity == null)
            {
                text.AppendLine("(no activity: the app has closed)");
            }
            else
            {
                text.AppendLine("== " + activity.GetType().Name + Destination(activity) + (OpenDialogs.Count > 0 ? "  (under the dialog)" : "") + " ==");
            }

            var dialog = OpenDialogs.LastOrDefault();
            if (dialog != null)
            {
                text.AppendLine("== dialog: " + DialogName(dialog) + " ==");
            }

            var root = TopRoot();
            if (root != null)
            {
                foreach (var (view, depth) in Walk(root, 0))
                {
                    var line = DescribeView(view);
                    if (line != null)
                    {
                        text.Append(new string(' ', Math.Max(0, depth - 1) * 2)).AppendLine(line);
                    }
                }
            }

            if (Popup != null)
            {
                text.AppendLine("== popup menu ==");
                foreach (var item in ((StandInMenu)Popup.Menu).Items.Where(i => i.IsVisible))
                {
                    text.AppendLine("  " + MenuItemText(item));
                }
            }

            if (Acr.UserDialogs.UserDialogs.Instance is Acr.UserDialogs.UserDialogsImpl dialogs && dialogs.IsLoading)
            {
                text.AppendLine("(loading" + (string.IsNullOrEmpty(dialogs.LoadingTitle) ? "" : ": " + dialogs.LoadingTitle) + ")");
            }

            var toasts = Toasts;
            for (; toastsShown < toasts.Count; toastsShown++)
            {
                text.AppendLine("toast: " + toasts[toastsShown]);
            }

            var handed = DeviceHandoff.Items;
            for (; handoffsShown < handed.Count; handoffsShown++)
            {
                text.AppendLine("handed to the device: " + handed[handoffsShown].Kind + ": " + handed[handoffsShown].What);
            }

            var errors = Errors;
            for (; errorsShown < errors.Count; errorsShown++)
            {
                text.AppendLine("!! error: " + errors[errorsShown].GetType().Name + ": " + errors[errorsShown].Message);
            }

            return text.ToString();
        }

        static string Destination(Activity activity)
        {
            if (activity is AndroidX.Fragment.App.FragmentActivity fragmentActivity
                && fragmentActivity.SupportFragmentManager.PrimaryNavigationFragment is AndroidX.Navigation.Fragment.NavHostFragment host)
            {
                var destination = host.NavController.CurrentDestination;
                var fragment = host.ChildFragmentManager.PrimaryNavigationFragment;
                return destination == null ? "" : " / " + destination.DisplayName + (fragment != null ? " (" + fragment.GetType().Name + ")" : "");
            }

            return "";
        }

        static string DialogName(Dialog dialog)
        {
            foreach (var activity in Stack)
            {
                if (activity is AndroidX.Fragment.App.FragmentActivity fragmentActivity)
                {
                    var owner = FindDialogFragment(fragmentActivity.SupportFragmentManager, dialog);
                    if (owner != null)
                    {
                        return owner.GetType().Name + " (" + dialog.GetType().Name + ")";
                    }
                }
            }

            return dialog.GetType().Name;
        }

        static AndroidX.Fragment.App.DialogFragment FindDialogFragment(AndroidX.Fragment.App.FragmentManager manager, Dialog dialog)
        {
            foreach (var fragment in manager.Fragments)
            {
                if (fragment is AndroidX.Fragment.App.DialogFragment dialogFragment && dialogFragment.Dialog == dialog)
                {
                    return dialogFragment;
                }

                var child = fragment.ChildManagerIfAny == null ? null : FindDialogFragment(fragment.ChildManagerIfAny, dialog);
                if (child != null)
                {
                    return child;
                }
            }

            return null;
        }

        static string IdName(View view) => view.Id != View.NoId && ResourceMap.TryGetName(view.Id, out var kind, out var name) && kind == "Id" && !name.StartsWith("standin_", StringComparison.Ordinal) ? name : null;

        static string Quote(string s) => "\"" + (s ?? "").Replace("\n", "\\n") + "\"";

        static string MenuItemText(IMenuItem item) => Quote(((StandInMenuItem)item).Title)
            + (item.ItemId != 0 && ResourceMap.GetName(item.ItemId) is string n ? " #" + n : "")
            + (item.IsChecked ? " [checked]" : "")
            + (!item.IsEnabled ? " [disabled]" : "");

        /// <summary>One line for a view worth showing (named, with text, tappable, or a row), else null.</summary>
        static string DescribeView(View view)
        {
            var parts = new List<string>();
            var id = IdName(view);
            if (id != null)
            {
                parts.Add(id);
            }

            parts.Add(view.GetType().Name);
            var interesting = id != null;
            switch (view)
            {
                case AutoCompleteTextView auto:
                    parts.Add(Quote(auto.Text));
                    if (auto.Adapter != null)
                    {
                        parts.Add("choices: " + string.Join(" | ", Enumerable.Range(0, auto.Adapter.Count).Select(i => auto.Adapter.GetItem(i)?.ToString())));
                    }

                    interesting = true;
                    break;
                case EditText edit:
                    parts.Add(Quote(edit.Text));
                    if (!string.IsNullOrEmpty(edit.Hint))
                    {
                        parts.Add("hint=" + Quote(edit.Hint));
                    }

                    interesting = true;
                    break;
                case CompoundButton compound:
                    parts.Add(compound.Checked ? "[x]" : "[ ]");
                    if (!string.IsNullOrEmpty(compound.Text))
                    {
                        parts.Add(Quote(compound.Text));
                    }

                    interesting = true;
                    break;
                case CheckedTextView checkedText:
                    parts.Add(checkedText.Checked ? "[x]" : "[ ]");
                    parts.Add(Quote(checkedText.Text));
                    interesting = true;
                    break;
                case TextView textView:
                    if (!string.IsNullOrEmpty(textView.Text))
                    {
                        parts.Add(Quote(textView.Text));
                        interesting = true;
                    }

                    if (view is Google.Android.Material.Button.MaterialButton material && material.Checkable)
                    {
                        parts.Add(material.Checked ? "[checked]" : "[unchecked]");
                    }

                    break;
                case ImageView image:
                    if (image.ImageResourceId != 0)
                    {
                        parts.Add(ResourceMap.GetName(image.ImageResourceId));
                    }

                    break;
                case Android.Webkit.WebView web:
                    parts.Add(Quote(web.ShortText()));
                    var buttons = web.Clickables().Select(c => (c.Text.Length > 0 ? Quote(c.Text) + " " : "") + (c.Id.Length > 0 ? "#" + c.Id : "")).ToList();
                    if (buttons.Count > 0)
                    {
                        parts.Add("buttons: " + string.Join(", ", buttons));
                    }

                    if (web.EvaluatedScripts.Count > 0)
                    {
                        var script = web.EvaluatedScripts[web.EvaluatedScripts.Count - 1].Replace("\n", " ");
                        parts.Add("last script: " + (script.Length > 160 ? script.Substring(0, 120) + " ... " + script.Substring(script.Length - 40) : script));
                    }

                    interesting = true;
                    break;
                case Toolbar toolbar:
                    if (!string.IsNullOrEmpty(toolbar.Title))
                    {
                        parts.Add(Quote(toolbar.Title));
                    }

                    if (toolbar.HasNavigationAction)
                    {
                        parts.Add("[navigation]");
                    }

                    var actions = toolbar.StandInMenu.Items.Where(i => i.IsVisible).ToList();
                    if (actions.Count > 0)
                    {
                        parts.Add("menu: " + string.Join(", ", actions.Select(MenuItemText)));
                    }

                    interesting = true;
                    break;
                case NavigationBarView bar:
                    parts.Add("items: " + string.Join(", ", bar.StandInMenu.Items.Where(i => i.IsVisible).Select(MenuItemText)));
                    interesting = true;
                    break;
                case BaseSlider slider:
                    parts.Add(slider.Value.ToString(CultureInfo.InvariantCulture) + " (" + slider.ValueFrom.ToString(CultureInfo.InvariantCulture) + ".." + slider.ValueTo.ToString(CultureInfo.InvariantCulture) + ")");
                    interesting = true;
                    break;
                case ProgressBar _:
                    parts.Add("(busy)");
                    interesting = true;
                    break;
                case TabLayout.TabView tabView:
                    parts.Add("tab " + tabView.Tab.Position + (tabView.Tab.IsSelected ? " [selected]" : ""));
                    interesting = true;
                    break;
                case SwipeRefreshLayout refresh:
                    if (refresh.Refreshing)
                    {
                        parts.Add("(refreshing)");
                    }

                    break;
                case DrawerLayout drawer:
                    parts.Add(drawer.IsOpen ? "(menu open)" : "(menu closed)");
                    break;
            }

            if (view.ParentGroup is RecyclerView list)
            {
                parts.Insert(0, "row " + list.GetChildAdapterPosition(view) + ":");
                interesting = true;
            }

            if (!interesting && !(view.HasOnClickListeners && view.Enabled))
            {
                return null;
            }

            if (!view.Enabled)
            {
                parts.Add("[disabled]");
            }

            if (view.Selected && !(view is TabLayout.TabView))
            {
                parts.Add("[selected]");
            }

            if (view.Alpha == 0f)
            {
                parts.Add("[transparent]");
            }
            else if (view.Alpha < 1f)
            {
                parts.Add("[dimmed]");
            }

            return string.Join(" ", parts);
        }

        // --- the user's hands ---

        /// <summary>
        /// Taps what the screen shows under that name: a view by id name (name#N for the N-th such view,
        /// from 0), else a visible view, menu item, tab, choice, row or web page button (by its id or text) whose text equals
        /// (else contains) it, else a posted notification whose title or text contains it.
        /// </summary>
        public static bool Tap(string idOrText)
        {
            var done = Guard(() => TapNow(idOrText));
            RunUntilIdle();
            return done;
        }

        static bool TapNow(string idOrText)
        {
            if (Popup != null)
            {
                var popup = Popup;
                var items = ((StandInMenu)popup.Menu).Items.Where(i => i.IsVisible).ToList();
                var item = items.FirstOrDefault(i => ResourceMap.GetName(i.ItemId) == idOrText)
                    ?? items.FirstOrDefault(i => string.Equals(i.Title, idOrText, StringComparison.OrdinalIgnoreCase))
                    ?? items.FirstOrDefault(i => i.Title != null && i.Title.IndexOf(idOrText, StringComparison.OrdinalIgnoreCase) >= 0);
                if (item != null)
                {
                    popup.PerformItemClick(item);
                    return true;
                }
            }

            var targets = Targets().ToList();
            var byId = FindById(idOrText);
            if (byId != null)
            {
                var menuTarget = targets.FirstOrDefault(t => t.Id == idOrText && t.View == null);
                return TapView(byId);
            }

            var idTarget = targets.FirstOrDefault(t => t.Id == idOrText);
            if (idTarget.Action != null)
            {
                return idTarget.Action();
            }

            var target = targets.FirstOrDefault(t => string.Equals(t.Label?.Trim(), idOrText, StringComparison.OrdinalIgnoreCase));
            if (target.Action == null)
            {
                target = targets.FirstOrDefault(t => t.Label != null && t.Label.IndexOf(idOrText, StringComparison.OrdinalIgnoreCase) >= 0);
            }

            if (target.Action != null)
            {
                return target.Action();
            }

            // Else a notification the app posted, tapped in the notification shade.
            var posted = ((NotificationManager)SystemServices.Get(Android.Content.Context.NotificationService)).Shown
                .LastOrDefault(n => $"{n.Value.Title} | {n.Value.Text}".IndexOf(idOrText, StringComparison.OrdinalIgnoreCase) >= 0);
            return posted.Value != null && TapNotification(posted.Key);
        }

        /// <summary>What can be tapped by text: texts (going to their nearest tappable view), menu items, tabs, choices, web page buttons.</summary>
        static IEnumerable<(string Label, string Id, View View, Func<bool> Action)> Targets()
        {
            foreach (var view in VisibleViews().ToList())
            {
                switch (view)
                {
                    case NavigationBarView bar:
                        foreach (var item in bar.StandInMenu.Items.Where(i => i.IsVisible).ToList())
                        {
                            yield return (item.Title, ResourceMap.GetName(item.ItemId), null, () => bar.PerformItemSelected(item));
                        }

                        break;
                    case Toolbar toolbar:
                        foreach (var item in toolbar.StandInMenu.Items.Where(i => i.IsVisible).ToList())
                        {
                            yield return (item.Title, ResourceMap.GetName(item.ItemId), null, () => toolbar.PerformMenuItemClick(item));
                        }

                        break;
                    case Android.Webkit.WebView web:
                        foreach (var (id, text, onClick) in web.Clickables().ToList())
                        {
                            yield return (text, id, null, () => web.InterfaceCall(onClick) is { } call && CallJavascriptInterface(web, call.Interface, call.Method, call.Args));
                        }

                        break;
                    case AutoCompleteTextView auto when auto.Adapter != null && auto.Enabled:
                        for (var i = 0; i < auto.Adapter.Count; i++)
                        {
                            var position = i;
                            yield return (auto.Adapter.GetItem(i)?.ToString(), null, auto, () =>
                            {
                                auto.PerformCompletion(position);
                                return true;
                            });
                        }

                        break;
                    case TextView textView when !(textView is EditText) && !string.IsNullOrEmpty(textView.Text):
                        yield return (textView.Text, null, textView, () => TapView(NearestTappable(textView)));
                        break;
                }

                if (!string.IsNullOrEmpty(view.ContentDescription))
                {
                    yield return (view.ContentDescription, null, view, () => TapView(NearestTappable(view)));
                }
            }
        }

        /// <summary>A visible view by id name ("name" or "name#N").</summary>
        static View FindById(string name)
        {
            var index = 0;
            var hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out var n))
            {
                index = n;
                name = name.Substring(0, hash);
            }

            var id = ResourceMap.GetId("Id", name);
            if (id == 0)
            {
                return null;
            }

            return VisibleViews().Where(v => v.Id == id).Skip(index).FirstOrDefault();
        }

        static bool IsTappable(View view) =>
            view.HasOnClickListeners
            || view is CompoundButton
            || view is CheckedTextView
            || (view is Google.Android.Material.Button.MaterialButton material && material.Checkable)
            || view is TabLayout.TabView;

        static View NearestTappable(View view)
        {
            for (var v = view; v != null; v = v.ParentGroup)
            {
                if (IsTappable(v))
                {
                    return v;
                }
            }

            return view;
        }

        /// <summary>What a finger on the view does; false when the view takes no taps (or is disabled or made unclickable).</summary>
        static bool TapView(View view)
        {
            if (view.HasOnClickListeners && !view.Clickable)
            {
                return false;
            }

            for (var v = view; v != null; v = v.ParentGroup)
            {
                if (!v.Enabled && v == view)
                {
                    return false;
                }
            }

            switch (view)
            {
                case SwipeRefreshLayout refresh:
                    refresh.PerformRefresh();
                    return true;
                case Toolbar toolbar when toolbar.HasNavigationAction:
                    return toolbar.PerformNavigationClick();
                // The CheckedTextView is toggled here before its click listener runs, whereas on
                // Android the view does not toggle itself when clicked; a ListView in a choice
                // mode does that for it.
                case CheckedTextView checkedText:
                    checkedText.Toggle();
                    checkedText.CallOnClick();
                    return true;
                case View group when !IsTappable(group) && !(group.ParentGroup is RecyclerView):
                    var inner = NearestTappable(group);
                    return inner != group && TapView(inner);
            }

            return view.PerformClick() || IsTappable(view);
        }

        /// <summary>Puts the text into the edit field (or the value into the slider) with that id name, as typed.</summary>
        public static bool Type(string id, string text)
        {
            var done = Guard(() => TypeNow(id, text));
            RunUntilIdle();
            return done;
        }

        static bool TypeNow(string id, string text)
        {
            var view = FindById(id);
            var done = false;
            switch (view)
            {
                case Google.Android.Material.TextField.TextInputLayout layout when layout.EditText != null:
                    layout.EditText.Text = text;
                    done = true;
                    break;
                case TextView textView when textView.Enabled:
                    textView.Text = text;
                    done = true;
                    break;
                case BaseSlider slider when slider.Enabled && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value):
                    // A finger can only put the thumb between the ends, on a step.
                    value = Math.Max(slider.ValueFrom, Math.Min(slider.ValueTo, value));
                    if (slider.StepSize > 0)
                    {
                        value = slider.ValueFrom + (float)Math.Round((value - slider.ValueFrom) / slider.StepSize) * slider.StepSize;
                    }

                    slider.SetValue(value, true);
                    done = true;
                    break;
            }

            return done;
        }

        /// <summary>The keyboard's action key (Done) in the edit field with that id name.</summary>
        public static bool Submit(string id)
        {
            var done = Guard(() =>
            {
                if (FindById(id) is TextView textView && textView.Enabled)
                {
                    textView.OnEditorAction(Android.Views.InputMethods.ImeAction.Done);
                    return true;
                }

                return false;
            });
            RunUntilIdle();
            return done;
        }

        /// <summary>Toggles the check box, switch, chip, radio or toggle button with that id name (or text), as a tap does.</summary>
        public static bool Check(string idOrText)
        {
            var done = Guard(() =>
            {
                var view = FindById(idOrText)
                    ?? VisibleViews().FirstOrDefault(v => v is TextView t && (v is CompoundButton || v is CheckedTextView || v is Google.Android.Material.Button.MaterialButton) && string.Equals(t.Text, idOrText, StringComparison.OrdinalIgnoreCase));
                return view != null && view.Enabled && IsTappable(view) && TapView(view);
            });
            RunUntilIdle();
            return done;
        }

        /// <summary>The back key: a popup menu closes, else the top dialog is cancelled, else an open drawer closes, else the activity handles it.</summary>
        public static void Back()
        {
            Guard(BackNow);
            RunUntilIdle();
        }

        static bool BackNow()
        {
            if (Popup != null)
            {
                Popup.Dismiss();
            }
            else if (OpenDialogs.LastOrDefault() is Dialog dialog)
            {
                dialog.OnBackPressed();
            }
            else if (CurrentActivity is Activity activity)
            {
                var drawer = Walk(activity.Window.DecorView, 0).Select(v => v.View).OfType<DrawerLayout>().FirstOrDefault(d => d.IsOpen);
                if (drawer != null)
                {
                    drawer.Close();
                }
                else
                {
                    activity.OnBackPressed();
                }
            }

            return true;
        }

        /// <summary>The camera sees a code with that text: it goes to the scanner that started scanning last.</summary>
        public static bool Scan(string text)
        {
            var done = Guard(() => ZXing.Mobile.ZXingScannerFragment.Deliver(text));
            RunUntilIdle();
            return done;
        }

        /// <summary>A push message arrives: the app's FirebaseMessagingService gets it in OnMessageReceived.</summary>
        public static bool Push(string title, string body)
        {
            var serviceType = AppTypes().FirstOrDefault(t => typeof(Firebase.Messaging.FirebaseMessagingService).IsAssignableFrom(t)
                && t != typeof(Firebase.Messaging.FirebaseMessagingService) && !t.IsAbstract);
            if (serviceType == null)
            {
                return false;
            }

            var done = Guard(() =>
            {
                // Each push here goes to OnMessageReceived on a freshly created service. With real
                // Firebase, a notification message that arrives while the app is in the background
                // goes to the system tray instead.
                var service = (Firebase.Messaging.FirebaseMessagingService)Activator.CreateInstance(serviceType);
                service.OnCreate();
                service.OnMessageReceived(new Firebase.Messaging.RemoteMessage(title, body));
                return true;
            });
            RunUntilIdle();
            return done;
        }

        /// <summary>Taps a notification the app posted (the last one when no id is given): its intent is sent.</summary>
        public static bool TapNotification(int? id = null)
        {
            var manager = (NotificationManager)SystemServices.Get(Android.Content.Context.NotificationService);
            var shown = manager.Shown;
            if (shown.Count == 0)
            {
                return false;
            }

            var key = id ?? shown.Keys.Last();
            if (!shown.TryGetValue(key, out var notification))
            {
                return false;
            }

            if (notification.AutoCancel)
            {
                manager.Cancel(key);
            }

            var done = Guard(() =>
            {
                notification.ContentIntent?.Send();
                return true;
            });
            RunUntilIdle();
            return done;
        }

        /// <summary>
        /// Drags a row of the list (with that id name) onto another position through its ItemTouchHelper callback:
        /// OnSelectedChanged(drag), OnMove(list, holder(from), holder(to)), ClearView, OnSelectedChanged(idle).
        /// </summary>
        public static bool Drag(string recyclerId, int from, int to) => FindById(recyclerId) is RecyclerView list && Drag(list, from, to);

        public static bool Drag(RecyclerView recyclerView, int from, int to)
        {
            var helper = ItemTouchHelper.For(recyclerView);
            var moving = recyclerView.FindViewHolderForAdapterPosition(from);
            if (helper == null || moving == null || recyclerView.FindViewHolderForAdapterPosition(to) == null)
            {
                return false;
            }

            var callback = helper.TouchCallback;
            var target = recyclerView.FindViewHolderForAdapterPosition(to);
            var moved = Guard(() =>
            {
                // On Android, ItemTouchHelper follows the finger and calls OnMoved after each
                // OnMove that returns true. Here a single OnMove goes straight from the source
                // row's holder to the target's, and OnMoved is never called.
                callback.OnSelectedChanged(moving, ItemTouchHelper.ActionStateDrag);
                var done = from != to && callback.OnMove(recyclerView, moving, target);
                callback.ClearView(recyclerView, moving);
                callback.OnSelectedChanged(null, ItemTouchHelper.ActionStateIdle);
                return done;
            });
            RunUntilIdle();
            return moved;
        }

        /// <summary>The page's script calls a method of an object the app added with AddJavascriptInterface (on another thread, as a WebView does).</summary>
        public static bool CallJavascriptInterface(string webViewId, string interfaceName, string method, params string[] args)
            => FindById(webViewId) is Android.Webkit.WebView webView && CallJavascriptInterface(webView, interfaceName, method, args);

        public static bool CallJavascriptInterface(Android.Webkit.WebView webView, string interfaceName, string method, params string[] args)
        {
            if (!webView.JavascriptInterfaces.TryGetValue(interfaceName, out var target))
            {
                return false;
            }

            // Here the method name matches regardless of case, and either [JavascriptInterface] or
            // [Export] makes a method reachable. In a real WebView the page must use the exact
            // name, and on Xamarin.Android a method needs both attributes.
            var methodInfo = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name.Equals(method, StringComparison.OrdinalIgnoreCase)
                    && m.GetParameters().Length == args.Length
                    && (m.GetCustomAttribute<Android.Webkit.JavascriptInterfaceAttribute>() != null || m.GetCustomAttribute<Java.Interop.ExportAttribute>() != null));
            if (methodInfo == null)
            {
                return false;
            }

            var done = Guard(() =>
            {
                var values = methodInfo.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
                Task.Run(() => methodInfo.Invoke(target, values)).GetAwaiter().GetResult();
                return true;
            });
            RunUntilIdle();
            return done;
        }

        /// <summary>Runs a user action; what the app throws is reported (Errors, stderr) as on the looper, and the action counts as not done.</summary>
        static bool Guard(Func<bool> action)
        {
            // Exceptions thrown by the app are caught here, so the run carries on, whereas on
            // Android an exception left uncaught on the main thread ends the app.
            try
            {
                return action();
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                ReportError(ex.InnerException);
                return false;
            }
            catch (Exception ex)
            {
                ReportError(ex);
                return false;
            }
        }

        static IEnumerable<Type> AppTypes()
        {
            var ownName = typeof(Phone).Assembly.GetName().Name;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && a.GetReferencedAssemblies().Any(r => r.Name == ownName)))
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    types = ex.Types.Where(t => t != null).ToArray();
                }

                foreach (var type in types)
                {
                    yield return type;
                }
            }
        }
    }
}
