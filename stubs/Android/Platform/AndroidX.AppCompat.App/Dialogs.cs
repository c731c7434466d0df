// Stands in for androidx.appcompat.app's dialogs: AppCompatDialog, and AlertDialog whose content
// (title, message, custom view, buttons) is made of plain views when it is first shown.
using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace AndroidX.AppCompat.App
{
    public class AppCompatDialog : Android.App.Dialog
    {
        public AppCompatDialog(Context context) : base(context)
        {
        }

        public AppCompatDialog(Context context, int theme) : base(context, theme)
        {
        }

        /// <summary>
        /// Always true here, whatever the feature; the real call returns whether the feature could
        /// be applied.
        /// </summary>
        public bool SupportRequestWindowFeature(int featureId) => true;
    }

    public class AlertDialog : AppCompatDialog
    {
        public const int ButtonPositive = -1;
        public const int ButtonNegative = -2;
        public const int ButtonNeutral = -3;

        string title;
        string message;
        View customView;
        (string Text, EventHandler<DialogClickEventArgs> Handler)? positive;
        (string Text, EventHandler<DialogClickEventArgs> Handler)? negative;
        (string Text, EventHandler<DialogClickEventArgs> Handler)? neutral;
        Button positiveButton;
        Button negativeButton;
        Button neutralButton;

        protected AlertDialog(Context context) : base(context)
        {
        }

        protected AlertDialog(Context context, int themeResId) : base(context, themeResId)
        {
        }

        public void SetView(View view) => customView = view;

        public void SetTitle(Java.Lang.ICharSequence value) => title = value?.ToString();

        /// <summary>
        /// The title and message are read only when the dialog is first created, so setting them
        /// after the first show changes nothing on screen, unlike the real dialog, which updates
        /// its shown text.
        /// </summary>
        public new void SetTitle(string value) => title = value;

        public void SetMessage(string value) => message = value;

        public Button GetButton(int whichButton)
        {
            switch (whichButton)
            {
                case ButtonPositive: return positiveButton;
                case ButtonNegative: return negativeButton;
                case ButtonNeutral: return neutralButton;
                default: return null;
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var content = new LinearLayout(Context) { Orientation = Android.Widget.Orientation.Vertical };
            if (title != null)
            {
                content.AddView(new TextView(Context) { Text = title });
            }

            if (message != null)
            {
                content.AddView(new TextView(Context) { Text = message });
            }

            if (customView != null)
            {
                if (customView.ParentGroup != null)
                {
                    customView.ParentGroup.RemoveView(customView);
                }

                content.AddView(customView);
            }

            positiveButton = AddButton(content, positive, ButtonPositive);
            negativeButton = AddButton(content, negative, ButtonNegative);
            neutralButton = AddButton(content, neutral, ButtonNeutral);
            SetContentView(content);
        }

        Button AddButton(LinearLayout content, (string Text, EventHandler<DialogClickEventArgs> Handler)? spec, int which)
        {
            if (spec == null)
            {
                return null;
            }

            var button = new Button(Context) { Text = spec.Value.Text };
            var handler = spec.Value.Handler;
            button.Click += (s, e) =>
            {
                handler?.Invoke(this, new DialogClickEventArgs(which));
                Dismiss();
            };
            content.AddView(button);
            return button;
        }

        public class Builder : Java.Lang.Object
        {
            readonly Context context;
            readonly int theme;
            string title;
            string message;
            View view;
            bool cancelable = true;
            (string, EventHandler<DialogClickEventArgs>)? positive;
            (string, EventHandler<DialogClickEventArgs>)? negative;
            (string, EventHandler<DialogClickEventArgs>)? neutral;

            public Builder(Context context) : this(context, 0)
            {
            }

            public Builder(Context context, int themeResId)
            {
                this.context = context;
                theme = themeResId;
            }

            public Context Context => context;

            public Builder SetTitle(string value)
            {
                title = value;
                return this;
            }

            public Builder SetMessage(string value)
            {
                message = value;
                return this;
            }

            public Builder SetView(View value)
            {
                view = value;
                return this;
            }

            public Builder SetView(int layoutResId)
            {
                // The layout is inflated at once here, so every dialog this builder creates shares
                // one view, while the real builder keeps the layout id and inflates a fresh view
                // for each dialog.
                view = LayoutInflater.FromContext(context).Inflate(layoutResId, null);
                return this;
            }

            public Builder SetCancelable(bool value)
            {
                cancelable = value;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                positive = (text, handler);
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                negative = (text, handler);
                return this;
            }

            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                neutral = (text, handler);
                return this;
            }

            public AlertDialog Create()
            {
                var dialog = new AlertDialog(context, theme)
                {
                    title = title,
                    message = message,
                    customView = view,
                    positive = positive,
                    negative = negative,
                    neutral = neutral,
                };
                dialog.SetCancelable(cancelable);
                return dialog;
            }

            public AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }
        }
    }
}
