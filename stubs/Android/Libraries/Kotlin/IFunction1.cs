// Stands in for Kotlin's kotlin.jvm.functions.Function1 (Xamarin binding Kotlin.Jvm.Functions.IFunction1): a one-argument function.
namespace Kotlin.Jvm.Functions
{
    public interface IFunction1
    {
        Java.Lang.Object Invoke(Java.Lang.Object p0);
    }
}
