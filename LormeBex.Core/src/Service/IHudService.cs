/*
 * Extends the MvvmLight dialog service with a loading indicator, a generic error with a retry
 * action, a text prompt, a success display and a toast.
 */
using System;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Views;

namespace LormeBex.Core.Service
{
    public interface IHudService : IDialogService
    {
        void ShowLoading(string title);
        void HideLoading();
        /// <summary>
        /// The retry button runs the given action.
        /// </summary>
        void ShowGenericError(string generalDataErrorTitle, string generalDataErrorMessage, string retryButtonText, Action retryButtonAction);
        /// <summary>
        /// The retry flag defaults to false.
        /// </summary>
        void HideGenericError(bool retry = false);
        Task<PromptDialogResult> PromptAsync(string message, string title, string okText, string cancelText, string text);
        void ShowSuccess();
        void ShowToast(string text);
    }
}
