// Stands in for android.view.LayoutInflater: reads the app's layout XML (Resources/layout/<name>.xml in
// the output folder) and makes each element's view by its tag; <include>, <merge>, <fragment> and
// FragmentContainerView android:name are handled.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Util;
using StandIn;

namespace Android.Views
{
    public class LayoutInflater : Java.Lang.Object
    {
        internal LayoutInflater(Context context, object fragmentOwner)
        {
            Context = context;
            FragmentOwner = fragmentOwner;
        }

        public Context Context { get; }

        /// <summary>The activity or fragment whose fragment manager takes the &lt;fragment&gt; elements.</summary>
        internal object FragmentOwner { get; }

        public static LayoutInflater FromContext(Context context)
        {
            if (context is Android.App.Activity activity)
            {
                return activity.LayoutInflater;
            }

            var owner = (context as ContextWrapper)?.BaseContext as Android.App.Activity;
            return new LayoutInflater(context, owner);
        }

        public static LayoutInflater From(Context context) => FromContext(context);

        public virtual LayoutInflater CloneInContext(Context newContext) => new LayoutInflater(newContext, FragmentOwner);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var path = ResourceMap.FindFile(resource, "layout");
            if (path == null)
            {
                throw new Android.Content.Res.Resources.NotFoundException(
                    "Layout resource " + (ResourceMap.GetName(resource) ?? "0x" + resource.ToString("x8", CultureInfo.InvariantCulture)) + " not found under " + ResourceMap.BaseDirectory + "Resources/layout");
            }

            var element = XDocument.Load(path).Root;
            return Inflate(element, root, attachToRoot);
        }

        View Inflate(XElement element, ViewGroup root, bool attachToRoot)
        {
            if (element.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot)
                {
                    throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                }

                InflateChildren(element, root);
                return root;
            }

            var view = CreateView(element, root);
            var attrs = new XmlAttributeSet(element);
            if (root != null)
            {
                view.LayoutParameters = MakeLayoutParams(root, attrs);
            }

            if (view is ViewGroup group)
            {
                InflateChildren(element, group);
            }

