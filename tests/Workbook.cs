using System;
using System.IO;
using NPOI.HSSF.UserModel;

/// <summary>
/// Writes an .xls workbook laid out as the import templates are: sheet 0 first (the page reads from sheet 1 on),
/// then one sheet for each array given (sheet 1 deductions or salary, sheet 2 challans), row 0 of each the headers
/// </summary>
public static class Workbook
{
    public static byte[] Xls(params object[][][] sheets)
    {
        HSSFWorkbook book = new HSSFWorkbook();
        book.CreateSheet("Instructions");
        foreach (object[][] rows in sheets)
        {
            var sheet = book.CreateSheet("Sheet" + book.NumberOfSheets);
            for (int r = 0; r < rows.Length; r++)
            {
                var row = sheet.CreateRow(r);
                for (int c = 0; c < rows[r].Length; c++)
                {
                    object value = rows[r][c];
                    if (value is DateTime)
                        row.CreateCell(c).SetCellValue(((DateTime)value).ToOADate());
                    else if (value is string)
                        row.CreateCell(c).SetCellValue((string)value);
                    else if (value != null)
                        row.CreateCell(c).SetCellValue(Convert.ToDouble(value));
                }
            }
        }
        using (MemoryStream stream = new MemoryStream())
        {
            book.Write(stream);
            return stream.ToArray();
        }
    }
}
