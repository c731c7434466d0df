// Stands in for android.widget.TextView and its text kinds (EditText, Button, AutoCompleteTextView,
// CheckedTextView): text and hint kept in memory; setting Text raises TextChanged.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public class TextView : View
    {
        string text = "";
        Java.Lang.ICharSequence formatted;
        ColorStateList textColors = ColorStateList.ValueOf(Color.Black);

        public TextView(Context context) : base(context)
        {
        }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public TextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>The text; setting a different text raises TextChanged.</summary>
        public virtual string Text
        {
            get => text;
            set => SetTextInternal(value ?? "", null);
        }

        public Java.Lang.ICharSequence TextFormatted
        {
            get => formatted ?? new Java.Lang.String(text);
            set => SetTextInternal(value?.ToString() ?? "", value);
        }

        void SetTextInternal(string value, Java.Lang.ICharSequence asFormatted)
        {
            var old = text;
            formatted = asFormatted;
            // Setting the same text raises no events here; Android's setText notifies text
            // watchers even when the text does not change.
            if (old == value)
            {
                return;
            }

            BeforeTextChanged?.Invoke(this, new TextChangedEventArgs(old, 0, old.Length, value.Length));
            text = value;
            OnTextChanged(value, 0, old.Length, value.Length);
            TextChanged?.Invoke(this, new TextChangedEventArgs(value, 0, old.Length, value.Length));
            AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(null));
        }

        protected virtual void OnTextChanged(Java.Lang.ICharSequence text, int start, int lengthBefore, int lengthAfter)
        {
        }

        void OnTextChanged(string value, int start, int before, int after) => OnTextChanged(new Java.Lang.String(value), start, before, after);

        public void SetText(string value, BufferType type) => Text = value;

        public void SetText(Java.Lang.ICharSequence value, BufferType type) => TextFormatted = value;

        public void SetText(int resid) => Text = Context?.GetString(resid) ?? "";

        public void Append(string value) => Text = text + value;

        public string Hint { get; set; }

        public Java.Lang.ICharSequence HintFormatted
        {
            get => Hint == null ? null : new Java.Lang.String(Hint);
            set => Hint = value?.ToString();
        }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public event EventHandler<TextChangedEventArgs> BeforeTextChanged;

        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;

        public event EventHandler<EditorActionEventArgs> EditorAction;

        /// <summary>What the keyboard's action key does: raises EditorAction; true when someone handled it.</summary>
        public virtual void OnEditorAction(ImeAction actionCode)
        {
            var args = new EditorActionEventArgs(false, actionCode, null);
            EditorAction?.Invoke(this, args);
        }

        internal bool HasEditorActionHandlers => EditorAction != null;

        public ColorStateList TextColors => textColors;

        public int CurrentTextColor => textColors.DefaultColor;

        public void SetTextColor(Color color) => textColors = ColorStateList.ValueOf(color);

        public void SetTextColor(ColorStateList colors) => textColors = colors ?? textColors;

        public void SetHintTextColor(Color color)
        {
        }

        public float TextSize { get; set; } = 14 * 2.625f;

        /// <summary>
        /// Every unit but Px is multiplied by one fixed factor, so Dip and Sp give the same size
        /// and font scale plays no part: SetTextSize(Sp, 16) stores 42.
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = unit == ComplexUnitType.Px ? size : size * 2.625f;

        /// <summary>
        /// Does nothing; Android applies the style's size, color and typeface.
        /// </summary>
        public void SetTextAppearance(int resId)
        {
        }

        public Typeface Typeface { get; set; }

        /// <summary>
        /// The style is dropped and only tf kept; Android applies the style, faking bold or italic
        /// if the typeface lacks it.
        /// </summary>
        public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = tf;

        public IMovementMethod MovementMethod { get; set; }

        public GravityFlags Gravity { get; set; }

        public TextPaint Paint { get; } = new TextPaint();

        /// <summary>
        /// Compound paddings equal plain padding here, since compound drawables are not kept;
        /// Android adds drawable size and drawable padding.
        /// </summary>
        public int CompoundPaddingLeft => PaddingLeft;

        public int CompoundPaddingRight => PaddingRight;

        public int CompoundPaddingTop => PaddingTop;

        public int CompoundPaddingBottom => PaddingBottom;

        public int MaxLines { get; set; } = int.MaxValue;

        public int MaxHeight { get; private set; } = int.MaxValue;

        public void SetMaxHeight(int maxPixels) => MaxHeight = maxPixels;

        public void SetMaxLines(int maxLines) => MaxLines = maxLines;

        public void SetSingleLine(bool singleLine) => MaxLines = singleLine ? 1 : int.MaxValue;

        /// <summary>
        /// Does nothing; Android fixes the height to this many lines, and MaxLines here stays as it
        /// was.
        /// </summary>
        public void SetLines(int lines)
        {
        }

        public Android.Text.TextUtils.TruncateAt Ellipsize { get; set; }

        public InputTypes InputType { get; set; }

        public ImeAction ImeOptions { get; set; }

        public string Error { get; set; }

        public bool LinksClickable { get; set; } = true;

        public void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom)
        {
        }

        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom)
        {
        }

        public void SetCompoundDrawablesRelativeWithIntrinsicBounds(int start, int top, int end, int bottom)
        {
        }

        public int CompoundDrawablePadding { get; set; }

        internal override void ApplyXmlAttributes(StandIn.XmlAttributeSet attrs)
        {
            base.ApplyXmlAttributes(attrs);
            var value = attrs.Android("text");
            if (value != null)
            {
                // ResourceText gives a @string reference's name, not the string Android would
                // resolve, so @string/title shows as title.
                Text = ResourceText(value);
            }

            var hint = attrs.Android("hint");
            if (hint != null)
            {
                Hint = ResourceText(hint);
            }
        }

        /// <summary>A literal as it is; a reference (@string/x) as its name.</summary>
        internal static string ResourceText(string value)
        {
            if (value.StartsWith("@", StringComparison.Ordinal) && value.Contains("/"))
            {
                return value.Substring(value.IndexOf('/') + 1);
            }

            return value.Replace("\\n", "\n").Replace("\\'", "'");
        }

        public enum BufferType
        {
            Normal = 0,
            Spannable = 1,
            Editable = 2,
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e)
            {
                Handled = handled;
                ActionId = actionId;
                Event = e;
            }

            public bool Handled { get; set; }

            public ImeAction ActionId { get; }

            public KeyEvent Event { get; }
        }
    }

    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2,
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
            Focusable = true;
        }

        public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Focusable = true;
        }

        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Focusable = true;
        }

        protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int SelectionStart { get; private set; }

        public int SelectionEnd { get; private set; }

        /// <summary>
        /// No range check here; Android throws IndexOutOfBoundsException when the index lies
        /// outside the text.
        /// </summary>
        public void SetSelection(int index)
        {
            SelectionStart = index;
            SelectionEnd = index;
        }

        public void SetSelection(int start, int stop)
        {
            SelectionStart = start;
            SelectionEnd = stop;
        }

        public void SelectAll() => SetSelection(0, Text.Length);
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
            Clickable = true;
        }

        public Button(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Clickable = true;
        }

        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Clickable = true;
        }

        public Button(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Clickable = true;
        }

        protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public class AutoCompleteTextView : EditText
    {
        public AutoCompleteTextView(Context context) : base(context)
        {
        }

        public AutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public AutoCompleteTextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected AutoCompleteTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public IListAdapter Adapter { get; set; }

        public void SetAdapter(IListAdapter adapter) => Adapter = adapter;

        public int Threshold { get; set; } = 2;

        public int ListSelection { get; set; } = -1;

        public bool IsPopupShowing { get; private set; }

        public void ShowDropDown() => IsPopupShowing = true;

        public void DismissDropDown() => IsPopupShowing = false;

        /// <summary>
        /// The filter flag is ignored; Android skips filtering when it is false.
        /// </summary>
        public void SetText(string text, bool filter) => Text = text;

        public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick;

        public AdapterView.IOnItemClickListener OnItemClickListener { get; set; }

        /// <summary>Picks the adapter's item at <paramref name="position"/>: its text goes into the field, then ItemClick is raised.</summary>
        public void PerformCompletion(int position)
        {
            if (Adapter == null || position < 0 || position >= Adapter.Count)
            {
                return;
            }

            Text = Adapter.GetItem(position)?.ToString() ?? "";
            IsPopupShowing = false;
            ItemClick?.Invoke(this, new AdapterView.ItemClickEventArgs(null, this, position, position));
            OnItemClickListener?.OnItemClick(null, this, position, position);
        }
    }

    public class CheckedTextView : TextView
    {
        bool isChecked;

        public CheckedTextView(Context context) : base(context)
        {
        }

        public CheckedTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public CheckedTextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected CheckedTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public bool Checked
        {
            get => isChecked;
            set => isChecked = value;
        }

        public void Toggle() => Checked = !Checked;

        public void SetCheckMarkDrawable(int resId)
        {
        }

        internal override void ApplyXmlAttributes(StandIn.XmlAttributeSet attrs)
        {
            base.ApplyXmlAttributes(attrs);
            Checked = attrs.GetAttributeBooleanValue(StandIn.XmlAttributeSet.AndroidNs, "checked", Checked);
        }
    }
}
