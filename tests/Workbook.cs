using System;
using System.IO;
using System.Linq;
using Jalsano.TDS.BusinessObjects;
using NPOI.HSSF.UserModel;

/// <summary>
/// Writes an .xls workbook laid out as the import templates are: sheet 0 first (the page reads from sheet 1 on),
/// then one sheet for each array given (sheet 1 deductions or salary, sheet 2 challans), row 0 of each the headers;
/// and the rows of the templates the job tests share.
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
        return Bytes(book);
    }

    /// <summary>The workbook with two headers of its challan sheet (sheet 2) in each other's place.</summary>
    public static byte[] SwapChallanHeaders(byte[] xls, string first, string second)
    {
        HSSFWorkbook book = new HSSFWorkbook(new MemoryStream(xls));
        foreach (var cell in book.GetSheetAt(2).GetRow(0).Cells)
            if (cell.StringCellValue == first || cell.StringCellValue == second)
                cell.SetCellValue(cell.StringCellValue == first ? second : first);
        return Bytes(book);
    }

    /// <summary>The workbook without its challan sheet (sheet 2).</summary>
    public static byte[] WithoutChallanSheet(byte[] xls)
    {
        HSSFWorkbook book = new HSSFWorkbook(new MemoryStream(xls));
        book.RemoveSheetAt(2);
        return Bytes(book);
    }

    static byte[] Bytes(HSSFWorkbook book)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            book.Write(stream);
            return stream.ToArray();
        }
    }

    #region Form 24Q

    /// <summary>Column headers as the page expects them for 2019 without customer IDs (ReferenceNo left out).</summary>
    public static readonly object[] DeductionHeaders24 = Form24ColumnList.ColumnNames.Where(name => name != "ReferenceNo").ToArray<object>();
    public static readonly object[] ChallanHeaders24 = Form24ColumnList.ChallanColumnNames.ToArray<object>();

    /// <summary>
    /// A deduction row of the template (without customer ID), section 92B. Dates have day = month, so they read the same
    /// whether the server parses dd/MM or MM/dd.
    /// </summary>
    public static object[] Deduction24(int serial, int employee, string name, string pan, double incomeTax, double cess, int challan)
    {
        return new object[]
        {
            serial, employee, "Mr", name, pan, "MANAGER", "Male", null, new DateTime(2019, 1, 1), new DateTime(2020, 3, 3),
            "12", null, null, null, "MUMBAI", "MAHARASHTRA", "400001", null, null,
            "92B-SALARY", 50000, new DateTime(2019, 5, 5), incomeTax, 4, cess, new DateTime(2019, 5, 5), null, null, challan
        };
    }

    /// <summary>A challan row of the template, section 92B, paid by bank challan.</summary>
    public static object[] Challan24(int serial, double incomeTax, double cess)
    {
        return new object[]
        {
            serial, "92B-SALARY", incomeTax, 0, 0, cess, 0, 0, 0, incomeTax + cess, "200-Payable by Taxpayer",
            "12345", new DateTime(2019, 6, 6), "0510308", "Bank Challan"
        };
    }

    /// <summary>Challans 1 and 2, deductions 1 and 2 of ASHA RAO on challan 1 and deduction 3 of VIJAY SHAH on challan 2; the third deduction's income tax as given.</summary>
    public static byte[] Form24(double thirdIncomeTax, string firstPan = "ABCPR1234K")
    {
        return Xls(
            new[]
            {
                DeductionHeaders24, new object[0],
                Deduction24(1, 1, "ASHA RAO", firstPan, 1000, 40, 1),
                Deduction24(2, 1, "ASHA RAO", firstPan, 1000, 40, 1),
                Deduction24(3, 2, "VIJAY SHAH", "BCDPS2345L", thirdIncomeTax, 40, 2)
            },
            new[] { ChallanHeaders24, new object[0], Challan24(1, 2000, 80), Challan24(2, 1000, 40) });
    }

    #endregion

    #region Forms 26Q and 27Q

    /// <summary>
    /// The deductee columns of a deduction row: serial numbers, customer ID (left out when null), title, name, PAN, code,
    /// address, state, PIN, phone, e-mail
    /// </summary>
    public static object[] Deductee(int deductionSerialNo, int deducteeSerialNo, string customerID, string title, string name, string pan, string code)
    {
        return new object[] { deductionSerialNo, deducteeSerialNo, customerID, title, name, pan, code, "12", "Sea View", "Marine Drive", "Fort", "Mumbai", "MAHARASHTRA", 400001, 2222222222, "accounts@example.com" }
            .Where((cell, i) => i != 2 || customerID != null).ToArray();
    }

    /// <summary>
    /// A challan row paid by bank challan on 6 June 2019 at BSR code 0510308
    /// </summary>
    public static object[] Challan(int serialNo, string section, double incomeTax, double cess)
    {
        return new object[] { serialNo, section, incomeTax, null, null, cess, null, null, null, incomeTax + cess, "200-Payable by Taxpayer", 10000 + serialNo, new DateTime(2019, 6, 6), "0510308", "Bank Challan" };
    }

    #endregion
}
