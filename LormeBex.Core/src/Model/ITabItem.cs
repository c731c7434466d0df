/*
 * An item with a settable Name.
 */
namespace LormeBex.Core.Model
{
    public interface ITabItem
    {
        string Name { get; set; }
    }
}
