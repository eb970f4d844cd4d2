using System.Data;
using Microsoft.Data.Sqlite;

namespace Batches
{
    /// <summary>
    /// A statement run on a SqliteConnection: Prepare builds the command from CommandText and binds its
    /// parameters, so callers can set their values before each Execute.
    /// </summary>
    public abstract class QueryBase
    {
        private SqliteCommand command;

        protected abstract string CommandText { get; }

        protected abstract void BindParameters();

        protected SqliteParameter CreateParameter(string name, DbType type)
        {
            SqliteParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.DbType = type;
            command.Parameters.Add(parameter);
            return parameter;
        }

        public void Prepare(SqliteConnection connection)
        {
            command = connection.CreateCommand();
            command.CommandText = CommandText;
            BindParameters();
        }

        public int Execute()
        {
            return command.ExecuteNonQuery();
        }
    }
}
