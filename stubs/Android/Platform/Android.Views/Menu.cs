// Stands in for android.view.Menu / MenuItem / MenuInflater: in-memory menus read from the app's
// Resources/menu/<name>.xml.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using StandIn;

namespace Android.Views
{
    public interface IMenu
    {
        int Size();

        IMenuItem GetItem(int index);

        IMenuItem FindItem(int id);

        void RemoveItem(int id);

        void Clear();

        bool HasVisibleItems { get; }

        IMenuItem Add(int groupId, int itemId, int order, string title);

        IMenuItem Add(string title);
    }

    public interface IMenuItem
    {
        int ItemId { get; }

        int GroupId { get; }

        int Order { get; }

        Java.Lang.ICharSequence TitleFormatted { get; }

        bool IsVisible { get; }

        bool IsEnabled { get; }

        bool IsChecked { get; }

        bool IsCheckable { get; }

        Drawable Icon { get; }

        IMenuItem SetTitle(Java.Lang.ICharSequence title);

        IMenuItem SetCheckable(bool checkable);

        IMenuItem SetChecked(bool @checked);

        IMenuItem SetEnabled(bool enabled);

        IMenuItem SetVisible(bool visible);

        IMenuItem SetIcon(int iconRes);

        IMenuItem SetIcon(Drawable icon);
    }

    public static class IMenuItemExtensions
    {
        public static IMenuItem SetTitle(this IMenuItem menuItem, string title) => menuItem.SetTitle(title == null ? null : new Java.Lang.String(title));
    }

    public interface ISubMenu : IMenu
    {
    }

    public class MenuInflater : Java.Lang.Object
    {
        public MenuInflater(Context context)
        {
        }

        /// <summary>Adds the items of Resources/menu/&lt;name&gt;.xml to the menu.</summary>
        public void Inflate(int menuRes, IMenu menu)
        {
            var path = ResourceMap.FindFile(menuRes, "menu");
            if (path == null)
            {
                throw new Android.Content.Res.Resources.NotFoundException("Menu resource " + ResourceMap.GetName(menuRes) + " not found");
            }

            // The menu must be one this stub created, since any other IMenu fails this cast;
            // Android's MenuInflater accepts any Menu.
            AddItems(XDocument.Load(path).Root, (StandInMenu)menu, 0);
        }

        static void AddItems(XElement parent, StandInMenu menu, int groupId)
        {
            foreach (var element in parent.Elements())
            {
                var attrs = new XmlAttributeSet(element);
                // Only the group's id is read here, unlike Android, where a group's visible,
                // enabled and checkableBehavior attributes also apply to its items.
                if (element.Name.LocalName == "group")
                {
                    AddItems(element, menu, ResourceMap.Resolve(attrs.Android("id")));
                    continue;
                }

                if (element.Name.LocalName != "item")
                {
                    continue;
                }

                // A nested menu inside an item is not read, so no submenu is built; Android
                // inflates it as a SubMenu.
                var item = (StandInMenuItem)menu.Add(groupId, ResourceMap.Resolve(attrs.Android("id")), attrs.GetAttributeIntValue(XmlAttributeSet.AndroidNs, "orderInCategory", 0), attrs.Android("title") ?? "");
                item.SetCheckable(attrs.GetAttributeBooleanValue(XmlAttributeSet.AndroidNs, "checkable", false));
                item.SetChecked(attrs.GetAttributeBooleanValue(XmlAttributeSet.AndroidNs, "checked", false));
                item.SetVisible(attrs.GetAttributeBooleanValue(XmlAttributeSet.AndroidNs, "visible", true));
                item.SetEnabled(attrs.GetAttributeBooleanValue(XmlAttributeSet.AndroidNs, "enabled", true));
                var icon = ResourceMap.Resolve(attrs.Android("icon"));
                if (icon != 0)
                {
                    item.SetIcon(icon);
                }
            }
        }
    }

    /// <summary>The stand-in's menu: an ordered list of items.</summary>
    internal sealed class StandInMenu : Java.Lang.Object, IMenu
    {
        readonly List<StandInMenuItem> items = new List<StandInMenuItem>();

        internal event Action Changed;

        internal IReadOnlyList<StandInMenuItem> Items => items;

        public int Size() => items.Count;

        public IMenuItem GetItem(int index) => items[index];

        public IMenuItem FindItem(int id) => items.FirstOrDefault(i => i.ItemId == id);

        public void RemoveItem(int id)
        {
            // All items with this id are removed here, while Android removes only the first match.
            items.RemoveAll(i => i.ItemId == id);
            Changed?.Invoke();
        }

        public void Clear()
        {
            items.Clear();
            Changed?.Invoke();
        }

        public bool HasVisibleItems => items.Any(i => i.IsVisible);

        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new StandInMenuItem(this, groupId, itemId, order, title);
            // Items are appended in call order, so GetItem ignores the order value, unlike
            // Android, which places items by their order.
            items.Add(item);
            Changed?.Invoke();
            return item;
        }

        public IMenuItem Add(string title) => Add(0, 0, 0, title);

        internal void RaiseChanged() => Changed?.Invoke();
    }

    internal sealed class StandInMenuItem : Java.Lang.Object, IMenuItem
    {
        readonly StandInMenu menu;

        internal StandInMenuItem(StandInMenu menu, int groupId, int itemId, int order, string title)
        {
            this.menu = menu;
            GroupId = groupId;
            ItemId = itemId;
            Order = order;
            Title = title;
        }

        public int ItemId { get; }

        public int GroupId { get; }

        public int Order { get; }

        internal string Title { get; private set; }

        public Java.Lang.ICharSequence TitleFormatted => new Java.Lang.String(Title);

        public bool IsVisible { get; private set; } = true;

        public bool IsEnabled { get; private set; } = true;

        public bool IsChecked { get; private set; }

        public bool IsCheckable { get; private set; }

        public Drawable Icon { get; private set; }

        IMenuItem Changed()
        {
            menu.RaiseChanged();
            return this;
        }

        public IMenuItem SetTitle(Java.Lang.ICharSequence title)
        {
            // A null title becomes an empty string here; Android keeps null.
            Title = title?.ToString() ?? "";
            return Changed();
        }

        public IMenuItem SetCheckable(bool checkable)
        {
            IsCheckable = checkable;
            return Changed();
        }

        public IMenuItem SetChecked(bool @checked)
        {
            IsChecked = @checked;
            return Changed();
        }

        public IMenuItem SetEnabled(bool enabled)
        {
            IsEnabled = enabled;
            return Changed();
        }

        public IMenuItem SetVisible(bool visible)
        {
            IsVisible = visible;
            return Changed();
        }

        public IMenuItem SetIcon(int iconRes)
        {
            Icon = Drawable.ForResource(iconRes);
            return Changed();
        }

        public IMenuItem SetIcon(Drawable icon)
        {
            Icon = icon;
            return Changed();
        }

        public override string ToString() => Title;
    }
}
