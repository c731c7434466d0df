namespace LormeBex.Core.Model
{
    /// <summary>
    /// Members are implicitly 0 to 4, so reordering them changes any stored or sent number.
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
