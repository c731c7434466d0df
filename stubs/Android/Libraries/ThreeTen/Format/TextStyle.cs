// Stands in for ThreeTen Backport's org.threeten.bp.format.TextStyle (Xamarin binding Org.Threeten.BP.Format.TextStyle).
namespace Org.Threeten.BP.Format
{
    public enum TextStyle
    {
        Full,
        FullStandalone,
        Short,
        ShortStandalone,
        Narrow,
        NarrowStandalone,
    }
}
