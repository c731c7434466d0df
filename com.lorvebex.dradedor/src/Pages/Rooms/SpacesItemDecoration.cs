/*
 * Gives grid items even gaps. Each item's column is its adapter position modulo the span count,
 * and the spacing is split between neighbouring columns.
 */
using Android.Graphics;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace com.lorvebex.dradedor.Pages.Rooms
{
    using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;

    internal class SpacesItemDecoration : RecyclerView.ItemDecoration
    {
        private readonly int spacing;
        private readonly int spanCount;
        private readonly bool includingEdge;
        
        public SpacesItemDecoration(int spacing, int spanCount, bool includingEdge = false)
        {
            this.spacing = spacing;
            this.spanCount = spanCount;
            this.includingEdge = includingEdge;
        }
        
        public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
        {
            var position = parent.GetChildAdapterPosition(view);
            var column = position % spanCount;

            if (includingEdge)
            {
                // With spacing 24 and 2 columns, column 0 gets left 24 and right 12, and column 1
                // gets left 12 and right 24, so both edges and the middle gap are 24. Only the
                // first row gets top spacing.
                outRect.Left = spacing - column * spacing / spanCount;
                outRect.Right = (column + 1) * spacing / spanCount;
                
                if (position < spanCount)
                {
                    outRect.Top = spacing;
                }

                outRect.Bottom = spacing;
            }
            else
            {
                // Without edges, spacing 24 over 2 columns gives column 0 insets of 0 and 12, and
                // column 1 insets of 12 and 0. Only rows after the first get top spacing.
                outRect.Left = column * spacing / spanCount;
                outRect.Right = spacing - (column + 1) * spacing / spanCount;
                
                if (position >= spanCount)
                {
                    outRect.Top = spacing; 
                }
            }
        }
    }
}
