// Stands in for the java.text namespace, which the app imports without using a type from it.
namespace Java.Text
{
    internal static class Placeholder
    {
    }
}
