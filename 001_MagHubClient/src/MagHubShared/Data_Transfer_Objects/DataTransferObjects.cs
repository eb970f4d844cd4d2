/*
 * Describes a client machine through IClientInfo, with ClientPlatform stored in one byte, and a
 * sentinel as the hub's API returns it.
 */
namespace MagHubShared.Data_Transfer_Objects
{
    public enum ClientPlatform : byte
    {
        Unknown,
        Windows,
        MacOS,
        Linux
    }

    public interface IClientInfo
    {
        ClientPlatform Platform { get; }
        bool ServiceRunning { get; }
        string Version { get; }
        string MachineID { get; }
        string MachineName { get; }
    }

    // A sentinel as the hub's API returns it.
    public class SentinelInfo
    {
        public long ID { get; set; }
        public string UniqueID { get; set; }
        public string Name { get; set; }
    }
}
