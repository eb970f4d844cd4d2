/*
 * Declares a data-reader interface with an availability check, three read modes, and a handler
 * delegate.
 */
using System.Data;

namespace Batches
{
    public interface IRecordReader : IDataReader
    {
        bool IsAvailable();
    }

    public enum ReadMode
    {
        Standard, Alternate, Legacy,
    }

    public delegate void ReadModeHandler(BatchItem b);
}
