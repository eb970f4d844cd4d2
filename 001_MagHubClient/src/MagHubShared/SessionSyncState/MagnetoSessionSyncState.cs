/*
 * The sync position of one session on one sentinel, carried inside SyncSessionRequestMessage.
 */
namespace MagHubShared.SessionSyncState
{
    public class MagnetoSessionSyncState
    {
        public long SentinelID { get; set; }
        public long SessionID { get; set; }
    }
}
