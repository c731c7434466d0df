// Stands in for androidx.swiperefreshlayout.widget.SwipeRefreshLayout: a pull (StandIn.Phone's tap on
// it) shows the indicator and raises Refresh.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.SwipeRefreshLayout.Widget
{
    public class SwipeRefreshLayout : ViewGroup
    {
        IOnRefreshListener listener;

        public SwipeRefreshLayout(Context context) : base(context)
        {
        }

        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected SwipeRefreshLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public bool Refreshing { get; set; }

        public event EventHandler Refresh;

        public void SetOnRefreshListener(IOnRefreshListener listener) => this.listener = listener;

        /// <summary>
        /// Colors are ignored in this stub, as in the two setters below; the real
        /// SwipeRefreshLayout tints its progress indicator with them.
        /// </summary>
        public void SetColorSchemeResources(params int[] colorResIds)
        {
        }

        public void SetColorSchemeColors(params int[] colors)
        {
        }

        public void SetProgressBackgroundColorSchemeResource(int colorRes)
        {
        }

        /// <summary>The user's pull: the indicator shows and the listeners are told.</summary>
        public void PerformRefresh()
        {
            if (!Enabled)
            {
                return;
            }

            Refreshing = true;
            Refresh?.Invoke(this, EventArgs.Empty);
            listener?.OnRefresh();
        }

        internal bool HasRefreshListeners => Refresh != null || listener != null;

        public interface IOnRefreshListener
        {
            void OnRefresh();
        }
    }
}
