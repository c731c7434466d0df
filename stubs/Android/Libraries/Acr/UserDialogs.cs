// Stands in for Acr.UserDialogs (the loading indicator the app shows): UserDialogs, IUserDialogs, MaskType.
using System;

namespace Acr.UserDialogs
{
    public enum MaskType
    {
        Black,
        Gradient,
        Clear,
        None,
    }

    public interface IUserDialogs
    {
        void ShowLoading(string title = null, MaskType? maskType = null);

        void HideLoading();
    }

    public static class UserDialogs
    {
        /// <summary>The dialogs of the stand-in phone; Init hands it the application.</summary>
        public static IUserDialogs Instance { get; set; } = new UserDialogsImpl();

        public static void Init(Android.App.Application application)
        {
            if (application == null)
            {
                throw new ArgumentNullException(nameof(application));
            }
        }
    }

    /// <summary>
    /// Keeps the loading indicator's state; the phone stand-in prints it (IsLoading, LoadingTitle) on top
    /// of the screen while it shows.
    /// </summary>
    public sealed class UserDialogsImpl : IUserDialogs
    {
        readonly object gate = new object();
        bool loading;
        string title;

        public bool IsLoading
        {
            get
            {
                lock (gate)
                {
                    return loading;
                }
            }
        }

        public string LoadingTitle
        {
            get
            {
                lock (gate)
                {
                    return loading ? title : null;
                }
            }
        }

        public void ShowLoading(string title = null, MaskType? maskType = null)
        {
            lock (gate)
            {
                loading = true;
                this.title = title;
            }
        }

        public void HideLoading()
        {
            lock (gate)
            {
                loading = false;
                title = null;
            }
        }
    }
}
