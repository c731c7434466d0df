/*
 * Calendar callbacks: close with an optional mode reset, or activate dates with a mode.
 */
using LormeBex.Core.Model;

namespace LormeBex.Core.UI;

public interface ICalendarActions
{
    void OnClose(bool shouldResetMode);
    void OnActivate(string startDate, string endDate, OperatingMode operatingMode);
}
