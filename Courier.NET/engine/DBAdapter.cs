/*
 * Picks the ADO.NET provider classes once, from the dbProv text, so callers can create
 * connections, commands and data adapters without naming a provider. The match is exact and
 * case-sensitive: "mssql" gives SQL Server Compact.
 */
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.SqlServerCe;

namespace Courier.NET.engine
{
    /// <summary>
    /// The provider's classes for dbProv: "MSSQL" is SQL Server, anything else SQL Server Compact.
    /// </summary>
    public class DBAdapter
    {
        readonly bool mssql;

        public DBAdapter(string dbProv)
        {
            mssql = dbProv == "MSSQL";
        }

        public DbConnection createConnection(string connectionString)
        {
            return mssql ? (DbConnection)new SqlConnection(connectionString) : new SqlCeConnection(connectionString);
        }

        public DbCommand createCommand(DbConnection conn, string sql)
        {
            // The command is created by the connection itself, so it belongs to that connection's
            // provider.
            DbCommand cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            return cmd;
        }

        public DbDataAdapter getDbDataAdapter()
        {
            return mssql ? (DbDataAdapter)new SqlDataAdapter() : new SqlCeDataAdapter();
        }
    }
}
