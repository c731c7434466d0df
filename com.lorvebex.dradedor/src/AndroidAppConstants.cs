namespace com.lorvebex.dradedor
{
    /// <summary>
    /// Constants of the Android app; MTApplication imports it with using static.
    /// </summary>
    public static class AndroidAppConstants
    {
    }
}
