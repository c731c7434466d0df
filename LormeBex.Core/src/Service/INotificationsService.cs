using System.Threading.Tasks;

namespace LormeBex.Core.Service
{
    public interface INotificationsService
    {
        /// <summary>
        /// Notifications the service.
        /// </summary>
        /// <returns>True if enabled</returns>
        bool AreNotificationsEnabled();
        void OpenNotificationSettingsForApp();
	/// <summary>
	/// Enabling and token retrieval are asynchronous; the status check is not.
	/// </summary>
	Task EnableNotifications();
	Task<string> GetPushTokenAsync();
    }
}
