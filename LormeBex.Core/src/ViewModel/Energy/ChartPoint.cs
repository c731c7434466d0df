namespace LormeBex.Core.ViewModel.Energy
{
    /// <summary>
    /// One chart point, serialized as {"X": ..., "Y": ...} like the points built from server data.
    /// </summary>
    public class ChartPoint<TX, TY>
    {
        public ChartPoint(TX x, TY y)
        {
            X = x;
            Y = y;
        }

        public TX X { get; }

        public TY Y { get; }
    }
}
