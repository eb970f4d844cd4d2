/*
 * Messages the client sends to the hub over the stream: its identification, its machine details,
 * and the requests that open and finish a session sync. All are plain settable properties,
 * serialized by name inside the frame's Body.
 */
using MagHubShared.Data_Transfer_Objects;
using MagHubShared.SessionSyncState;
using System;

namespace MagHubShared.Messaging.Messages.MagnetoMessages
{
    // The first message on a new socket: who the client is.
    public class MagnetoIdentification
    {
        public string UniqueID { get; set; }
        public string SecurityKey { get; set; }
        public string MachineID { get; set; }
        public string Version { get; set; }
        public long LastMessageReceivedID { get; set; }
    }

    public class ClientDetailsMessage
    {
        public DateTime Timestamp { get; set; }
        public string UniqueID { get; set; }
        public ClientPlatform Platform { get; set; }
        public bool ServiceRunning { get; set; }
        public string Version { get; set; }
        public string MachineID { get; set; }
        public string MachineName { get; set; }
    }

    public class SyncSessionRequestMessage
    {
        public long SentinelID { get; set; }
        public long SessionID { get; set; }
        public MagnetoSessionSyncState SyncState { get; set; }
    }

    public class CerebroSessionSyncRequest
    {
        public string SessionUniqueId { get; set; }
        public string RequestId { get; set; }
    }

    public class CerebroSessionUptoDate
    {
        public string SessionUniqueId { get; set; }
        public string RequestId { get; set; }
    }
}
