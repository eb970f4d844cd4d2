/*
 * Enumerates sidekick stages; Disabled, listed first, is the default zero value.
 */
namespace SelfHostedWebAPI.Services
{
	using System.Reflection;
	using System.Runtime.CompilerServices;
	[Obfuscation(ApplyToMembers = true)]
	public enum SidekickStage
	{
		Disabled,
		Uninitialized,
		DiscoveringTargets,
		Running,
		Done
	}
}
