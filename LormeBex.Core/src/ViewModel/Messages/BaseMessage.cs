/*
 * Common base for message types, holding the id of the building a message belongs to.
 */
namespace LormeBex.Core.ViewModel.Messages
{
    public abstract class BaseMessage
    {
        public int BuildingId { get; set; }
    }
}
