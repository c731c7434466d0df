/*
 * A disposable that can report whether it has already been disposed.
 */
namespace LormeBex.Core.Common.Disposable
{
    public interface ICancelable : System.IDisposable
    {
        bool IsDisposed { get; }
    }
}
