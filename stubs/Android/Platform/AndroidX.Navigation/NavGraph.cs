// Stands in for androidx.navigation's graph model (NavDestination, NavGraph, NavAction, NavOptions),
// read from the app's navigation XML (Resources/xml/<name>.xml).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.OS;
using StandIn;

namespace AndroidX.Navigation
{
    public class NavDestination : Java.Lang.Object
    {
        internal readonly Dictionary<int, NavAction> Actions = new Dictionary<int, NavAction>();

        internal NavDestination(string navigatorName)
        {
            NavigatorName = navigatorName;
        }

        public int Id { get; internal set; }

        public string Label { get; internal set; }

        public string NavigatorName { get; }

        public NavGraph Parent { get; internal set; }

        /// <summary>The android:name of the destination (fragment, dialog or activity class).</summary>
        internal string ClassName { get; set; }

        public string DisplayName => ResourceMap.GetName(Id) ?? Id.ToString();

        public NavAction GetAction(int id) => Actions.TryGetValue(id, out var action) ? action : null;

        public override string ToString() => NavigatorName + " " + DisplayName + (ClassName != null ? " (" + ClassName + ")" : "");
    }

    public class NavGraph : NavDestination
    {
        readonly Dictionary<int, NavDestination> nodes = new Dictionary<int, NavDestination>();

        internal NavGraph() : base("navigation")
        {
        }

        public int StartDestination { get; set; }

        public int StartDestinationId => StartDestination;

        internal IEnumerable<NavDestination> Nodes => nodes.Values;

        internal void AddDestination(NavDestination node)
        {
            node.Parent = this;
            nodes[node.Id] = node;
        }

