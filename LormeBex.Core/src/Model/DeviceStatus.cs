namespace LormeBex.Core.Model
{
    /// <summary>
    /// Members are implicitly 0 to 3, so reordering them changes any stored or sent number.
    /// </summary>
    public enum DeviceStatus
    {
        Ok,
        Error,
        TimerActive,
        Warning,
        Default
    }
}
