using System;
using System.Configuration;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.IO;
using System.Windows.Forms;
using Courier.NET.GUI;
using MelveLin.engine;
using MelveLin.GUI;

namespace Courier.NET.engine
{
    /// <summary>The organization that the account works for; an empty code marks a new account.</summary>
    public class Organization
    {
        public string code;
    }

    /// <summary>
    /// The program's engine: settings from the .config appSettings, the database and its provider.
    /// </summary>
    public class CourierEngine : GenericArmEngine
    {
        public static CourierEngine Instance;
        public string dbProv = setting("dbProv", "SqlCe");
        public string connectionString = setting("connectionString", "Data Source = courier6.sdf");
        public string abnType = setting("abnType", "");
        public Organization LocalOrganization = new Organization();
        DBAdapter dbAdapter;

        public CourierEngine()
        {
            Instance = this;
            LocalOrganization.code = setting("orgCode", "");
            dbAdapter = new DBAdapter(dbProv);
        }

        static string setting(string name, string defaultValue)
        {
            return ConfigurationManager.AppSettings[name] ?? defaultValue;
        }

        public CourierGUI getGUI()
        {
            return GenericArmGUI.getInstance() as CourierGUI;
        }

        public DBAdapter getDBAdapter()
        {
            return dbAdapter;
        }

        /// <summary>
        /// The file for the account type (welcome.htm becomes welcome_&lt;abnType&gt;.htm) when it
        /// exists beside the given one, else the given one.
        /// </summary>
        public string getAbnTypeRelatedFileName(string fileName)
        {
            string related = Path.Combine(Path.GetDirectoryName(fileName),
                Path.GetFileNameWithoutExtension(fileName) + "_" + abnType + Path.GetExtension(fileName));
            return abnType.Length > 0 && File.Exists(related) ? related : fileName;
        }

        /// <summary>
        /// A missing SQL Server Compact file is created and given the schema of schema.sql.
        /// </summary>
        protected override DbConnection createDBConnection()
        {
            DbConnection conn = dbAdapter.createConnection(connectionString);
            DbConnectionStringBuilder settings = new DbConnectionStringBuilder();
            settings.ConnectionString = connectionString;
            if (dbProv == "MSSQL" || File.Exists((string)settings["Data Source"])) return conn;
            new SqlCeEngine(connectionString).CreateDatabase();
            conn.Open();
            foreach (string stmt in File.ReadAllText(Path.Combine(Application.StartupPath, "schema.sql")).Split(';'))
            {
                if (stmt.Trim().Length > 0) dbAdapter.createCommand(conn, stmt).ExecuteNonQuery();
            }
            return conn;
        }
    }
}
