using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Mono.Data.Sqlite;

namespace Jalsano.TDS.DataLayer.DataObjects
{
    /// <summary>
    /// Writes rows to the database.
    /// </summary>
    public static class DB
    {
        /// <summary>
        /// Inserts every row of the table into the database table of the given name, in one
        /// transaction: each column into the table column of the same name (case ignored). The
        /// table's own key is assigned by the database, never taken from the row. False on
        /// failure, and then no row is written.
        /// </summary>
        public static bool BulkInsert(DataTable table, string tableName)
        {
            try
            {
                using (SqliteConnection connection = Database.Open())
                using (SqliteTransaction transaction = connection.BeginTransaction())
                {
                    string key;
                    Database.Columns(connection, tableName, out key);
                    List<DataColumn> columns = table.Columns.Cast<DataColumn>().Where(column => !Database.SameName(column.ColumnName, key)).ToList();
                    string sql = "INSERT INTO " + tableName + " (" + string.Join(", ", columns.Select(column => "\"" + column.ColumnName + "\""))
                                 + ") VALUES (" + string.Join(", ", columns.Select((column, i) => "@p" + i)) + ")";
                    using (SqliteCommand command = Database.Command(connection, sql, new object[columns.Count]))
                    {
                        foreach (DataRow row in table.Rows)
                        {
                            for (int i = 0; i < columns.Count; i++)
                            {
                                command.Parameters[i].Value = Database.ToDbValue(row[columns[i]]);
                            }
                            command.ExecuteNonQuery();
                        }
                    }
                    transaction.Commit();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
