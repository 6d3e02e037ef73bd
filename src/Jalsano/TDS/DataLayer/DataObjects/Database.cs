using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Web;
using Mono.Data.Sqlite;

namespace Jalsano.TDS.DataLayer.DataObjects
{
    /// <summary>
    /// The SQLite database the facades read and write. Its file is the one the connection string
    /// "System.Data.SqlClient" of Web.config names; a missing file is created from App_Data\schema.sql.
    /// </summary>
    public static class Database
    {
        private static readonly object createLock = new object();
        private static string connectionString;
        private static string schemaFile;

        #region Location

        /// <summary>
        /// The connection string: read once from Web.config with |DataDirectory| resolved; tests set their own.
        /// </summary>
        public static string ConnectionString
        {
            get
            {
                if (connectionString == null)
                {
                    string configured = ConfigurationManager.ConnectionStrings["System.Data.SqlClient"].ConnectionString;
                    connectionString = ResolvePath(configured.Replace("|DataDirectory|", DataDirectory));
                }
                return connectionString;
            }
            set { connectionString = value; }
        }

        /// <summary>
        /// The schema script run when the database file is missing: App_Data\schema.sql unless set.
        /// </summary>
        public static string SchemaFile
        {
            get { return schemaFile ?? Path.Combine(DataDirectory, "schema.sql"); }
            set { schemaFile = value; }
        }

        /// <summary>
        /// The site's App_Data folder.
        /// </summary>
        private static string DataDirectory
        {
            get
            {
                string directory = AppDomain.CurrentDomain.GetData("DataDirectory") as string;
                if (string.IsNullOrEmpty(directory))
                {
                    directory = Path.Combine(HttpRuntime.AppDomainAppPath ?? AppDomain.CurrentDomain.BaseDirectory, "App_Data");
                }
                return directory;
            }
        }

        /// <summary>
        /// Backslashes of a Windows-style path become the separator of this system.
        /// </summary>
        private static string ResolvePath(string text)
        {
            return Path.DirectorySeparatorChar == '/' ? text.Replace('\\', '/') : text;
        }

        #endregion Location

        #region Connection

