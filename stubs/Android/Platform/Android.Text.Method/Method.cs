// Stands in for android.text.method: movement methods (links are not followed on the stand-in phone).
namespace Android.Text.Method
{
    public interface IMovementMethod
    {
    }

    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod
    {
        static readonly LinkMovementMethod Shared = new LinkMovementMethod();

        public static IMovementMethod Instance => Shared;
    }

    public class ScrollingMovementMethod : Java.Lang.Object, IMovementMethod
    {
    }

    public class PasswordTransformationMethod : Java.Lang.Object
    {
        static readonly PasswordTransformationMethod Shared = new PasswordTransformationMethod();

        public static PasswordTransformationMethod Instance => Shared;
    }
}
