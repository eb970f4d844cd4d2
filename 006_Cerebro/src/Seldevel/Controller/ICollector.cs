/*
 * Declares the ICollector interface, which has no members here.
 */
namespace Seldevel.Controller{
public interface ICollector{
}
}
