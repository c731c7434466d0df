/*
 * Holds the text of one hint message for display.
 */
namespace LormeBex.Core.UI
{
    public class HintMessageDataItem
    {
        public string Text { get; set; }
    }
}
