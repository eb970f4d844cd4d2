/*
 * Checks against a throwaway SQLite file that the table and index queries prepare the storage, and
 * that the parameterized write inserts new keys and replaces the value stored under an existing
 * key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;
using Storage;
using Xunit;

public class StorageTests
{
    [Fact]
    public void KeyValuesAreWrittenAndReplaced()
    {
        // A fresh GUID-named file in the temp folder keeps each run away from data left by earlier
        // runs.
        var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
        try
        {
            using (var connection = new SqliteConnection("Data Source=" + file))
            {
                connection.Open();
                var table = new TableQuery();
                table.Prepare(connection);
                table.Execute();
                var index = new IndexQuery();
                index.Prepare(connection);
                index.Execute();

                var write = new ParameterizedQuery();
                write.Prepare(connection);
                // Key 1 is written twice, so the third write must replace "one" instead of adding
                // a second row.
                foreach (var (key, value) in new[] { (1L, "one"), (2L, "two"), (1L, "uno") })
                {
                    write.KeyParameter.Value = key;
                    write.ValueParameter.Value = value;
                    // Each write reports exactly one affected row, the replacement of key 1
                    // included.
                    Assert.Equal(1, write.Execute());
                }

                var rows = new List<string>();
                using (var read = connection.CreateCommand())
                {
                    read.CommandText = "SELECT Key, Value FROM KeyValue ORDER BY Key";
                    using (var reader = read.ExecuteReader())
                        while (reader.Read())
                            rows.Add(reader.GetInt64(0) + "=" + reader.GetString(1));
                }
                // Only two rows remain, and key 1 holds the later value "uno".
                Assert.Equal(new[] { "1=uno", "2=two" }, rows);
            }
        }
        finally
        {
            // Clearing the connection pools releases the pooled handle on the file so that the
            // delete can go through.
            SqliteConnection.ClearAllPools();
            File.Delete(file);
        }
    }
}
