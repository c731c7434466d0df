// Stands in for android.graphics.drawable.Drawable and its kinds: blank objects, nothing is drawn.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Android.Graphics;

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        /// <summary>The drawable resource this was made from (0 when made in code).</summary>
        public int ResourceId { get; internal set; }

        public virtual int IntrinsicWidth { get; internal set; } = -1;

        public virtual int IntrinsicHeight { get; internal set; } = -1;

        public int Alpha { get; set; } = 255;

        public Rect Bounds { get; } = new Rect();

        public virtual Drawable Mutate() => this;

        public virtual void SetTint(int tintColor)
        {
        }

        public virtual void SetTintList(Android.Content.Res.ColorStateList tint)
        {
        }

        public void SetBounds(int left, int top, int right, int bottom)
        {
            Bounds.Set(left, top, right, bottom);
        }

        public virtual void Draw(Canvas canvas)
        {
        }

        public override string ToString() => StandIn.ResourceMap.GetName(ResourceId) ?? GetType().Name;

        /// <summary>Makes the drawable a resource names: a LayerDrawable for a layer-list, else a blank one.</summary>
        internal static Drawable ForResource(int id)
        {
            if (id == 0)
            {
                return null;
            }

            Drawable drawable = null;
            var path = StandIn.ResourceMap.FindFile(id, "drawable");
            XElement root = null;
            if (path != null)
            {
                try
                {
                    root = XDocument.Load(path).Root;
                }
                catch (System.Exception)
                {
                }
            }

            if (root != null && root.Name.LocalName == "layer-list")
            {
                var layers = root.Elements("item").Select(item =>
                {
                    var reference = (string)item.Attribute(XName.Get("drawable", StandIn.XmlAttributeSet.AndroidNs));
                    var inner = ForResource(StandIn.ResourceMap.Resolve(reference));
                    return inner ?? new BlankDrawable();
                }).ToArray();
                drawable = new LayerDrawable(layers);
            }
            else if (root != null && root.Name.LocalName == "color")
            {
                drawable = new ColorDrawable(new Color(StandIn.ResourceMap.ParseColor((string)root.Attribute(XName.Get("color", StandIn.XmlAttributeSet.AndroidNs)))));
            }
            else
            {
                drawable = new BlankDrawable();
                if (root != null && root.Name.LocalName == "vector")
                {
                    drawable.IntrinsicWidth = Dp(root, "width");
                    drawable.IntrinsicHeight = Dp(root, "height");
                }
                else
                {
                    drawable.IntrinsicWidth = 0;
                    drawable.IntrinsicHeight = 0;
                }
            }

            drawable.ResourceId = id;
            return drawable;
        }

        static int Dp(XElement element, string name)
        {
            var value = ((string)element.Attribute(XName.Get(name, StandIn.XmlAttributeSet.AndroidNs)) ?? "").Replace("dp", "").Replace("dip", "");
            return float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var dp)
                ? (int)(dp * Android.Content.Res.Resources.Shared.DisplayMetrics.Density + 0.5f)
                : 0;
        }
    }

    internal sealed class BlankDrawable : Drawable
    {
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable()
        {
        }

        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }

    public class LayerDrawable : Drawable
    {
        readonly List<Drawable> layers;

        public LayerDrawable(Drawable[] layers)
        {
            this.layers = new List<Drawable>(layers ?? new Drawable[0]);
        }

        public int NumberOfLayers => layers.Count;

        public Drawable GetDrawable(int index) => layers[index];

        /// <summary>
        /// Always null here, where Android returns the layer whose id was set to this value.
        /// </summary>
        public Drawable FindDrawableByLayerId(int id) => null;
    }

    /// <summary>
    /// The color, corner radius and stroke are ignored and not stored, where Android keeps them for
    /// drawing.
    /// </summary>
    public class GradientDrawable : Drawable
    {
        public void SetColor(int argb)
        {
        }

        public void SetCornerRadius(float radius)
        {
        }

        public void SetStroke(int width, int color)
        {
        }
    }

    public class BitmapDrawable : Drawable
    {
    }
}
