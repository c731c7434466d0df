// Stands in for android.text: text change event args, spannables (the spans are kept, nothing is
// styled), text paints and HTML-derived text.
using System;
using System.Collections.Generic;
using Android.Graphics;

namespace Android.Text
{
    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after)
        {
            Text = text;
            Start = start;
            BeforeCount = before;
            AfterCount = after;
        }

        public IEnumerable<char> Text { get; }

        public int Start { get; }

        public int BeforeCount { get; }

        public int AfterCount { get; }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable)
        {
            Editable = editable;
        }

        public IEditable Editable { get; }
    }

    public interface ISpanned : Java.Lang.ICharSequence
    {
    }

    public interface ISpannable : ISpanned
    {
        void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags);
    }

    public interface IEditable : ISpannable
    {
    }

    [Flags]
    public enum SpanTypes
    {
        InclusiveExclusive = 17,
        InclusiveInclusive = 18,
        ExclusiveExclusive = 33,
        ExclusiveInclusive = 34,
    }

    /// <summary>Plain text with the spans set on it kept beside it.</summary>
    public class SpannableString : Java.Lang.Object, ISpannable
    {
        readonly string text;
        readonly List<(Java.Lang.Object What, int Start, int End)> spans = new List<(Java.Lang.Object, int, int)>();

        public SpannableString(string source)
        {
            // A null source gives empty text here; Android's SpannableString throws a
            // NullPointerException for it.
            text = source ?? "";
        }

        public SpannableString(Java.Lang.ICharSequence source) : this(source?.ToString())
        {
        }

        public int Length() => text.Length;

        public char CharAt(int index) => text[index];

        /// <summary>
        /// The flags are dropped and the range is not checked; Android throws
        /// IndexOutOfBoundsException for a span that is reversed or reaches past the text.
        /// </summary>
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) => spans.Add((what, start, end));

        public void SetSpan(Java.Lang.Object what, int start, int end, int flags) => spans.Add((what, start, end));

        public void RemoveSpan(Java.Lang.Object what) => spans.RemoveAll(s => s.What == what);

        public override string ToString() => text;
    }

    /// <summary>Text made from HTML: the tags are dropped.</summary>
    internal sealed class SpannedText : Java.Lang.Object, ISpanned
    {
        readonly string text;

        internal SpannedText(string text)
        {
            this.text = text ?? "";
        }

        public int Length() => text.Length;

        public char CharAt(int index) => text[index];

        public override string ToString() => text;
    }

    public class TextPaint : Paint
    {
        public TextPaint()
        {
        }

        public TextPaint(PaintFlags flags) : base(flags)
        {
        }
    }

    public static class Html
    {
        public const int FromHtmlModeLegacy = 0;
        public const int FromHtmlModeCompact = 63;

        public static ISpanned FromHtml(string source) => new SpannedText(StandIn.HtmlText.ToPlain(source));

        /// <summary>
        /// The flags are ignored; Android's compact mode puts one line break between block elements
        /// where legacy mode puts two.
        /// </summary>
        public static ISpanned FromHtml(string source, FromHtmlOptions flags) => FromHtml(source);
    }

    public enum FromHtmlOptions
    {
        ModeLegacy = 0,
        ModeCompact = 63,
    }

    public static class TextUtils
    {
        public static bool IsEmpty(string str) => string.IsNullOrEmpty(str);

        public enum TruncateAt
        {
            None = -1,
            Start = 0,
            Middle = 1,
            End = 2,
            Marquee = 3,
        }
    }

    public enum InputTypes
    {
        Null = 0,
        ClassText = 1,
        ClassNumber = 2,
        ClassPhone = 3,
        TextVariationPassword = 128,
        TextVariationEmailAddress = 32,
        NumberFlagDecimal = 8192,
    }
}
