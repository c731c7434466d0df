// Stands in for androidx.customview.widget.Openable: something that opens and closes (the drawer).
namespace AndroidX.CustomView.Widget
{
    public interface IOpenable
    {
        bool IsOpen { get; }

        void Open();

        void Close();
    }
}
