/*
 * Thirteen column kinds valued 0 to 12 in declaration order.
 */
using System.Reflection;
namespace SharedWebAPI.Models{
[Obfuscation(ApplyToMembers=true)]
public enum WebColumnType{
Hop,
ErrCount,
PacketLoss,
IPAddress,
DNSName,
Avg,
Min,
Max,
Cur,
Graph,
User,
Agent,
RouteLength
}
}
