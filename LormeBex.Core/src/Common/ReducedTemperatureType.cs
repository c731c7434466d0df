/*
 * The two reduced-temperature cases: Night is 0 and Holiday is 1 by implicit numbering.
 */
namespace LormeBex.Core.Common
{
    public enum ReducedTemperatureType
    {
        Night,
        Holiday
    }
}
