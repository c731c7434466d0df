// Stands in for android.graphics: rectangles, points, paints, paths, canvases and bitmaps. Nothing is
// drawn; the canvas only accepts the calls.
using System;

namespace Android.Graphics
{
    public class Rect : Java.Lang.Object
    {
        public Rect()
        {
        }

        public Rect(int left, int top, int right, int bottom)
        {
            Set(left, top, right, bottom);
        }

        public int Left { get; set; }

        public int Top { get; set; }

        public int Right { get; set; }

        public int Bottom { get; set; }

        public int Width() => Right - Left;

        public int Height() => Bottom - Top;

        /// <summary>
        /// Integer division rounds toward zero, where Android shifts right and rounds down: left
        /// -3, right 0 gives -1 here but -2 on Android.
        /// </summary>
        public int CenterX() => (Left + Right) / 2;

        public int CenterY() => (Top + Bottom) / 2;

        public void Set(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public bool Contains(int x, int y) => x >= Left && x < Right && y >= Top && y < Bottom;
    }

    public class RectF : Java.Lang.Object
    {
        public RectF()
        {
        }

        public RectF(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public float Left { get; set; }

        public float Top { get; set; }

        public float Right { get; set; }

        public float Bottom { get; set; }

        public float Width() => Right - Left;

        public float Height() => Bottom - Top;
    }

    public class PointF : Java.Lang.Object
    {
        public PointF()
        {
        }

        public PointF(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; set; }

        public float Y { get; set; }
    }

    public class Point : Java.Lang.Object
    {
        public Point()
        {
        }

        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; set; }

        public int Y { get; set; }
    }

    [Flags]
    public enum PaintFlags
    {
        AntiAlias = 1,
        FilterBitmap = 2,
        Dither = 4,
        UnderlineText = 8,
        StrikeThruText = 16,
        FakeBoldText = 32,
    }

    public class Paint : Java.Lang.Object
    {
        public Paint()
        {
        }

        public Paint(PaintFlags flags)
        {
            Flags = flags;
        }

        public Color Color { get; set; } = Color.Black;

        public PaintFlags Flags { get; set; }

        public float StrokeWidth { get; set; }

        public float TextSize { get; set; } = 12;

        public Align TextAlign { get; set; } = Align.Left;

        public Typeface Typeface { get; set; }

        public Style CurrentStyle { get; private set; } = Style.Fill;

        public bool AntiAlias
        {
            get => (Flags & PaintFlags.AntiAlias) != 0;
            set => Flags = value ? Flags | PaintFlags.AntiAlias : Flags & ~PaintFlags.AntiAlias;
        }

        public void SetStyle(Style style) => CurrentStyle = style;

        public Typeface SetTypeface(Typeface typeface)
        {
            Typeface = typeface;
            return typeface;
        }

        /// <summary>Text measured as if each character were half the text size wide.</summary>
        public float MeasureText(string text) => (text ?? "").Length * TextSize * 0.5f;

        /// <summary>
        /// The box is text-size tall above the baseline and half the text size wide per character,
        /// where Android measures the real glyphs.
        /// </summary>
        public void GetTextBounds(string text, int start, int end, Rect bounds)
        {
            var length = Math.Max(0, end - start);
            bounds.Set(0, -(int)TextSize, (int)(length * TextSize * 0.5f), 0);
        }

        public enum Align
        {
            Left = 0,
            Center = 1,
            Right = 2,
        }

        public enum Style
        {
            Fill = 0,
            Stroke = 1,
            FillAndStroke = 2,
        }
    }

    public class Typeface : Java.Lang.Object
    {
        public static readonly Typeface Default = new Typeface();

        public static readonly Typeface DefaultBold = new Typeface();

        /// <summary>
        /// Always a new blank typeface, and assets and path are ignored, where Android loads the
        /// font and throws when the asset is missing.
        /// </summary>
        public static Typeface CreateFromAsset(Android.Content.Res.AssetManager assets, string path) => new Typeface();
    }

    public class Path : Java.Lang.Object
    {
        public void Reset()
        {
        }

        public void MoveTo(float x, float y)
        {
        }

        public void LineTo(float x, float y)
        {
        }

        public void Close()
        {
        }

        public void AddRoundRect(float left, float top, float right, float bottom, float[] radii, Direction dir)
        {
        }

        public void AddRoundRect(RectF rect, float[] radii, Direction dir)
        {
        }

        public void AddRect(float left, float top, float right, float bottom, Direction dir)
        {
        }

        public enum Direction
        {
            Cw = 0,
            Ccw = 1,
        }
    }

    public class Canvas : Java.Lang.Object
    {
        int saves;

        public Canvas()
        {
        }

        /// <summary>
        /// The bitmap is ignored, so Width and Height stay 0 instead of taking the bitmap's size.
        /// </summary>
        public Canvas(Bitmap bitmap)
        {
        }

        public int Width { get; set; }

        public int Height { get; set; }

        public int Save() => ++saves;

        /// <summary>
        /// Extra restores are silently ignored, where Android throws an IllegalStateException on
        /// underflow.
        /// </summary>
        public void Restore()
        {
            if (saves > 0)
            {
                saves--;
            }
        }

        public void Rotate(float degrees)
        {
        }

        public void Translate(float dx, float dy)
        {
        }

        public void DrawRect(float left, float top, float right, float bottom, Paint paint)
        {
        }

        public void DrawRect(Rect rect, Paint paint)
        {
        }

        public void DrawText(string text, float x, float y, Paint paint)
        {
        }

        public void DrawPath(Path path, Paint paint)
        {
        }

        public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint)
        {
        }

        public void DrawCircle(float cx, float cy, float radius, Paint paint)
        {
        }

        public void DrawColor(Color color)
        {
        }
    }

    public class Bitmap : Java.Lang.Object
    {
        public int Width { get; set; }

        public int Height { get; set; }
    }
}

namespace Android.Graphics
{
    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldItalic = 3,
    }
}
