// Stands in for the java.security namespace, which the app imports without using a type from it.
namespace Java.Security
{
    internal static class Placeholder
    {
    }
}
