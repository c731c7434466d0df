#pragma warning disable
namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Declared locally because .NET Standard 2.0 does not provide it.
    /// </summary>
    internal sealed class IsReadOnlyAttribute : Attribute
    {
    }
}
