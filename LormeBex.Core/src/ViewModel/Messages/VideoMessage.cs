/*
 * Message that refers to a video by id within a building.
 */
namespace LormeBex.Core.ViewModel.Messages
{
    public class VideoMessage : BaseMessage
    {
        public string VideoId { get; set; }
    }
}
