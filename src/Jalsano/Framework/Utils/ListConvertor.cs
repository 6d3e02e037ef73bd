using System;
using System.Collections;
using System.Data;
using System.Reflection;

namespace Jalsano.Framework.Utils
{
    /// <summary>
    /// Turns lists of objects into DataSets.
    /// </summary>
    public static class ListConvertor
    {
        /// <summary>
        /// A DataSet with one table named after the type: the columns ID_PK and ErrorID (both the 1-based row
        /// number), then one column per public property of the type, and one row per item of the list.
        /// </summary>
        public static DataSet ConvertToDataSet(Type type, IList list)
        {
            PropertyInfo[] properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            DataTable table = new DataTable(type.Name);
            table.Columns.Add("ID_PK", typeof(int));
            table.Columns.Add("ErrorID", typeof(int));
            foreach (PropertyInfo property in properties)
            {
                table.Columns.Add(property.Name, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType);
            }

            int rowNumber = 0;
            foreach (object item in list)
            {
                rowNumber++;
                DataRow row = table.NewRow();
                row["ID_PK"] = rowNumber;
                row["ErrorID"] = rowNumber;
                foreach (PropertyInfo property in properties)
                {
                    row[property.Name] = property.GetValue(item, null) ?? DBNull.Value;
                }
                table.Rows.Add(row);
            }

            DataSet dataSet = new DataSet();
            dataSet.Tables.Add(table);
            return dataSet;
        }
    }
}