        /// <summary>The node with that id here or in a nested graph (or this graph itself).</summary>
        public NavDestination FindNode(int resId)
        {
            if (resId == Id)
            {
                return this;
            }

            if (nodes.TryGetValue(resId, out var node))
            {
                return node;
            }

            foreach (var nested in nodes.Values.OfType<NavGraph>())
            {
                var found = nested.FindNode(resId);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        /// <summary>Reads Resources/xml/&lt;graph&gt;.xml.</summary>
        internal static NavGraph Read(int graphResId)
        {
            var path = ResourceMap.FindFile(graphResId, "xml") ?? ResourceMap.FindFile("navigation", ResourceMap.GetName(graphResId) ?? "");
            if (path == null)
            {
                throw new Android.Content.Res.Resources.NotFoundException("Navigation graph " + ResourceMap.GetName(graphResId) + " not found under Resources/xml");
            }

            var root = XDocument.Load(path).Root;
            if (root.Name.LocalName != "navigation")
            {
                throw new Java.Lang.IllegalArgumentException("Navigation graph " + path + " must have <navigation> as its root");
            }

            var graph = (NavGraph)ReadNode(root);
            if (graph.Id == 0)
            {
                graph.Id = graphResId;
            }

            return graph;
        }

        static NavDestination ReadNode(XElement element)
        {
            var attrs = new XmlAttributeSet(element);
            var kind = element.Name.LocalName;
            NavDestination node;
            if (kind == "navigation")
            {
                var graph = new NavGraph();
                graph.StartDestination = ResourceMap.Resolve(attrs.App("startDestination"));
                foreach (var child in element.Elements())
                {
                    var childKind = child.Name.LocalName;
                    if (childKind == "action")
                    {
                        continue;
                    }

                    // Only these four tags become destinations; include, argument and deepLink
                    // children are skipped, whereas the library's NavInflater reads them.
                    if (childKind == "fragment" || childKind == "dialog" || childKind == "activity" || childKind == "navigation")
                    {
                        graph.AddDestination(ReadNode(child));
                    }
                }

                node = graph;
            }
            else
            {
                node = new NavDestination(kind);
            }

            node.Id = ResourceMap.Resolve(attrs.Android("id"));
            node.Label = attrs.Android("label");
            node.ClassName = attrs.Android("name");
            foreach (var actionElement in element.Elements().Where(e => e.Name.LocalName == "action"))
            {
                var actionAttrs = new XmlAttributeSet(actionElement);
                // Only launchSingleTop, popUpTo and popUpToInclusive are read; the action's
                // enterAnim, exitAnim, popEnterAnim and popExitAnim stay at -1, unlike
                // NavInflater, which reads them into NavOptions.
                var options = new NavOptions
                {
                    LaunchSingleTop = actionAttrs.GetAttributeBooleanValue(XmlAttributeSet.AppNs, "launchSingleTop", false),
                    PopUpToId = ResourceMap.Resolve(actionAttrs.App("popUpTo")),
                    PopUpToInclusive = actionAttrs.GetAttributeBooleanValue(XmlAttributeSet.AppNs, "popUpToInclusive", false),
                };
                var action = new NavAction(ResourceMap.Resolve(actionAttrs.App("destination")), options);
                node.Actions[ResourceMap.Resolve(actionAttrs.Android("id"))] = action;
            }

            return node;
        }
    }

    public class NavAction : Java.Lang.Object
    {
        internal NavAction(int destinationId, NavOptions options)
        {
            DestinationId = destinationId;
            NavOptions = options;
        }

        public int DestinationId { get; }

        public NavOptions NavOptions { get; }
    }

    public class NavOptions : Java.Lang.Object
    {
        internal NavOptions()
        {
        }

        internal bool LaunchSingleTop { get; set; }

        public int PopUpToId { get; internal set; } = -1;

        internal bool PopUpToInclusive { get; set; }

        public int EnterAnim { get; internal set; } = -1;

        public int ExitAnim { get; internal set; } = -1;

        public int PopEnterAnim { get; internal set; } = -1;

        public int PopExitAnim { get; internal set; } = -1;

        public bool ShouldLaunchSingleTop() => LaunchSingleTop;

        public bool IsPopUpToInclusive => PopUpToInclusive;

        public class Builder : Java.Lang.Object
        {
            readonly NavOptions options = new NavOptions();

            public Builder SetLaunchSingleTop(bool singleTop)
            {
                options.LaunchSingleTop = singleTop;
                return this;
            }

            public Builder SetPopUpTo(int destinationId, bool inclusive)
            {
                options.PopUpToId = destinationId;
                options.PopUpToInclusive = inclusive;
                return this;
            }

            /// <summary>
            /// saveState is ignored here; the library's builder keeps it in the NavOptions it
            /// builds.
            /// </summary>
            public Builder SetPopUpTo(int destinationId, bool inclusive, bool saveState) => SetPopUpTo(destinationId, inclusive);

            /// <summary>
            /// Does nothing, while the library's builder records restoreState in the built
            /// NavOptions.
            /// </summary>
            public Builder SetRestoreState(bool restoreState) => this;

            public Builder SetEnterAnim(int enterAnim)
            {
                options.EnterAnim = enterAnim;
                return this;
            }

            public Builder SetExitAnim(int exitAnim)
            {
                options.ExitAnim = exitAnim;
                return this;
            }

            public Builder SetPopEnterAnim(int popEnterAnim)
            {
                options.PopEnterAnim = popEnterAnim;
                return this;
            }

            public Builder SetPopExitAnim(int popExitAnim)
            {
                options.PopExitAnim = popExitAnim;
                return this;
            }

            public NavOptions Build() => new NavOptions
            {
                LaunchSingleTop = options.LaunchSingleTop,
                PopUpToId = options.PopUpToId,
                PopUpToInclusive = options.PopUpToInclusive,
                EnterAnim = options.EnterAnim,
                ExitAnim = options.ExitAnim,
                PopEnterAnim = options.PopEnterAnim,
                PopExitAnim = options.PopExitAnim,
            };
        }
    }

    /// <summary>One entry of the controller's back stack.</summary>
    public class NavBackStackEntry : Java.Lang.Object
    {
        internal NavBackStackEntry(NavDestination destination, Bundle arguments)
        {
            Destination = destination;
            Arguments = arguments;
        }

        public NavDestination Destination { get; }

        public Bundle Arguments { get; internal set; }

        internal AndroidX.Fragment.App.Fragment Fragment { get; set; }

        internal bool IsDialog => Destination.NavigatorName == "dialog";

        public override string ToString() => Destination.ToString();
    }
}
