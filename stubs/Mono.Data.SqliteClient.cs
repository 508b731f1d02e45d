// Replacement for Mono's old SQLite client (served by no package registry): the connection takes
// Mono's "URI=file:PATH" string and hands on to Microsoft.Data.Sqlite.
namespace Mono.Data.SqliteClient
{
    public class SqliteConnection : Microsoft.Data.Sqlite.SqliteConnection
    {
        public SqliteConnection(string connectionString)
            : base("Data Source=" + connectionString.Replace("URI=file:", string.Empty))
        {
        }
    }
}
