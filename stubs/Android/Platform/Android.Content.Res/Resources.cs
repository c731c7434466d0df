// Stands in for android.content.res.Resources (and its Theme): colors, dimensions and theme
// attributes read from the app's Resources/values/*.xml copied to the output folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Graphics.Drawables;
using Android.Util;

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources Shared = new Resources();

        Dictionary<string, string> dimens;

        /// <summary>A portrait phone of 1080 x 2340 pixels at 420 dpi (density 2.625).</summary>
        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics
        {
            Density = 2.625f,
            ScaledDensity = 2.625f,
            DensityDpi = 420,
            WidthPixels = 1080,
            HeightPixels = 2340,
            Xdpi = 420,
            Ydpi = 420,
        };

        public Configuration Configuration { get; } = new Configuration();

        public Android.Graphics.Color GetColor(int id, Theme theme) => new Android.Graphics.Color(StandIn.ResourceMap.GetColor(id));

        public Android.Graphics.Color GetColor(int id) => new Android.Graphics.Color(StandIn.ResourceMap.GetColor(id));

        public Drawable GetDrawable(int id) => Drawable.ForResource(id);

        public Drawable GetDrawable(int id, Theme theme) => Drawable.ForResource(id);

        /// <summary>
        /// Gives the resource's name, or an empty string for an unknown id, not the string's text;
        /// Android returns the text and throws NotFoundException.
        /// </summary>
        public string GetString(int id) => StandIn.ResourceMap.GetName(id) ?? "";

        public string GetResourceName(int id) => StandIn.ResourceMap.GetName(id);

        /// <summary>
        /// An unknown id, a missing dimen or a unit other than dp, dip, sp or px gives 0; Android
        /// converts pt, in and mm and throws when missing.
        /// </summary>
        public float GetDimension(int id)
        {
            var name = StandIn.ResourceMap.GetName(id);
            if (name == null)
            {
                return 0;
            }

            lock (this)
            {
                if (dimens == null)
                {
                    dimens = ReadValues("dimen");
                }
            }

            return dimens.TryGetValue(name, out var value) ? ToPixels(value) : 0;
        }

        public int GetDimensionPixelSize(int id)
        {
            var value = GetDimension(id);
            // Negative values come out as 1: -3.2 gives (int)(-2.7) = -2, then Math.Max makes it
            // 1; Android rounds away from zero instead.
            return value == 0 ? 0 : Math.Max(1, (int)(value + 0.5f));
        }

        public int GetDimensionPixelOffset(int id) => (int)GetDimension(id);

        internal float ToPixels(string value)
        {
            value = value.Trim();
            foreach (var (unit, factor) in new[] { ("dip", DisplayMetrics.Density), ("dp", DisplayMetrics.Density), ("sp", DisplayMetrics.ScaledDensity), ("px", 1f) })
            {
                if (value.EndsWith(unit, StringComparison.Ordinal)
                    && float.TryParse(value.Substring(0, value.Length - unit.Length), NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
                {
                    return number * factor;
                }
            }

            return 0;
        }

        /// <summary>name -> raw value of every &lt;tag name="..."&gt; element in Resources/values/*.xml.</summary>
        internal static Dictionary<string, string> ReadValues(string tag)
        {
            // Only Resources/values is read, so qualified folders such as values-night or
            // values-sw600dp never apply; Android picks among them by configuration.
            var result = new Dictionary<string, string>();
            var values = Path.Combine(StandIn.ResourceMap.BaseDirectory, "Resources", "values");
            if (!Directory.Exists(values))
            {
                return result;
            }

            foreach (var file in Directory.GetFiles(values, "*.xml"))
            {
                try
                {
                    foreach (var element in XDocument.Load(file).Root.Elements(tag))
                    {
                        var name = (string)element.Attribute("name");
                        if (name != null)
                        {
                            result[name.Replace('.', '_')] = element.Value.Trim();
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            return result;
        }

        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }

        /// <summary>Stands in for Resources.Theme: resolves theme attributes from the app's styles.</summary>
        public class Theme : Java.Lang.Object
        {
            internal static readonly Theme Shared = new Theme();

            Dictionary<string, string> items;

            /// <summary>Looks the attribute up in the items of the app's styles (AppTheme first).</summary>
            public bool ResolveAttribute(int resid, TypedValue outValue, bool resolveRefs)
            {
                var name = StandIn.ResourceMap.GetName(resid);
                if (name == null)
                {
                    return false;
                }

                lock (this)
                {
                    if (items == null)
                    {
                        items = ReadThemeItems();
                    }
                }

                // Items come from every style in the values files, not the context's applied
                // theme, and resolveRefs is ignored; Android resolves only through the applied
                // theme and its parents.
                if (!items.TryGetValue(name, out var value) && !items.TryGetValue("android:" + name, out value))
                {
                    return false;
                }

                outValue.String = value;
                outValue.ResourceId = StandIn.ResourceMap.Resolve(value);
                outValue.Data = outValue.ResourceId != 0 && value.StartsWith("@color/", StringComparison.Ordinal)
                    ? StandIn.ResourceMap.GetColor(outValue.ResourceId)
                    : StandIn.ResourceMap.ParseColor(value);
                return true;
            }

            static Dictionary<string, string> ReadThemeItems()
            {
                var result = new Dictionary<string, string>();
                var values = Path.Combine(StandIn.ResourceMap.BaseDirectory, "Resources", "values");
                if (!Directory.Exists(values))
                {
                    return result;
                }

                var styles = new List<XElement>();
                foreach (var file in Directory.GetFiles(values, "*.xml"))
                {
                    try
                    {
                        styles.AddRange(XDocument.Load(file).Root.Elements("style"));
                    }
                    catch (Exception)
                    {
                    }
                }

                // Items of AppTheme (and its parents) win over those of other styles.
                foreach (var style in styles.OrderBy(s => ((string)s.Attribute("name") ?? "").StartsWith("AppTheme", StringComparison.Ordinal) ? 1 : 0))
                {
                    foreach (var item in style.Elements("item"))
                    {
                        var name = (string)item.Attribute("name");
                        if (name != null)
                        {
                            result[name] = item.Value.Trim();
                        }
                    }
                }

                return result;
            }
        }
    }

    public class Configuration : Java.Lang.Object
    {
        public Java.Util.Locale Locale { get; set; } = Java.Util.Locale.Default;

        public Android.Content.Res.Orientation Orientation { get; set; } = Orientation.Portrait;
    }

    public enum Orientation
    {
        Undefined = 0,
        Portrait = 1,
        Landscape = 2,
    }

    /// <summary>Stands in for android.content.res.ColorStateList: colors per view state.</summary>
    public class ColorStateList : Java.Lang.Object
    {
        readonly int[][] states;
        readonly int[] colors;

        public ColorStateList(int[][] states, int[] colors)
        {
            this.states = states ?? new int[0][];
            this.colors = colors ?? new int[0];
        }

        /// <summary>
        /// Takes the last color; Android takes the color of an empty state set if one is given,
        /// else the first.
        /// </summary>
        public int DefaultColor => colors.Length > 0 ? colors[colors.Length - 1] : 0;

        public static ColorStateList ValueOf(Android.Graphics.Color color) => new ColorStateList(new[] { new int[0] }, new int[] { color });

        /// <summary>The color of the first state set all of whose states are in <paramref name="stateSet"/>.</summary>
        public int GetColorForState(int[] stateSet, int defaultColor)
        {
            for (var i = 0; i < states.Length && i < colors.Length; i++)
            {
                if (states[i].All(s => s < 0 ? !stateSet.Contains(-s) : stateSet.Contains(s)))
                {
                    return colors[i];
                }
            }

            return defaultColor;
        }
    }
}
