// Stand-in for DotNetNuke.Data.DataProvider (DotNetNuke.dll): plain SQL on the site's MariaDB database
// (connection string from the "data" provider of web.config).
using System.Data;
using DotNetNuke.Common.Utilities;
using MySqlConnector;

namespace DotNetNuke.Data
{
    public class DataProvider
    {
        public static DataProvider Instance() { return new DataProvider(); }

        public IDataReader ExecuteSQL(string sql)
        {
            var connection = new MySqlConnection(Config.GetConnectionString());
            connection.Open();
            var command = connection.CreateCommand();
            command.CommandText = sql.Replace("{databaseOwner}", "").Replace("{objectQualifier}", "");
            return command.ExecuteReader(CommandBehavior.CloseConnection);
        }
    }
}
