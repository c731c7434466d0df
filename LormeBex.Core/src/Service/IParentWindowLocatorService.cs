/*
 * Returns the current parent window as an untyped object, so callers must cast it to the platform
 * type.
 */
namespace LormeBex.Core.Service
{
    public interface IParentWindowLocatorService
    {
        object GetCurrentParentWindow();
    }
}
