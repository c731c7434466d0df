/*
 * Shows the app's loading indicator and its message, confirm, error, prompt and success dialogs on
 * Android, posting all UI work to the main thread. CreateDialog and CreatePromptDialog inflate a
 * layout, wire the buttons and a dismiss listener, and return the unshown dialog together with a
 * TaskCompletionSource. The public methods show that dialog and return the source's task, so
 * awaiting it waits until the user closes the dialog. Whichever comes first, a button click or a
 * dismissal, sets the result, and later attempts change nothing. The generic error dialog is kept
 * in a field and reused until HideGenericError(false) discards it.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Widget;
using AndroidX.AppCompat.App;
using com.lorvebex.dradedor.Utils;
using GalaSoft.MvvmLight.Views;
using LormeBex.Core.Common;
using LormeBex.Core.Localization;
using LormeBex.Core.Service;
using Xamarin.Essentials;

namespace com.lorvebex.dradedor.Services
{
    /// <summary>
    /// Implements both the app's HUD interface and the MVVM Light dialog service, so callers of
    /// either get the same dialogs from one instance.
    /// </summary>
    public class HudService : IHudService, IDialogService
    {
        /// <summary>
        /// Set by ShowGenericError and cleared only by HideGenericError(false); both methods touch
        /// it only on the main thread, so it needs no lock.
        /// </summary>
        private AppCompatDialog genericErrorDialog;

        /// <summary>
        /// Pairs a built but not yet shown dialog with the source whose task completes when it
        /// closes; the caller shows the dialog and returns the task.
        /// </summary>
        private struct AlertDialogInfo
        {
            public AlertDialog Dialog;
            public TaskCompletionSource<bool> Tcs;
        }

        /// <summary>
        /// Same pairing for the text prompt, whose result carries the confirm flag and the entered
        /// text.
        /// </summary>
        private struct PromptDialogInfo
        {
            public AlertDialog Dialog;
            public TaskCompletionSource<PromptDialogResult> Tcs;
        }
        
        public void HideLoading()
        {
            // Posted without waiting, so the indicator may still be visible when this method
            // returns.
            MainThread.BeginInvokeOnMainThread(() => { UserDialogs.Instance.HideLoading(); });
        }

        public void ShowLoading(string title)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // Hiding first replaces any indicator already on screen instead of stacking a
                // second one, so only the latest title is shown.
                UserDialogs.Instance.HideLoading();
                UserDialogs.Instance.ShowLoading(title);
            });
        }

        public Task ShowError(string message, string title, string buttonText, Action afterHideCallback)
        {
            // InvokeOnMainThreadAsync with a task-returning lambda yields a task that finishes
            // only when the dialog's result is set, not when the dialog appears.
            return MainThread.InvokeOnMainThreadAsync(() =>
            {
                // Wraps the caller's callback so it runs at most once: the captured variable is
                // nulled after the first call, which guards against a button click and the dismiss
                // listener both reporting.
                Action<bool> afterHideCallbackWithResponse = _ =>
                {
                    if (afterHideCallback != null)
                    {
                        afterHideCallback();
                        afterHideCallback = null;
                    }
                };
            
                // A null cancel text hides the second button, so the error has one button, and the
                // boolean result is dropped because this overload returns a plain Task.
                var dialogInfo = CreateDialog(message, title, buttonText, null, afterHideCallbackWithResponse);
                dialogInfo.Dialog.Show();
                return dialogInfo.Tcs.Task;
            });
        }

        public Task ShowError(Exception error, string title, string buttonText, Action afterHideCallback)
        {
            return MainThread.InvokeOnMainThreadAsync(() =>
            {
                Action<bool> afterHideCallbackWithResponse = (_) =>
                {
                    if (afterHideCallback != null)
                    {
                        afterHideCallback();
                        afterHideCallback = null;
                    }
                };
                // Only the exception's Message is shown; error must not be null, or reading it
                // throws inside the main-thread call.
                var dialogInfo = CreateDialog(error.Message, title, buttonText, null, afterHideCallbackWithResponse);
                dialogInfo.Dialog.Show();
                return dialogInfo.Tcs.Task;
            });
        }

        public Task ShowMessage(string message, string title)
        {
            return MainThread.InvokeOnMainThreadAsync(() =>
            {
                // No button text or callback is passed, so the single button reads Strings.Ok and
                // the task completes on that tap or on any dismissal.
                var dialog = CreateDialog(message, title);
                dialog.Dialog.Show();
                return dialog.Tcs.Task;
            });
        }

        public Task ShowMessage(string message, string title, string buttonText, Action afterHideCallback)
        {
            return MainThread.InvokeOnMainThreadAsync(() =>
            {
                Action<bool> afterHideCallbackWithResponse = (_) =>
                {
                    if (afterHideCallback != null)
                    {
                        afterHideCallback();
                        afterHideCallback = null;
                    }
                };

                var dialog = CreateDialog(message, title, buttonText, null, afterHideCallbackWithResponse);
                dialog.Dialog.Show();
                return dialog.Tcs.Task;
            });
        }

        public Task<bool> ShowMessage(string message, string title, string buttonConfirmText, string buttonCancelText, Action<bool> afterHideCallback)
        {
            return MainThread.InvokeOnMainThreadAsync(() =>
            {
                Action<bool> afterHideCallbackWithResponse = (response) =>
                {
                    if (afterHideCallback != null)
                    {
                        afterHideCallback(response);
                        afterHideCallback = null;
                    }
                };

                // Defaulting the cancel text to Strings.Cancel keeps the second button visible;
                // the task yields true for the confirm button and false for cancel or any other
                // dismissal, such as the back button.
                var dialog = CreateDialog(message, title, buttonConfirmText, buttonCancelText ?? Strings.Cancel, afterHideCallbackWithResponse);
                dialog.Dialog.Show();
                return dialog.Tcs.Task;
            });
        }

        public Task ShowMessageBox(string message, string title)
        {
            // ShowMessage already marshals itself to the main thread, so this outer call only adds
            // a hop; the returned task still finishes when the dialog closes.
            return MainThread.InvokeOnMainThreadAsync(() => ShowMessage(message, title));
        }
        
        /// <summary>
        /// Builds, but does not show, a one-line text prompt; the result carries whether OK was
        /// pressed and the text in the field at that moment, also when cancelled or dismissed.
        /// </summary>
        private static PromptDialogInfo CreatePromptDialog(string content, string title, string okText = null, string cancelText = null, string placeholderText = null, Action<bool> afterHideCallbackWithResponse = null)
        {
            var tcs = new TaskCompletionSource<PromptDialogResult>();
            
            var contentView = Platform.CurrentActivity.LayoutInflater.Inflate(2131492928, null);
            var dialog = new AlertDialog.Builder(Platform.CurrentActivity).Create();
            dialog.SetView(contentView);
            
            dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            // Pans the window instead of resizing it and asks for the soft keyboard to open with
            // the dialog, so the field is ready for typing.
            dialog.Window.SetSoftInputMode(Android.Views.SoftInput.AdjustPan | Android.Views.SoftInput.StateVisible);
            
            var btnYes = contentView.FindViewById<Button>(2131296409);
            var btnCancel = contentView.FindViewById<Button>(2131296404);
            var contentTitle = contentView.FindViewById<TextView>(2131297006);
            var contentMessage = contentView.FindViewById<TextView>(2131296682);
            var inputText = contentView.FindViewById<EditText>(2131296616);
            
            
            contentTitle.Text = title;
            
            contentMessage.Text = content;
            // The message row is hidden when there is no content, leaving the title and the input
            // field.
            contentMessage.SetIsVisible(!content.IsNullOrEmpty());
            
            btnYes.Text = okText ?? Strings.Ok;
            btnYes.Click += delegate
            {
                // TrySetResult rather than SetResult, because the dismiss listener may also try to
                // set the source; whichever runs first decides the result.
                tcs.TrySetResult(new PromptDialogResult(true, inputText.Text));
                
                // click is also called after dismiss event, dispose dialog so dismiss event is not called
                if (dialog != null)
                {
                    dialog.Dismiss();
                    dialog.Dispose();
                }
                
                if (afterHideCallbackWithResponse != null)
                {
                    afterHideCallbackWithResponse(true);
                }
            };
            
            if (cancelText != null)
            {
                btnCancel.Text = cancelText;
                btnCancel.Click += delegate
                {
                    tcs.TrySetResult(new PromptDialogResult(false, inputText.Text));
                    
                    // click is also called after dismiss event, dispose dialog so dismiss event is not called
                    if (dialog != null)
                    {
                        dialog.Dismiss();
                        dialog.Dispose();
                    }
                    
                    if (afterHideCallbackWithResponse != null)
                    {
                        afterHideCallbackWithResponse(false);
                    }
                };
            }
            else
            {
                // Without a cancel text the second button is removed from the layout entirely
                // rather than just made invisible.
                btnCancel.Visibility = Android.Views.ViewStates.Gone;
            }
            
            // Text and focus are applied when the dialog appears, so the field is filled and
            // focused after inflation; the caret goes to the end, for example after position 5 for
            // a five-character placeholder.
            dialog.SetOnShowListener(new OnShowListener(() =>
            {
                // The placeholder becomes real, editable text, not a hint, so it is returned as
                // the answer if the user confirms without editing.
                inputText.Text = placeholderText;
                inputText.RequestFocus();
                inputText.SetSelection(inputText.Text.Length);
            }));
            
            // OK is enabled only while the field holds a non-whitespace character and is dimmed to
            // half opacity otherwise; this state is updated only when the text changes.
            inputText.TextChanged += (sender, ev) =>
            {
                var text = inputText.Text;

                if (text == null || text.IsNullOrWhiteSpace())
                {
                    btnYes.Enabled = false;
                    btnYes.Alpha = 0.5f;
                }
                else
                {
                    btnYes.Alpha = 1;
                    btnYes.Enabled = true;
                }
            };

            // Covers closing by any route other than the buttons; it reports false with the
            // current text, and does not change a result a button already set.
            dialog.SetOnDismissListener(new OnDismissListener(() =>
            {
                tcs.TrySetResult(new PromptDialogResult(false, inputText.Text));
                
                if (afterHideCallbackWithResponse != null)
                {
                    afterHideCallbackWithResponse(false);
                }
            }));
            
            return new PromptDialogInfo
            {
                Dialog = dialog,
                Tcs = tcs
            };
        }
        
        /// <summary>
        /// Builds, but does not show, a message dialog with one or two buttons; the task result is
        /// true only for the OK button.
        /// </summary>
        private static AlertDialogInfo CreateDialog(string content, string title, string okText = null, string cancelText = null, Action<bool> afterHideCallbackWithResponse = null)
        {
            var tcs = new TaskCompletionSource<bool>();
            
            var contentView = Platform.CurrentActivity.LayoutInflater.Inflate(2131492914, null);
            
            var dialog = new AlertDialog.Builder(Platform.CurrentActivity).Create();
            dialog.SetView(contentView);
            // A transparent window background leaves only the inflated layout's own background
            // visible.
            dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            
            var btnYes = contentView.FindViewById<Button>(2131296409);
            var btnCancel = contentView.FindViewById<Button>(2131296404);
            
            var contentTitle = contentView.FindViewById<TextView>(2131297006);
            var contentMessage = contentView.FindViewById<TextView>(2131296682);
            
            contentTitle.Text = title;
            contentMessage.Text = content;
            
            // A null okText falls back to Strings.Ok, so every dialog has a labelled confirm
            // button.
            btnYes.Text = okText ?? Strings.Ok;
            btnYes.Click += delegate
            {
                tcs.TrySetResult(true);
                
                // click is also called after dismiss event, dispose dialog so dismiss event is not called
                if (dialog != null)
                {
                    dialog.Dismiss();
                    dialog.Dispose();
                }
                
                if (afterHideCallbackWithResponse != null)
                {
                    afterHideCallbackWithResponse(true);
                }
            };
            
            if (cancelText != null)
            {
                btnCancel.Text = cancelText;
                btnCancel.Click += delegate
                {
                    tcs.TrySetResult(false);
                    
                    // click is also called after dismiss event, dispose dialog so dismiss event is not called
                    if (dialog != null)
                    {
                        dialog.Dismiss();
                        dialog.Dispose();
                    }
                    
                    if (afterHideCallbackWithResponse != null)
                    {
                        afterHideCallbackWithResponse(false);
                    }
                };
            }
            else
            {
                btnCancel.Visibility = Android.Views.ViewStates.Gone;
            }
            // Catches closing without a button, such as the back button, and reports false; after
            // a button click the TrySetResult here changes nothing.
            dialog.SetOnDismissListener(new OnDismissListener(() =>
            {
                tcs.TrySetResult(false);
                
                if (afterHideCallbackWithResponse != null)
                {
                    afterHideCallbackWithResponse(false);
                }
            }));
            
            return new AlertDialogInfo
            {
                Dialog = dialog,
                Tcs = tcs
            };
        }
        
        /// <summary>
        /// Shows a non-cancelable error with a retry button; later calls reuse the cached dialog,
        /// so new titles, texts or retry actions are ignored until HideGenericError(false) clears
        /// it.
        /// </summary>
        public void ShowGenericError(string generalDataErrorTitle, string generalDataErrorMessage, string retryButtonText, Action retryButtonAction)
        {
            if (!MainThread.IsMainThread)
            {
                // Re-posts itself to the main thread and returns at once, so the dialog may not be
                // visible yet when a background caller continues.
                MainThread.BeginInvokeOnMainThread(() => ShowGenericError(generalDataErrorTitle, generalDataErrorMessage, retryButtonText, retryButtonAction));
                return;
            }

            if (genericErrorDialog == null)
            {
                var contentView = Platform.CurrentActivity.LayoutInflater.Inflate(2131492923, null);
                
                genericErrorDialog = new AppCompatDialog(Platform.CurrentActivity, 16974402);
                genericErrorDialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.ParseColor("#E6FFFFFF")));
                genericErrorDialog.SetContentView(contentView);
                // Neither a touch outside nor the back button closes it, so only HideGenericError
                // removes it.
                genericErrorDialog.SetCanceledOnTouchOutside(false);
                genericErrorDialog.SetCancelable(false);

                var btnRetry = contentView.FindViewById<Button>(2131296407);

                var contentTitle = contentView.FindViewById<TextView>(2131297006);
                var contentMessage = contentView.FindViewById<TextView>(2131296682);
                contentTitle.Text = generalDataErrorTitle;
                contentMessage.Text = generalDataErrorMessage;
                btnRetry.Text = retryButtonText;
                // Retry runs the action but leaves the dialog showing; it stays until
                // HideGenericError(false) is called.
                btnRetry.Click += delegate
                {
                    retryButtonAction?.Invoke();
                };
            }
            
            // Repeated calls while the dialog is visible do nothing.
            if (genericErrorDialog != null && !genericErrorDialog.IsShowing)
                genericErrorDialog.Show();
        }
        
        public void HideGenericError(bool retry)
        {
            // Posted like ShowGenericError, so a hide stays behind a show posted before it.
            if (!MainThread.IsMainThread)
            {
                MainThread.BeginInvokeOnMainThread(() => HideGenericError(retry));
                return;
            }

            if (retry)
            {
                // Simulates a tap on the retry button, which invokes the cached action and keeps
                // the dialog open; with no dialog cached nothing happens.
                genericErrorDialog?.FindViewById<Button>(2131296407).CallOnClick();
                
            }
            else
            {
                // Dismissing, disposing and nulling the field makes the next ShowGenericError
                // build a fresh dialog with its new texts and action.
                genericErrorDialog?.Dismiss();
                genericErrorDialog?.Dispose();
                genericErrorDialog = null;
            }
        }
        
        public Task<PromptDialogResult> PromptAsync(string message, string title, string buttonConfirmText, string buttonCancelText, string placeholderText)
        {
            return MainThread.InvokeOnMainThreadAsync(() =>
            {
                // A null cancel text becomes Strings.Cancel so the prompt always has a cancel
                // button, and a null placeholder becomes empty so the show handler can read the
                // text length.
                var dialog = CreatePromptDialog(message, title, buttonConfirmText, buttonCancelText ?? Strings.Cancel, placeholderText ?? string.Empty);
                    
                dialog.Dialog.Show();
                
                return dialog.Tcs.Task;
            });
        }
        
        /// <summary>
        /// Shows a success layout for about half a second, then dismisses and disposes it; callers
        /// are not told when it closes.
        /// </summary>
        public void ShowSuccess()
        {
            if (!MainThread.IsMainThread)
            {
                MainThread.BeginInvokeOnMainThread(() => ShowSuccess());
                return;
            }

            var contentView = Platform.CurrentActivity.LayoutInflater.Inflate(2131492930, null);
            
            var dialog = new AlertDialog.Builder(Platform.CurrentActivity).Create();
            dialog.SetView(contentView);
            dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            
            dialog.Show();

            // Not awaited, so the method returns right after Show while the 500 ms delay runs.
            MainThread.InvokeOnMainThreadAsync(async () =>
            {
                await Task.Delay(500);
                dialog.Dismiss();
                dialog.Dispose();
            });
        }
        
        /// <summary>
        /// Toasts are not displayed; the text is discarded.
        /// </summary>
        public void ShowToast(string text)
        {
            // ignore
        }
        
        /// <summary>
        /// Adapts a .NET action to Android's dismiss listener interface; deriving from
        /// Java.Lang.Object lets the Java side hold and call it.
        /// </summary>
        private sealed class OnDismissListener : Java.Lang.Object, IDialogInterfaceOnDismissListener
        {
            readonly System.Action _action;
    
            public OnDismissListener(System.Action action)
            {
                _action = action;
            }

            public void OnDismiss(IDialogInterface dialog)
            {
                _action();
            }
        }
        
        /// <summary>
        /// Same adapter for the show event, used by the prompt to fill and focus its field.
        /// </summary>
        private sealed class OnShowListener : Java.Lang.Object, IDialogInterfaceOnShowListener
        {
            readonly System.Action _action;
            
            public OnShowListener(System.Action action)
            {
                _action = action;
            }

            public void OnShow(IDialogInterface dialog)
            {
                _action();
            }
        }
    }
}
