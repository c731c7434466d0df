// Stand-in for Xamarin.Essentials' HapticFeedback: the stand-in phone has no vibration motor, so
// the feedback is a no-op.
namespace Xamarin.Essentials
{
    public enum HapticFeedbackType
    {
        Click,
        LongPress
    }

    public static class HapticFeedback
    {
        public static void Perform(HapticFeedbackType type = HapticFeedbackType.Click)
        {
        }
    }
}
