// Stands in for the android.database namespace, which the app imports without using a type from it.
namespace Android.Database
{
    internal static class Placeholder
    {
    }
}
