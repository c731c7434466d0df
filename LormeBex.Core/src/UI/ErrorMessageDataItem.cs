/*
 * Holds one error message for display; DateString reads a Date of Unspecified kind as UTC,
 * converts it to local time and formats it as dd.MM.yyyy HH:mm:ss.
 */
using System;

namespace LormeBex.Core.UI
{
    public class ErrorMessageDataItem
    {
        public string Text { get; set; }
        public string DateString => (Date.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(Date, DateTimeKind.Utc) : Date).ToLocalTime().ToString("dd.MM.yyyy HH:mm:ss");
        public string Title { get; set; }
        public int BuildingId { get; set; }
        public DateTime Date { get; set; }
    }
}
