namespace Storage
{
    /// <summary>
    /// The SQL of the key/value table: a 64-bit integer key and a text value, unique by key.
    /// </summary>
    public static class SqlText
    {
        public static string TableCommand()
        {
            return "CREATE TABLE IF NOT EXISTS KeyValue (Key INTEGER NOT NULL, Value TEXT)";
        }

        public static string IndexCommand()
        {
            return "CREATE UNIQUE INDEX IF NOT EXISTS KeyValueKey ON KeyValue (Key)";
        }

        public static string KeyValueCommand()
        {
            return "INSERT OR REPLACE INTO KeyValue (Key, Value) VALUES (" + KeyParameterName() + ", " + ValueParameterName() + ")";
        }

        public static string KeyParameterName()
        {
            return "@key";
        }

        public static string ValueParameterName()
        {
            return "@value";
        }
    }
}
