/*
 * Declares a delegate that creates an image canvas of a given size.
 */
namespace SelfHostedWebAPI.Services
{
	using NGraphics;
	using System.Reflection;
	using System.Runtime.CompilerServices;
	[Obfuscation(ApplyToMembers = true)]
	public delegate IImageCanvas CanvasCreationDelegate(Size size);
}
