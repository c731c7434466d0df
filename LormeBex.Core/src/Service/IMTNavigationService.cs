/*
 * Navigates between pages by string key, with or without a parameter object. It can also go back
 * and closes the side menu asynchronously.
 */
using System.Threading.Tasks;

namespace LormeBex.Core.Service
{
    public interface IMTNavigationService
    {
        void NavigateTo(string pageKey);

        void NavigateTo(string pageKey, object parameter);

        Task CloseSideMenuAsync();

        void GoBack();
    }
}
