// Stands in for the old ExcelDataReader API (namespace Excel) that the import page reads workbooks with:
// ExcelReaderFactory.CreateBinaryReader(stream, ReadOption), IExcelDataReader.AsDataSet(), IsFirstRowAsColumnNames, Close().
// That version is not served; this hands on to the served ExcelDataReader 3.6.0.
using System;
using System.Data;
using System.IO;

namespace Excel
{
    /// <summary>
    /// How strictly a workbook is read.
    /// </summary>
    public enum ReadOption
    {
        Loose
    }

    /// <summary>
    /// A reader of a workbook.
    /// </summary>
    public interface IExcelDataReader : IDisposable
    {
        /// <summary>
        /// The workbook: one DataTable per sheet, every row as data, columns Column0, Column1, ...
        /// </summary>
        DataSet AsDataSet();

        /// <summary>
        /// Whether AsDataSet takes the first row as column names. Not read by this stand-in: the page sets it only after AsDataSet.
        /// </summary>
        bool IsFirstRowAsColumnNames { get; set; }

        /// <summary>
        /// Closes the reader and its stream.
        /// </summary>
        void Close();
    }

    /// <summary>
    /// Creates workbook readers.
    /// </summary>
    public static class ExcelReaderFactory
    {
        /// <summary>
        /// A reader of a binary (.xls) workbook.
        /// </summary>
        public static IExcelDataReader CreateBinaryReader(Stream fileStream, ReadOption option)
        {
            return new BinaryExcelReader(global::ExcelDataReader.ExcelReaderFactory.CreateBinaryReader(fileStream));
        }

        /// <summary>
        /// The old reader's members over a reader of ExcelDataReader 3.6.
        /// </summary>
        private class BinaryExcelReader : IExcelDataReader
        {
            private readonly global::ExcelDataReader.IExcelDataReader reader;

            public BinaryExcelReader(global::ExcelDataReader.IExcelDataReader reader)
            {
                this.reader = reader;
            }

            public bool IsFirstRowAsColumnNames { get; set; }

            public DataSet AsDataSet()
            {
                DataSet result = new DataSet();
                reader.Reset();
                do
                {
                    DataTable table = new DataTable(reader.Name);
                    for (int column = 0; column < reader.FieldCount; column++)
                    {
                        table.Columns.Add("Column" + column, typeof(object));
                    }
                    while (reader.Read())
                    {
                        DataRow row = table.NewRow();
                        for (int column = 0; column < reader.FieldCount; column++)
                        {
                            row[column] = reader.GetValue(column) ?? DBNull.Value;
                        }
                        table.Rows.Add(row);
                    }
                    result.Tables.Add(table);
                } while (reader.NextResult());
                return result;
            }

            public void Close()
            {
                reader.Close();
            }

            public void Dispose()
            {
                reader.Dispose();
            }
        }
    }
}
