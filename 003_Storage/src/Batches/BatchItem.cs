/*
 * Declares BatchItem in Batches, a class with no members here.
 */
namespace Batches
{
    public class BatchItem
    {
    }
}
