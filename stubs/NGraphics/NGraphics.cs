// Stand-in for the NGraphics library, which no registry serves: only the types that
// SelfHostedWebAPI.Services.CanvasCreationDelegate names.
namespace NGraphics
{
    public interface IImageCanvas
    {
    }

    public struct Size
    {
    }
}
