/*
 * Messages the hub sends over the stream: its answer to an identification, and whether a session
 * sync lock was granted for a request.
 */
using MagHubShared.ClientConnection;

namespace MagHubShared.Messaging.Messages.HubMessages
{
    // The hub's answer to a MagnetoIdentification.
    public class StreamConnectionResponse
    {
        public StreamConnectionResult Result { get; set; }
    }

    public class CerebroSessionSyncLockAcquired
    {
        public string SessionUniqueId { get; set; }
        public string RequestId { get; set; }
        public bool Successful { get; set; }
    }
}
