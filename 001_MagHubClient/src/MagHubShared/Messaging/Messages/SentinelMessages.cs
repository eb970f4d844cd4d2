/*
 * A batch report from a sentinel, identified only by its session ID.
 */
namespace MagHubShared.Messaging.Messages.SentinelMessages
{
    public class BatchUpdateMessage
    {
        public long SessionID { get; set; }
    }
}
