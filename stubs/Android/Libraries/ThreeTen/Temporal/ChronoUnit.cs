// Stands in for ThreeTen Backport's org.threeten.bp.temporal.ChronoUnit (Xamarin binding Org.Threeten.BP.Temporal.ChronoUnit): the date units LocalDate.Plus steps by.
namespace Org.Threeten.BP.Temporal
{
    public enum ChronoUnit
    {
        Days,
        Weeks,
        Months,
        Years,
    }
}
