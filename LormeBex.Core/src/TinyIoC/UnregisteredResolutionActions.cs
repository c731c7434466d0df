namespace TinyIoC
{
    /// <summary>
    /// Defines default actions in cases where an unregistered type is resolved
    /// </summary>
    public enum UnregisteredResolutionActions
    {
        /// <summary>
        /// Attempt to statisfy the resolution by registering a default implementation for the type
        /// </summary>
        AttemptResolve,

        /// <summary>
        /// Throw an exception
        /// </summary>
        Fail,

        /// <summary>
        /// Only resolve unresolved type if it is generic enumerable
        /// </summary>
        GenericsOnly
    }
}
