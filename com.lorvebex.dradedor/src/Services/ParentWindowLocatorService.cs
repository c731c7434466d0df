using LormeBex.Core.Service;
using Xamarin.Essentials;

namespace com.lorvebex.dradedor.Services
{
    /// <summary>
    /// The parent window of the interactive sign-in is the activity on top.
    /// </summary>
    public class ParentWindowLocatorService : IParentWindowLocatorService
    {
        public object GetCurrentParentWindow()
        {
            return Platform.CurrentActivity;
        }
    }
}
