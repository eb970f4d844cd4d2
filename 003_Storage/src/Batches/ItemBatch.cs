/*
 * Holds a batch of items with a timestamp and a label in public, mutable fields.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO.Compression;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Batches {
  public class ItemBatch {
    public long Timestamp;
    /// <summary>
    /// Starts empty, so a newly constructed batch has a non-null Items list.
    /// </summary>
    public List<BatchItem> Items = new List<BatchItem>();
    public string Label = string.Empty;
    public ItemBatch() {}
  }
}
