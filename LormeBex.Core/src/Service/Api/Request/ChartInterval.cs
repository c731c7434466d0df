/*
 * Lists chart periods; declaration order sets their values, so YEAR is zero.
 */
namespace LormeBex.Core.Service.Api.Request;

public enum ChartInterval
{
    YEAR,
    MONTH,
    WEEK,
    DAY,
}