            view.FinishInflate();
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }

            return view;
        }

        void InflateChildren(XElement parentElement, ViewGroup parent)
        {
            foreach (var child in parentElement.Elements())
            {
                var tag = child.Name.LocalName;
                // These elements are skipped, so no focus is requested and no keyed tag is set;
                // Android does both.
                if (tag == "requestFocus" || tag == "tag")
                {
                    continue;
                }

                if (tag == "include")
                {
                    Include(child, parent);
                    continue;
                }

                var view = CreateView(child, parent);
                view.LayoutParameters = MakeLayoutParams(parent, new XmlAttributeSet(child));
                if (view is ViewGroup group)
                {
                    InflateChildren(child, group);
                }

                view.FinishInflate();
                parent.AddView(view);
            }
        }

        void Include(XElement element, ViewGroup parent)
        {
            var attrs = new XmlAttributeSet(element);
            var layout = ResourceMap.Resolve(attrs.GetAttributeValue(null, "layout"));
            var path = ResourceMap.FindFile(layout, "layout");
            if (path == null)
            {
                throw new InflateException("You must specify a valid layout reference in <include>: " + attrs.GetAttributeValue(null, "layout"));
            }

            var included = XDocument.Load(path).Root;
            if (included.Name.LocalName == "merge")
            {
                InflateChildren(included, parent);
                return;
            }

            var view = Inflate(included, parent, false);
            var id = attrs.Android("id");
            if (id != null)
            {
                view.Id = ResourceMap.Resolve(id);
            }

            var visibility = attrs.Android("visibility");
            if (visibility != null)
            {
                view.Visibility = ParseVisibility(visibility);
            }

            if (attrs.Android("layout_width") != null && attrs.Android("layout_height") != null)
            {
                view.LayoutParameters = MakeLayoutParams(parent, attrs);
            }

            parent.AddView(view);
        }

        View CreateView(XElement element, ViewGroup parent)
        {
            var tag = element.Name.LocalName;
            var attrs = new XmlAttributeSet(element);
            if (tag == "view")
            {
                tag = attrs.ClassAttribute ?? "View";
            }

            var fragmentClass = attrs.Android("name") ?? attrs.GetAttributeValue(null, "class");
            var isFragmentTag = tag == "fragment" || tag == "androidx.fragment.app.FragmentContainerView";
            if (tag == "fragment")
            {
                tag = "androidx.fragment.app.FragmentContainerView";
            }

            var type = TypeFinder.Find(tag);
            if (type == null || !typeof(View).IsAssignableFrom(type))
            {
                throw new InflateException("Binary XML file: Error inflating class " + tag + " (no stand-in type for it)");
            }

            var view = Construct(type, attrs);
            view.ApplyXmlAttributes(attrs);
            if (isFragmentTag && !string.IsNullOrEmpty(fragmentClass))
            {
                AndroidX.Fragment.App.FragmentManager.AddInflatedFragment(this, (AndroidX.Fragment.App.FragmentContainerView)view, fragmentClass, attrs);
            }

            return view;
        }

        View Construct(Type type, IAttributeSet attrs)
        {
            var withAttrs = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(Context), typeof(IAttributeSet) }, null);
            try
            {
                if (withAttrs != null)
                {
                    return (View)withAttrs.Invoke(new object[] { Context, attrs });
                }

                // Android inflates only through the (Context, AttributeSet) constructor; this stub
                // also accepts a (Context) one.
                var plain = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(Context) }, null);
                if (plain != null)
                {
                    return (View)plain.Invoke(new object[] { Context });
                }
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                // The constructor's own exception is rethrown as it is; Android wraps it in an
                // InflateException naming the class.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }

            throw new InflateException("Error inflating class " + type.FullName + ": no (Context, IAttributeSet) or (Context) constructor");
        }

        static ViewGroup.LayoutParams MakeLayoutParams(ViewGroup parent, XmlAttributeSet attrs)
        {
            var width = ParseSize(attrs.Android("layout_width"));
            var height = ParseSize(attrs.Android("layout_height"));
            var layoutParams = parent.GenerateLayoutParams(width, height);
            if (layoutParams is ViewGroup.MarginLayoutParams margins)
            {
                var all = attrs.Android("layout_margin");
                if (all != null)
                {
                    var m = ParseSize(all);
                    margins.SetMargins(m, m, m, m);
                }

                // Each side set on its own replaces the value from layout_margin, where Android
                // ignores the single sides once layout_margin is given; start and end are taken as
                // left and right, as in a left-to-right layout, and layout_marginHorizontal and
                // layout_marginVertical are not read.
                margins.LeftMargin = ParseSize(attrs.Android("layout_marginStart") ?? attrs.Android("layout_marginLeft"), margins.LeftMargin);
                margins.RightMargin = ParseSize(attrs.Android("layout_marginEnd") ?? attrs.Android("layout_marginRight"), margins.RightMargin);
                margins.TopMargin = ParseSize(attrs.Android("layout_marginTop"), margins.TopMargin);
                margins.BottomMargin = ParseSize(attrs.Android("layout_marginBottom"), margins.BottomMargin);
            }

            var gravity = attrs.Android("layout_gravity");
            var gravityProperty = gravity == null ? null : layoutParams.GetType().GetProperty("Gravity");
            if (gravityProperty != null && gravityProperty.PropertyType == typeof(GravityFlags) && gravityProperty.CanWrite)
            {
                gravityProperty.SetValue(layoutParams, ParseGravity(gravity));
            }

            return layoutParams;
        }

        internal static GravityFlags ParseGravity(string value)
        {
            var result = GravityFlags.NoGravity;
            foreach (var part in value.Split('|'))
            {
                switch (part.Trim())
                {
                    case "start": result |= GravityFlags.Start; break;
                    case "end": result |= GravityFlags.End; break;
                    case "left": result |= GravityFlags.Left; break;
                    case "right": result |= GravityFlags.Right; break;
                    case "top": result |= GravityFlags.Top; break;
                    case "bottom": result |= GravityFlags.Bottom; break;
                    case "center": result |= GravityFlags.Center; break;
                    case "center_vertical": result |= GravityFlags.CenterVertical; break;
                    case "center_horizontal": result |= GravityFlags.CenterHorizontal; break;
                    // Words not listed, such as fill_vertical or fill_horizontal, add nothing;
                    // Android's gravity attribute accepts them.
                    case "fill": result |= GravityFlags.Fill; break;
                }
            }

            return result;
        }

        internal static int ParseSize(string value, int fallback = ViewGroup.LayoutParams.WrapContent)
        {
            switch (value)
            {
                // A missing width or height becomes the fallback, wrap content by default; Android
                // throws a RuntimeException asking for the layout_width or layout_height
                // attribute.
                case null:
                case "":
                    return fallback;
                case "match_parent":
                case "fill_parent":
                    return ViewGroup.LayoutParams.MatchParent;
                case "wrap_content":
                    return ViewGroup.LayoutParams.WrapContent;
            }

            if (value.StartsWith("@", StringComparison.Ordinal))
            {
                var id = ResourceMap.Resolve(value);
                return id == 0 ? fallback : Android.Content.Res.Resources.Shared.GetDimensionPixelSize(id);
            }

            return (int)(Android.Content.Res.Resources.Shared.ToPixels(value) + 0.5f);
        }

        internal static ViewStates ParseVisibility(string value)
        {
            switch (value)
            {
                case "gone": return ViewStates.Gone;
                case "invisible": return ViewStates.Invisible;
                default: return ViewStates.Visible;
            }
        }
    }

    public class InflateException : Java.Lang.RuntimeException
    {
        public InflateException(string message) : base(message)
        {
        }
    }
}
