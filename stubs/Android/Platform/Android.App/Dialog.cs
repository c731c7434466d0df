// Stands in for android.app.Dialog: a window over the current screen. Show() puts it on the stand-in
// phone's screen (StandIn.Phone.Dialogs), Dismiss()/Hide() takes it off.
using System;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        IDialogInterfaceOnShowListener showListener;
        IDialogInterfaceOnDismissListener dismissListener;
        IDialogInterfaceOnCancelListener cancelListener;
        bool created;

        public Dialog(Context context) : this(context, 0)
        {
        }

        public Dialog(Context context, int themeResId)
        {
            Context = context;
            ThemeResId = themeResId;
            Window = new Window(context);
        }

        public Context Context { get; }

        public int ThemeResId { get; }

        public Window Window { get; }

        public bool IsShowing { get; private set; }

        public bool Cancelable { get; private set; } = true;

        public bool CanceledOnTouchOutside { get; private set; } = true;

        public string TitleText { get; private set; }

        public LayoutInflater LayoutInflater => LayoutInflater.FromContext(Context);

        public event EventHandler ShowEvent;

        public event EventHandler DismissEvent;

        public event EventHandler CancelEvent;

        /// <summary>Told of every dismissal before the app's listener (the owning DialogFragment).</summary>
        internal Action<Dialog> DismissObserver { get; set; }

        internal Action<Dialog> CancelObserver { get; set; }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnStop()
        {
        }

        internal void EnsureCreated()
        {
            if (!created)
            {
                created = true;
                OnCreate(null);
            }
        }

        public virtual void Show()
        {
            if (IsShowing)
            {
                return;
            }

            EnsureCreated();
            IsShowing = true;
            Window.SetAttached(true);
            OnStart();
            StandIn.Phone.DialogShown(this);
            showListener?.OnShow(this);
            ShowEvent?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Dismiss()
        {
            if (!IsShowing)
            {
                return;
            }

            IsShowing = false;
            StandIn.Phone.DialogGone(this);
            OnStop();
            Window.SetAttached(false);
            DismissObserver?.Invoke(this);
            dismissListener?.OnDismiss(this);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Clears IsShowing, so a later Dismiss returns early without OnStop or the dismiss
        /// listeners; on Android a hidden dialog still counts as shown to dismiss().
        /// </summary>
        public virtual void Hide()
        {
            if (!IsShowing)
            {
                return;
            }

            IsShowing = false;
            StandIn.Phone.DialogGone(this);
        }

        /// <summary>
        /// Calls the cancel listeners on every call, even when the dialog is not showing; Android
        /// skips its cancel message when the dialog was already canceled.
        /// </summary>
        public virtual void Cancel()
        {
            CancelObserver?.Invoke(this);
            cancelListener?.OnCancel(this);
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }

        /// <summary>Back on a shown dialog: cancels it when it is cancelable.</summary>
        public virtual void OnBackPressed()
        {
            if (Cancelable)
            {
                Cancel();
            }
        }

        public void SetContentView(View view) => Window.SetContentView(view);

        public void SetContentView(int layoutResID) => Window.SetContentView(layoutResID);

        public T FindViewById<T>(int id) where T : View => Window.FindViewById<T>(id);

        public View FindViewById(int id) => Window.DecorView.FindViewById(id);

        /// <summary>
        /// Always true and sets nothing; Android's returns whether the feature could be applied.
        /// </summary>
        public bool RequestWindowFeature(int featureId) => true;

        public void SetCancelable(bool flag) => Cancelable = flag;

        public void SetCanceledOnTouchOutside(bool cancel) => CanceledOnTouchOutside = cancel;

        public void SetTitle(string title) => TitleText = title;

        public void SetOnShowListener(IDialogInterfaceOnShowListener listener) => showListener = listener;

        public void SetOnDismissListener(IDialogInterfaceOnDismissListener listener) => dismissListener = listener;

        public void SetOnCancelListener(IDialogInterfaceOnCancelListener listener) => cancelListener = listener;

        public override string ToString() => GetType().Name;
    }

    public enum DialogFragmentStyle
    {
        Normal = 0,
        NoTitle = 1,
        NoFrame = 2,
        NoInput = 3,
    }
}
