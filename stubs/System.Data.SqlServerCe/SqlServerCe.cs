// Stand-in for SQL Server Compact (System.Data.SqlServerCe), which does not exist for Linux.
// The database file is kept as an SQLite file through Mono.Data.Sqlite; the command takes the
// SQL Server Compact forms that the program uses and SQLite lacks (SELECT TOP(n), INFORMATION_SCHEMA.TABLES).
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public enum VerifyOption { Default, Enhanced }

    public enum RepairOption { DeleteCorruptedRows, RecoverAllPossibleRows, RecoverAllOrFail }

    public class SqlCeConnection : DbConnection
    {
        internal readonly SqliteConnection inner;

        public SqlCeConnection(string connectionString) { inner = new SqliteConnection(connectionString); }

        public override string ConnectionString { get { return inner.ConnectionString; } set { inner.ConnectionString = value; } }
        public override string Database { get { return inner.Database; } }
        public override string DataSource { get { return inner.DataSource; } }
        public override string ServerVersion { get { return inner.ServerVersion; } }
        public override ConnectionState State { get { return inner.State; } }
        public override void ChangeDatabase(string databaseName) { inner.ChangeDatabase(databaseName); }
        public override void Open() { inner.Open(); }
        public override void Close() { inner.Close(); }
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) { return inner.BeginTransaction(isolationLevel); }
        protected override DbCommand CreateDbCommand() { return new SqlCeCommand(null, this); }
        protected override void Dispose(bool disposing) { if (disposing) inner.Dispose(); base.Dispose(disposing); }
    }

    public class SqlCeCommand : DbCommand
    {
        static readonly Regex top = new Regex(@"^\s*SELECT\s+TOP\s*\(\s*(\d+)\s*\)(.*?);?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        const string tables = "(SELECT name AS TABLE_NAME, CASE type WHEN 'view' THEN 'VIEW' ELSE 'TABLE' END AS TABLE_TYPE" +
            " FROM sqlite_master WHERE type IN ('table', 'view') AND name NOT LIKE 'sqlite%')";
        readonly SqliteCommand inner = new SqliteCommand();
        SqlCeConnection connection;

        public SqlCeCommand(string commandText, SqlCeConnection connection)
        {
            CommandText = commandText;
            DbConnection = connection;
        }

        /// <summary>The text is kept as given; SQLite gets it in its own dialect.</summary>
        public override string CommandText { get; set; }
        public override int CommandTimeout { get { return inner.CommandTimeout; } set { inner.CommandTimeout = value; } }
        public override CommandType CommandType { get { return inner.CommandType; } set { inner.CommandType = value; } }
        public override UpdateRowSource UpdatedRowSource { get { return inner.UpdatedRowSource; } set { inner.UpdatedRowSource = value; } }
        protected override DbConnection DbConnection
        {
            get { return connection; }
            set { connection = (SqlCeConnection)value; inner.Connection = connection == null ? null : connection.inner; }
        }
        protected override DbParameterCollection DbParameterCollection { get { return inner.Parameters; } }
        protected override DbTransaction DbTransaction { get { return inner.Transaction; } set { inner.Transaction = (SqliteTransaction)value; } }
        public override bool DesignTimeVisible { get; set; }
        public override void Cancel() { inner.Cancel(); }
        /// <summary>
        /// Does nothing in this stub, whereas SQL Server Compact prepares the command.
        /// </summary>
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() { return inner.CreateParameter(); }

        SqliteCommand translated()
        {
            string sql = Regex.Replace(CommandText, @"\bINFORMATION_SCHEMA\.TABLES\b", tables, RegexOptions.IgnoreCase);
            Match m = top.Match(sql);
            // Only a statement that begins with SELECT TOP(n) is rewritten, with TOP moved to a
            // LIMIT at the end. For example, "SELECT TOP(5) * FROM DOCS ORDER BY KND;" becomes
            // "SELECT * FROM DOCS ORDER BY KND LIMIT 5". Any other TOP is passed to SQLite as
            // written, whereas SQL Server Compact handles TOP itself.
            inner.CommandText = m.Success ? "SELECT" + m.Groups[2].Value + " LIMIT " + m.Groups[1].Value : sql;
            return inner;
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { return translated().ExecuteReader(behavior); }
        public override int ExecuteNonQuery() { return translated().ExecuteNonQuery(); }
        public override object ExecuteScalar() { return translated().ExecuteScalar(); }
        protected override void Dispose(bool disposing) { if (disposing) inner.Dispose(); base.Dispose(disposing); }
    }

    /// <summary>
    /// Has no constructors taking a command or query and no SqlCe-typed commands, unlike SQL Server
    /// Compact's SqlCeDataAdapter.
    /// </summary>
    public class SqlCeDataAdapter : DbDataAdapter
    {
    }

    public class SqlCeEngine
    {
        readonly string connectionString;

        public SqlCeEngine(string connectionString) { this.connectionString = connectionString; }

        string file(string connString) { return new SqliteConnectionStringBuilder(connString).DataSource; }

        public void CreateDatabase()
        {
            // An existing file throws IOException here, where SQL Server Compact throws
            // SqlCeException.
            if (File.Exists(file(connectionString))) throw new IOException("The database file already exists: " + file(connectionString));
            SqliteConnection.CreateFile(file(connectionString));
        }

        /// <summary>SQLite's integrity check; a file that can't even be read is not valid either.</summary>
        public bool Verify(VerifyOption option)
        {
            // The option is ignored, so Enhanced checks no more than Default, unlike SQL Server
            // Compact.
            try
            {
                using (SqliteConnection conn = new SqliteConnection(connectionString))
                {
                    conn.Open();
                    return "ok".Equals(new SqliteCommand("PRAGMA integrity_check", conn).ExecuteScalar());
                }
            }
            catch (SqliteException)
            {
                return false;
            }
        }

        /// <summary>
        /// VACUUM in place when no destination is given, else into the destination file, which must not
        /// exist yet (the source itself included).
        /// </summary>
        public void Compact(string destConnectionString)
        {
            string dest = destConnectionString == null ? null : file(destConnectionString);
            if (File.Exists(dest)) throw new IOException("The database file already exists: " + dest);
            using (SqliteConnection conn = new SqliteConnection(connectionString))
            {
                conn.Open();
                SqliteCommand cmd = new SqliteCommand("VACUUM", conn);
                if (dest != null)
                {
                    cmd.CommandText = "VACUUM INTO @dest";
                    cmd.Parameters.AddWithValue("@dest", dest);
                }
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Rebuilds the file from what can be read of it: its tables, views and indexes are created anew
        /// in a new file and their rows copied. RecoverAllOrFail throws when a row can't be read and leaves
        /// the file as it was; otherwise the rows that could be read are kept. The new file replaces the old.
        /// </summary>
        public void Repair(string connectionString, RepairOption option)
        {
            string source = file(this.connectionString), rebuilt = source + ".repair";
            File.Delete(rebuilt);
            SqliteConnection.CreateFile(rebuilt);
            try
            {
                using (SqliteConnection src = new SqliteConnection(this.connectionString))
                using (SqliteConnection dst = new SqliteConnection("Data Source=" + rebuilt))
                {
                    src.Open();
                    dst.Open();
                    List<string[]> schema = new List<string[]>();
                    using (SqliteDataReader r = new SqliteCommand("SELECT type, name, sql FROM sqlite_master WHERE sql IS NOT NULL AND name NOT LIKE 'sqlite%' ORDER BY type = 'view', type = 'index'", src).ExecuteReader())
                        while (r.Read()) schema.Add(new string[] { r.GetString(0), r.GetString(1), r.GetString(2) });
                    foreach (string[] obj in schema)
                    {
                        new SqliteCommand(obj[2], dst).ExecuteNonQuery();
                        if (obj[0] == "table") copyRows(src, dst, obj[1], option);
                    }
                }
            }
            catch
            {
                File.Delete(rebuilt);
                throw;
            }
            File.Copy(rebuilt, source, true);
            File.Delete(rebuilt);
        }

        static void copyRows(SqliteConnection src, SqliteConnection dst, string table, RepairOption option)
        {
            using (SqliteTransaction tx = dst.BeginTransaction())
            using (SqliteDataReader r = new SqliteCommand("SELECT * FROM \"" + table + "\"", src).ExecuteReader())
            {
                SqliteCommand insert = new SqliteCommand("INSERT INTO \"" + table + "\" VALUES (@p0", dst, tx);
                for (int i = 1; i < r.FieldCount; i++) insert.CommandText += ", @p" + i;
                insert.CommandText += ")";
                try
                {
                    while (r.Read())
                    {
                        insert.Parameters.Clear();
                        for (int i = 0; i < r.FieldCount; i++) insert.Parameters.AddWithValue("@p" + i, r.GetValue(i));
                        insert.ExecuteNonQuery();
                    }
                }
                catch (SqliteException)
                {
                    if (option == RepairOption.RecoverAllOrFail) throw;
                }
                tx.Commit();
            }
        }
    }
}
