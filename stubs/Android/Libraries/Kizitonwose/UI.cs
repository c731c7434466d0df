// Stands in for the Kizitonwose CalendarView library's binder interfaces and ViewContainer (Xamarin binding Com.Kizitonwose.Calendarview.UI).
using Android.Views;
using Com.Kizitonwose.Calendarview.Model;

namespace Com.Kizitonwose.Calendarview.UI
{
    /// <summary>Holds the views of one cell (a day, or a month header).</summary>
    public class ViewContainer : Java.Lang.Object
    {
        public ViewContainer(View view)
        {
            View = view;
        }

        public View View { get; }
    }

    /// <summary>Creates a container for an inflated day cell and binds a day to it.</summary>
    public interface IDayBinder
    {
        Java.Lang.Object Create(View view);

        void Bind(Java.Lang.Object container, CalendarDay day);
    }

    /// <summary>Creates a container for an inflated month header (or footer) and binds a month to it.</summary>
    public interface IMonthHeaderFooterBinder
    {
        Java.Lang.Object Create(View view);

        void Bind(Java.Lang.Object container, CalendarMonth month);
    }
}
