// Stands in for the java.io namespace, which the app imports without using a type from it.
namespace Java.IO
{
    internal static class Placeholder
    {
    }
}
