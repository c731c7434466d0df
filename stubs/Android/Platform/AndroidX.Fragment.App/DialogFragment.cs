// Stands in for androidx.fragment.app.DialogFragment: a fragment shown in its own dialog.
// Order: OnCreate -> OnCreateDialog -> SetupDialog -> OnCreateView -> view set as the dialog's content
// -> OnViewCreated -> OnStart -> dialog shown -> OnResume. Dismissing the dialog removes the fragment.
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace AndroidX.Fragment.App
{
    public class DialogFragment : Fragment, IDialogInterfaceOnCancelListener, IDialogInterfaceOnDismissListener
    {
        public const int StyleNormal = 0;
        public const int StyleNoTitle = 1;
        public const int StyleNoFrame = 2;
        public const int StyleNoInput = 3;

        int style = StyleNormal;
        int theme;
        bool dismissed;
        bool viewDestroyed;

        public DialogFragment()
        {
        }

        protected DialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Dialog Dialog { get; private set; }

        /// <summary>
        /// This is read only when the dialog is built. AndroidX also applies a later change to a
        /// dialog that already exists.
        /// </summary>
        public bool Cancelable { get; set; } = true;

        public bool ShowsDialog { get; set; } = true;

        public virtual int Theme => theme;

        /// <summary>
        /// No panel theme is picked for the no-frame or no-input styles when the theme is 0.
        /// AndroidX picks one.
        /// </summary>
        public void SetStyle(int style, int theme)
        {
            this.style = style;
            if (theme != 0)
            {
                this.theme = theme;
            }
        }

        public void SetStyle(DialogFragmentStyle style, int theme) => SetStyle((int)style, theme);

        public Dialog RequireDialog() => Dialog ?? throw new Java.Lang.IllegalStateException("DialogFragment " + this + " does not have a Dialog.");

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(RequireContext(), Theme);

        /// <summary>
        /// This applies nothing. AndroidX requests no title for the no-title and no-frame styles
        /// and makes no-input windows unfocusable.
        /// </summary>
        public virtual void SetupDialog(Dialog dialog, int style)
        {
        }

        public void Show(FragmentManager manager, string tag)
        {
            dismissed = false;
            manager.BeginTransaction().Add(this, tag).Commit();
        }

        public int Show(FragmentTransaction transaction, string tag)
        {
            dismissed = false;
            return transaction.Add(this, tag).Commit();
        }

        public void ShowNow(FragmentManager manager, string tag)
        {
            dismissed = false;
            manager.BeginTransaction().Add(this, tag).CommitNow();
        }

        public virtual void Dismiss() => DismissInternal(false);

        public virtual void DismissAllowingStateLoss() => DismissInternal(false);

        public void DismissNow() => DismissInternal(true);

        void DismissInternal(bool now)
        {
            if (dismissed)
            {
                return;
            }

            dismissed = true;
            if (Dialog != null && Dialog.IsShowing)
            {
                Dialog.Dismiss();
            }

            if (Manager != null)
            {
                var transaction = Manager.BeginTransaction().Remove(this);
                if (now)
                {
                    transaction.CommitNow();
                }
                else
                {
                    transaction.Commit();
                }
            }
        }

        public virtual void OnCancel(IDialogInterface dialog)
        {
        }

        /// <summary>The dialog went away (back, or dismissed directly): the fragment is removed.</summary>
        public virtual void OnDismiss(IDialogInterface dialog)
        {
            if (!viewDestroyed)
            {
                DismissInternal(false);
            }
        }

        public override LayoutInflater OnGetLayoutInflater(Bundle savedInstanceState)
        {
            var inflater = base.OnGetLayoutInflater(savedInstanceState);
            return Dialog != null ? inflater.CloneInContext(Dialog.Context) : inflater;
        }

        internal override void BeforeCreateView()
        {
            viewDestroyed = false;
            if (!ShowsDialog)
            {
                return;
            }

            var dialog = OnCreateDialog(null);
            Dialog = dialog;
            SetupDialog(dialog, style);
            dialog.SetCancelable(Cancelable);
            dialog.DismissObserver = d => OnDismiss(d);
            dialog.CancelObserver = d => OnCancel(d);
            ResetInflater();
        }

        internal override void PlaceView(View view, ViewGroup container)
        {
            if (ShowsDialog && Dialog != null && container == null)
            {
                if (view.ParentGroup == null)
                {
                    Dialog.SetContentView(view);
                }

                return;
            }

            base.PlaceView(view, container);
        }

        internal override void AfterStart()
        {
            if (Dialog != null && !dismissed)
            {
                Dialog.Show();
            }
        }

        internal override void BeforeStop()
        {
            if (Dialog != null && Dialog.IsShowing)
            {
                Dialog.Hide();
            }
        }

        internal override void AfterDestroyView()
        {
            viewDestroyed = true;
            if (Dialog != null)
            {
                var dialog = Dialog;
                dialog.DismissObserver = null;
                if (dialog.IsShowing)
                {
                    dialog.Dismiss();
                }

                Dialog = null;
            }
        }
    }

}
