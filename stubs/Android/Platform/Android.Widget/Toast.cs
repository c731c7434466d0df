// Stands in for android.widget.Toast: Show() records the text on the stand-in phone (StandIn.Phone.Toasts).
using Android.Content;

namespace Android.Widget
{
    public class Toast : Java.Lang.Object
    {
        Toast(string text, ToastLength duration)
        {
            Text = text;
            Duration = duration;
        }

        public string Text { get; private set; }

        public ToastLength Duration { get; set; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text, duration);

        public static Toast MakeText(Context context, Java.Lang.ICharSequence text, ToastLength duration) => new Toast(text?.ToString(), duration);

        public static Toast MakeText(Context context, int resId, ToastLength duration) => new Toast(context.GetString(resId), duration);

        public void SetText(string text) => Text = text;

        public void Show() => StandIn.Phone.ShowToast(Text ?? "");

        /// <summary>
        /// Cancel does nothing in this stub; the real Toast.cancel hides a showing toast or stops a
        /// queued one.
        /// </summary>
        public void Cancel()
        {
        }
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }
}
