// Stand-in for Microsoft.ApplicationBlocks.Data (SqlHelper): the module's data provider calls stored
// procedures by name with positional values; here they run on MariaDB through MySqlConnector as
// "CALL name(@p0, @p1, ...)", null and DBNull passed as NULL.
using System;
using System.Data;
using MySqlConnector;

namespace Microsoft.ApplicationBlocks.Data
{
    public static class SqlHelper
    {
        static MySqlCommand Prepare(MySqlConnection connection, string procedureName, object[] values)
        {
            values = values ?? new object[0];
            var names = new string[values.Length];
            var command = connection.CreateCommand();
            for (int i = 0; i < values.Length; i++)
            {
                names[i] = "@p" + i;
                command.Parameters.AddWithValue(names[i], values[i] ?? DBNull.Value);
            }
            // Brackets are stripped from the procedure name and the values are bound in order as
            // @p0, @p1 and so on, where the real SqlHelper derives the procedure's parameters from
            // SQL Server and assigns the values to them in order.
            command.CommandText = "CALL " + procedureName.Replace("[", "").Replace("]", "") + "(" + string.Join(", ", names) + ")";
            return command;
        }

        static MySqlConnection Open(string connectionString)
        {
            var connection = new MySqlConnection(connectionString);
            connection.Open();
            return connection;
        }

        public static IDataReader ExecuteReader(string connectionString, string procedureName, params object[] values)
        {
            var connection = Open(connectionString);
            try
            {
                return Prepare(connection, procedureName, values).ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                connection.Dispose();
                throw;
            }
        }

        public static object ExecuteScalar(string connectionString, string procedureName, params object[] values)
        {
            using (var connection = Open(connectionString))
                return Prepare(connection, procedureName, values).ExecuteScalar();
        }

        public static int ExecuteNonQuery(string connectionString, string procedureName, params object[] values)
        {
            using (var connection = Open(connectionString))
                return Prepare(connection, procedureName, values).ExecuteNonQuery();
        }

        public static DataSet ExecuteDataset(string connectionString, string procedureName, params object[] values)
        {
            using (var connection = Open(connectionString))
            {
                var set = new DataSet();
                new MySqlDataAdapter(Prepare(connection, procedureName, values)).Fill(set);
                return set;
            }
        }
    }
}
