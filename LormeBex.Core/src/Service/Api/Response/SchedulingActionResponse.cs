/*
 * Holds the result of a scheduling request and splits its pipe-delimited TaskId into parts on
 * demand. Each derived property splits TaskId again on every read and returns an empty string when
 * TaskId is null or lacks that part.
 */
namespace LormeBex.Core.Service.Api.Response
{
    public class SchedulingActionResponse
    {
        public string Type { get; set; }
        public string TaskId { get; set; }
        public string Status { get; set; }
        public string Message { get; set; }
        public string UniqueId {
            get {
                // For "a|b|c" this gives "a", and an empty TaskId splits into one empty chunk, so
                // it also gives an empty string.
                var taskIdChunks = TaskId?.Split('|');

                // Expect modelhash|actionId|timestamp
                return taskIdChunks != null && taskIdChunks.Length != 0 ? taskIdChunks[0] : string.Empty;
            }
        }
        public string ActionId
        {
            get
            {
                // For "a" there is only one chunk, so this returns an empty string, and all three
                // properties ignore any chunks past the third.
                var taskIdChunks = TaskId?.Split('|');

                // Expect modelhash|actionId|timestamp
                return taskIdChunks != null && taskIdChunks.Length > 1 ? taskIdChunks[1] : string.Empty;
            }
        }
        public string DateTime
        {
            get
            {
                var taskIdChunks = TaskId?.Split('|');

                // Expect modelhash|actionId|timestamp
                return taskIdChunks != null && taskIdChunks.Length > 2 ? taskIdChunks[2] : string.Empty;
            }
        }
    }
}
