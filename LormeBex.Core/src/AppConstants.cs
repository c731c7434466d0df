namespace LormeBex.Core
{
    /// <summary>
    /// Constants shared by the apps over this core; the Android app imports it with using static.
    /// </summary>
    public static class AppConstants
    {
    }
}
