/*
 * Five live-share kinds, None through Incident, valued 0 to 4.
 */
using Remoting;
using System.Reflection;
namespace SharedWebAPI.Models{
[Contract(1)]
[Obfuscation(ApplyToMembers=true)]
public enum LiveShareType{
None,
Summary,
Agent,
Target,
Incident
}
}