        /// <summary>
        /// An open connection; the database file is created from the schema first when it is missing.
        /// </summary>
        public static SqliteConnection Open()
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = ConnectionString };
            string file = Convert.ToString(builder["Data Source"]);
            lock (createLock)
            {
                if (!File.Exists(file))
                {
                    CreateDatabase(file);
                }
            }
            SqliteConnection connection = new SqliteConnection(ConnectionString);
            connection.Open();
            return connection;
        }

        /// <summary>
        /// Creates the database file and runs the schema script in it; no file is left if the script fails.
        /// </summary>
        private static void CreateDatabase(string file)
        {
            string script = File.ReadAllText(SchemaFile);
            try
            {
                using (SqliteConnection connection = new SqliteConnection(ConnectionString))
                {
                    connection.Open();
                    using (SqliteCommand command = new SqliteCommand(script, connection))
                    {
                        command.ExecuteNonQuery();
                    }
                }
            }
            catch
            {
                SqliteConnection.ClearAllPools();
                File.Delete(file);
                throw;
            }
        }

        /// <summary>
        /// A command whose values are bound to the parameters @p0, @p1, ... in order.
        /// </summary>
        public static SqliteCommand Command(SqliteConnection connection, string sql, params object[] values)
        {
            SqliteCommand command = new SqliteCommand(sql, connection);
            for (int i = 0; i < values.Length; i++)
            {
                command.Parameters.AddWithValue("@p" + i, ToDbValue(values[i]));
            }
            return command;
        }

        /// <summary>
        /// The value as SQLite stores it: null as DBNull, enums as their number, decimals as doubles, chars as text.
        /// </summary>
        public static object ToDbValue(object value)
        {
            if (value == null) return DBNull.Value;
            if (value is Enum) return Convert.ToInt32(value);
            if (value is decimal) return Convert.ToDouble(value);
            if (value is char) return value.ToString();
            return value;
        }

        #endregion Connection

        #region Queries

        /// <summary>
        /// Runs the query with its parameter values (@p0, @p1, ...) and returns the rows. Whole
        /// numbers come back as int, so that callers can read them with Field&lt;int&gt;.
        /// </summary>
        public static DataTable Query(string sql, params object[] values)
        {
            using (SqliteConnection connection = Open())
            using (SqliteCommand command = Command(connection, sql, values))
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                List<object[]> rows = new List<object[]>();
                while (reader.Read())
                {
                    object[] row = new object[reader.FieldCount];
                    for (int i = 0; i < row.Length; i++)
                    {
                        object value = reader.GetValue(i);
                        row[i] = value is long ? (object)Convert.ToInt32(value) : value;
                    }
                    rows.Add(row);
                }
                DataTable table = new DataTable();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    table.Columns.Add(reader.GetName(i), ColumnType(rows.Select(row => row[i])));
                }
                rows.ForEach(row => table.Rows.Add(row));
                return table;
            }
        }

        /// <summary>
        /// The type all the non-null values share; int and double together give double, other mixes object.
        /// </summary>
        private static Type ColumnType(IEnumerable<object> values)
        {
            List<Type> types = values.Where(value => value != DBNull.Value).Select(value => value.GetType()).Distinct().ToList();
            if (types.Count == 0) return typeof(string);
            if (types.Count == 1) return types[0];
            if (types.All(type => type == typeof(int) || type == typeof(double))) return typeof(double);
            return typeof(object);
        }

        /// <summary>
        /// Runs the statements, in one transaction, with their parameter values (@p0, @p1, ...);
        /// returns the number of rows changed.
        /// </summary>
        public static int Execute(string sql, params object[] values)
        {
            using (SqliteConnection connection = Open())
            using (SqliteTransaction transaction = connection.BeginTransaction())
            using (SqliteCommand command = Command(connection, sql, values))
            {
                int changed = command.ExecuteNonQuery();
                transaction.Commit();
                return changed;
            }
        }

        /// <summary>
        /// The column names of a table, with the name of its key.
        /// </summary>
        public static List<string> Columns(SqliteConnection connection, string tableName, out string key)
        {
            List<string> columns = new List<string>();
            key = null;
            using (SqliteCommand command = new SqliteCommand("PRAGMA table_info(\"" + tableName.Replace("\"", "") + "\")", connection))
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    columns.Add(reader.GetString(1));
                    if (reader.GetInt64(5) > 0) key = reader.GetString(1);
                }
            }
            return columns;
        }

        /// <summary>
        /// Updates, row by row in one transaction, the stored rows the condition picks (its values
        /// from conditionValues, as @p0, @p1, ...): each column of the given rows sets the table
        /// column of the same name, or of that name with "m_" in front (case ignored); the table's
        /// key and columns it lacks are skipped. False when any update fails, and then none is kept.
        /// </summary>
        public static bool UpdateRows(string tableName, DataTable rows, string condition, Func<DataRow, object[]> conditionValues)
        {
            try
            {
                using (SqliteConnection connection = Open())
                using (SqliteTransaction transaction = connection.BeginTransaction())
                {
                    string key;
                    List<string> columns = Columns(connection, tableName, out key);
                    var pairs = rows.Columns.Cast<DataColumn>()
                        .Select(column => new
                        {
                            Source = column.ColumnName,
                            Target = columns.FirstOrDefault(name => SameName(name, column.ColumnName))
                                     ?? columns.FirstOrDefault(name => SameName(name, "m_" + column.ColumnName))
                        })
                        .Where(pair => pair.Target != null && !SameName(pair.Target, key)).ToList();
                    if (pairs.Count > 0)
                    {
                        string sql = "UPDATE " + tableName + " SET " + string.Join(", ", pairs.Select((pair, i) => "\"" + pair.Target + "\" = @c" + i)) + " WHERE " + condition;
                        foreach (DataRow row in rows.Rows)
                        {
                            using (SqliteCommand command = Command(connection, sql, conditionValues(row)))
                            {
                                for (int i = 0; i < pairs.Count; i++)
                                {
                                    command.Parameters.AddWithValue("@c" + i, ToDbValue(row[pairs[i].Source]));
                                }
                                command.ExecuteNonQuery();
                            }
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

        /// <summary>
        /// Whether two column names are the same, case ignored.
        /// </summary>
        public static bool SameName(string name, string other)
        {
            return string.Equals(name, other, StringComparison.OrdinalIgnoreCase);
        }

        #endregion Queries
    }
}
