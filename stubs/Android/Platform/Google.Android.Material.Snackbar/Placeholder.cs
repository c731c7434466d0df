// Stands in for the com.google.android.material.snackbar namespace, which the app imports without using a type from it.
namespace Google.Android.Material.Snackbar
{
    internal static class Placeholder
    {
    }
}
