/*
 * Settings operations that read, save, clone or create configurations from a WebChanges body, each
 * returning MetaSettings, plus an async packet-type list and a synchronous list of local network
 * interfaces.
 */
using MetaUI;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using SharedWebAPI.Models;
namespace SharedWebAPI.Services{
[Obfuscation(ApplyToMembers=true)]
public interface ISettingsService{
MetaSettings GetSettings();
string GetSettingsTraits();
MetaSettings SaveSettings([FromBody] WebChanges changes);
MetaSettings CloneConfig(string configId, [FromBody] WebChanges changes);
MetaSettings CreateNewConfig([FromBody] WebChanges changes);
Task<IEnumerable<PacketGenInfoDTO>> GetPacketTypes();
IEnumerable<NetworkInterfaceDataDTO> GetLocalNetworkInterfaces();
}
}
