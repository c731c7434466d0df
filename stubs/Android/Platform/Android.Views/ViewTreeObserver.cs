// Stands in for android.view.ViewTreeObserver: global-layout listeners are called once on the next
// loop turn after they are added (or after the view is attached), as after a layout pass.
using System.Collections.Generic;

namespace Android.Views
{
    public sealed class ViewTreeObserver : Java.Lang.Object
    {
        readonly View view;
        readonly List<IOnGlobalLayoutListener> layoutListeners = new List<IOnGlobalLayoutListener>();
        bool scheduled;

        internal ViewTreeObserver(View view)
        {
            this.view = view;
        }

        public bool IsAlive => true;

        public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener listener)
        {
            layoutListeners.Add(listener);
            ScheduleLayout();
        }

        public void RemoveOnGlobalLayoutListener(IOnGlobalLayoutListener listener) => layoutListeners.Remove(listener);

        public void RemoveGlobalOnLayoutListener(IOnGlobalLayoutListener listener) => layoutListeners.Remove(listener);

        internal void ScheduleLayout()
        {
            if (scheduled || layoutListeners.Count == 0)
            {
                return;
            }

            scheduled = true;
            StandIn.MainQueue.Instance.Post(() =>
            {
                scheduled = false;
                foreach (var listener in layoutListeners.ToArray())
                {
                    listener.OnGlobalLayout();
                }
            });
        }

        public interface IOnGlobalLayoutListener
        {
            void OnGlobalLayout();
        }
    }
}
