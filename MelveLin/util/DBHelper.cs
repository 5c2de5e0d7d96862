/*
 * Runs a SQL text on the engine's shared connection and copies every row into a dictionary keyed
 * by column name, so the rows outlive the reader. An empty result gives an empty list. If a column
 * name repeats, only the last value is kept. SQL NULL arrives as DBNull.Value.
 */
using System.Collections.Generic;
using System.Data.Common;
using Courier.NET.engine;

namespace MelveLin.util
{
    public static class DBHelper
    {
        /// <summary>
        /// Runs a query on the engine's connection; each row comes back keyed by column name.
        /// </summary>
        public static List<Dictionary<string, object>> executeQuery(string sql)
        {
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            DbCommand cmd = CourierEngine.Instance.getDBAdapter().createCommand(CourierEngine.Instance.getDBConnection(), sql);
            using (DbDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    Dictionary<string, object> row = new Dictionary<string, object>();
                    for (int i = 0; i < reader.FieldCount; i++) row[reader.GetName(i)] = reader.GetValue(i);
                    rows.Add(row);
                }
            }
            return rows;
        }
    }
}
