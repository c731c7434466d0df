// Stands in for androidx.transition: transitions are accepted; the changes they would animate happen
// at once.
using Android.Views;

namespace AndroidX.Transitions
{
    public abstract class Transition : Java.Lang.Object
    {
        public long Duration { get; private set; } = 300;

        public Transition SetDuration(long duration)
        {
            Duration = duration;
            return this;
        }

        /// <summary>
        /// Targets and the interpolator are dropped in this stub; the real Transition animates only
        /// the targets added, using the interpolator given.
        /// </summary>
        public Transition AddTarget(View target) => this;

        public Transition AddTarget(int targetId) => this;

        public Transition SetInterpolator(Android.Animation.ITimeInterpolator interpolator) => this;
    }

    public class Fade : Transition
    {
        public const int In = 1;
        public const int Out = 2;

        public Fade()
        {
        }

        public Fade(int fadingMode)
        {
        }
    }

    public class Slide : Transition
    {
        public Slide()
        {
        }

        public Slide(int slideEdge)
        {
        }
    }

    public class AutoTransition : Transition
    {
    }

    public class ChangeBounds : Transition
    {
    }

    public static class TransitionManager
    {
        public static void BeginDelayedTransition(ViewGroup sceneRoot)
        {
        }

        public static void BeginDelayedTransition(ViewGroup sceneRoot, Transition transition)
        {
        }
    }
}
