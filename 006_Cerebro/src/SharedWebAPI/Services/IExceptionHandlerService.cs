/*
 * A single method that hands an exception to an implementation to handle.
 */
using System;
using System.Reflection;
namespace SharedWebAPI.Services{
[Obfuscation(ApplyToMembers=true)]
public interface IExceptionHandlerService{
void HandleException(Exception ex);
}
}
