// Stands in for android.view.animation: interpolators (their curve is never used, nothing moves).
namespace Android.Views.Animations
{
    public interface IInterpolator : Android.Animation.ITimeInterpolator
    {
    }

    public class AccelerateInterpolator : Java.Lang.Object, IInterpolator
    {
        public float GetInterpolation(float input) => input * input;
    }

    public class DecelerateInterpolator : Java.Lang.Object, IInterpolator
    {
        public float GetInterpolation(float input) => 1 - (1 - input) * (1 - input);
    }

    public class LinearInterpolator : Java.Lang.Object, IInterpolator
    {
        public float GetInterpolation(float input) => input;
    }

    public class AccelerateDecelerateInterpolator : Java.Lang.Object, IInterpolator
    {
        /// <summary>
        /// Linear here; Android eases in and out along a cosine curve.
        /// </summary>
        public float GetInterpolation(float input) => input;
    }
}
