namespace TinyIoC
{
    /// <summary>
    /// Defines default actions in cases where named resolution failed
    /// </summary>
    public enum NamedResolutionFailureActions
    {
        /// <summary>
        /// Fallback to unnamed request
        /// </summary>
        AttemptUnnamedResolution,

        /// <summary>
        /// Throw an exception
        /// </summary>
        Fail,
    }
}
