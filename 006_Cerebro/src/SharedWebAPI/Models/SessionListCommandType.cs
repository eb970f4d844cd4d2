/*
 * Three list commands valued 0 to 2: OPEN, DELETE, EXPORT.
 */
using System.Reflection;
namespace SharedWebAPI.Models{
[Obfuscation(ApplyToMembers=true)]
public enum SessionListCommandType{
OPEN,
DELETE,
EXPORT
}
}
