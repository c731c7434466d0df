// Stands in for the com.google.android.material.dialog namespace, which the app imports without using a type from it.
namespace Google.Android.Material.Dialog
{
    internal static class Placeholder
    {
    }
}
