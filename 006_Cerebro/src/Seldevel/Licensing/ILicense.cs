/*
 * Declares the ILicense interface, which has no members here.
 */
namespace Seldevel.Licensing{
public interface ILicense{
}
}
