using System;
using System.Data;
using Microsoft.Data.Sqlite;

namespace Storage
{
    /// <summary>
    /// Command with a key and a value parameter; the statement text and both parameter names come
    /// from SqlText.
    /// </summary>
    public class ParameterizedQuery : Batches.QueryBase
    {
        private SqliteParameter keyParameter;

        private SqliteParameter valueParameter;

        public SqliteParameter KeyParameter
        {
            get { return keyParameter; }
            set { keyParameter = value; }
        }

        public SqliteParameter ValueParameter
        {
            get { return valueParameter; }
            set { valueParameter = value; }
        }

        protected override string CommandText
        {
            get { return SqlText.KeyValueCommand(); }
        }

        /// <summary>
        /// The key is bound as a 64-bit integer and the value as text. Each call replaces both
        /// parameter properties, so earlier references no longer match what this command holds.
        /// </summary>
        protected override void BindParameters()
        {
            KeyParameter = CreateParameter(SqlText.KeyParameterName(), DbType.Int64);
            ValueParameter = CreateParameter(SqlText.ValueParameterName(), DbType.String);
        }
    }
}
