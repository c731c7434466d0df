#pragma warning disable
namespace Microsoft.CodeAnalysis
{
    /// <summary>
    /// Marks compiler-support types that belong to this assembly only.
    /// </summary>
    internal sealed class EmbeddedAttribute : System.Attribute
    { }
}
