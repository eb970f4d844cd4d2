/*
 * Declares IPacketGenInfo and INetworkInterfaceData, both without members here.
 */
namespace Seldevel.PacketGenerator{
public interface IPacketGenInfo{
}
public interface INetworkInterfaceData{
}
}
