using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Jalsano.TDS.BusinessObjects;
using Jalsano.WebLicense;
using Xunit;

/// <summary>
/// Job 2 (and 9): Form 24Q deductions and challans imported from an .xls through the page, with the error list.
/// </summary>
public class Form24ImportTests
{
    /// <summary>Column headers as the page expects them for 2019 without customer IDs (ReferenceNo left out).</summary>
    static readonly object[] DeductionHeaders = Form24ColumnList.ColumnNames.Where(name => name != "ReferenceNo").ToArray<object>();
    static readonly object[] ChallanHeaders = Form24ColumnList.ChallanColumnNames.ToArray<object>();

    /// <summary>
    /// A deduction row of the template (without customer ID). Dates have day = month, so they read the same
    /// whether the server parses dd/MM or MM/dd.
    /// </summary>
    static object[] Deduction(int serial, int employee, string name, string pan, double incomeTax, double cess, int challan)
    {
        return new object[]
        {
            serial, employee, "Mr", name, pan, "MANAGER", "Male", null, new DateTime(2019, 1, 1), new DateTime(2020, 3, 3),
            "12", null, null, null, "MUMBAI", "MAHARASHTRA", "400001", null, null,
            "92B-SALARY", 50000, new DateTime(2019, 5, 5), incomeTax, 4, cess, new DateTime(2019, 5, 5), null, null, challan
        };
    }

    static object[] Challan(int serial, double incomeTax, double cess)
    {
        return new object[]
        {
            serial, "92B-SALARY", incomeTax, 0, 0, cess, 0, 0, 0, incomeTax + cess, "200-Payable by Taxpayer",
            "12345", new DateTime(2019, 6, 6), "0510308", "Bank Challan"
        };
    }

    /// <summary>Two challans and three deductions for two employees; the third deduction's income tax as given.</summary>
    static byte[] Workbook24(double thirdIncomeTax, string firstPan = "ABCPR1234K")
    {
        return Workbook.Xls(
            new[]
            {
                DeductionHeaders, new object[0],
                Deduction(1, 1, "ASHA RAO", firstPan, 1000, 40, 1),
                Deduction(2, 1, "ASHA RAO", firstPan, 1000, 40, 1),
                Deduction(3, 2, "VIJAY SHAH", "BCDPS2345L", thirdIncomeTax, 40, 2)
            },
            new[] { ChallanHeaders, new object[0], Challan(1, 2000, 80), Challan(2, 1000, 40) });
    }

    /// <summary>The hosted site with its database made, a branch with a Form 24Q deductor for quarter 1, and a licence for Form 24Q.</summary>
    static SiteHost Site(out string database)
    {
        var site = new SiteHost();
        database = Path.Combine(site.Root, "App_Data", "tds.db");
        // A database of its own, even when the site folder held one
        File.Delete(database);
        Sql(database, File.ReadAllText(Path.Combine(site.Root, "App_Data", "schema.sql")));
        Sql(database, "INSERT INTO COMPANYBRANCH (BRANCHID, CODE, NAME) VALUES (1, 'HO', 'Head office');"
                      + "INSERT INTO DEDUCTOR (BRANCHID, FORMID, QUARTER, NAME, TAN, PAN, STATUSID, DEDUCTORTYPEID)"
                      + " VALUES (1, 1, 1, 'ACME INDUSTRIES LTD', 'MUMA12345B', 'AAACA1234F', 1, 9);");
        site.Remote.License((FinYear)2019, Access.Form24Q);
        return site;
    }

    /// <summary>Picks Form24Q and quarter 1, uploads the workbook and presses Import; returns the page.</summary>
    static string Import(Browser browser, byte[] workbook)
    {
        browser.Get("/Forms/Import.aspx");
        return browser.Upload("uploadfile", "form24.xls", workbook, "btnImport",
                              new Dictionary<string, string> { ["cmbForm"] = "1", ["cmbQuarter"] = "1" });
    }

    [Fact]
    public void ImportsChallansDeducteesAndDeductionsAndUpdatesThemOnASecondImport()
    {
        string db;
        using (SiteHost site = Site(out db))
        {
            Browser browser = site.Browser();
            Assert.Contains("Data imported successfully.", Import(browser, Workbook24(1000)));

            Assert.Equal(new long[] { 2, 2, 2, 3, 3 }, Counts(db));
            // Each deduction is linked to the challan its row names, and belongs to its employee.
            DataTable deductions = Query(db, "SELECT D.SERIALNO, C.SERIALNO AS CHALLAN, E.NAME, E.PAN, D.TDS FROM DEDUCTIONVIEW D"
                                             + " JOIN LINKVIEW L ON L.DEDUCTIONID = D.DEDUCTIONID JOIN CHALLANVIEW C ON C.CHALLANID = L.CHALLANID"
                                             + " JOIN DEDUCTEEVIEW E ON E.DEDUCTEEID = D.DEDUCTEEID ORDER BY D.SERIALNO");
            Assert.Equal(new[] { "1 1 ASHA RAO ABCPR1234K 1040", "2 1 ASHA RAO ABCPR1234K 1040", "3 2 VIJAY SHAH BCDPS2345L 1040" },
                         deductions.Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray.Select(v => Convert.ToString(v)))));

            Assert.Contains("Data imported successfully.", Import(browser, Workbook24(900)));

            Assert.Equal(new long[] { 2, 2, 2, 3, 3 }, Counts(db));
            Assert.Equal(940.0, Convert.ToDouble(Query(db, "SELECT TDS FROM DEDUCTIONVIEW WHERE SERIALNO = 3").Rows[0][0]));
        }
    }

    [Fact]
    public void ListsTheRowsInErrorAndRefusesAnotherTemplate()
    {
        string db;
        using (SiteHost site = Site(out db))
        {
            Browser browser = site.Browser();
            string html = Import(browser, Workbook24(1000, firstPan: "ABCPR12345"));
            Assert.Contains("Invalid data found in uploaded file", html);
            Assert.Equal(new long[] { 0, 0, 0, 0, 0 }, Counts(db));

            // The link the page shows, followed as a browser does (from the page's folder, backslashes as slashes).
            Match link = Regex.Match(html, "<a[^>]*id=\"[^\"]*hlnkOpenErrors\"[^>]*href=\"([^\"]*)\"|<a[^>]*href=\"([^\"]*)\"[^>]*id=\"[^\"]*hlnkOpenErrors\"");
            Assert.True(link.Success, "no error link");
            string href = HttpUtility.HtmlDecode(link.Groups[1].Value + link.Groups[2].Value).Replace('\\', '/');
            string url = new Uri(new Uri("http://host/Forms/Import.aspx"), href).AbsolutePath;
            string list = browser.Get(url);
            Assert.Equal(200, browser.Last.Status);
            Assert.Matches("<td>3</td>\\s*<td>PAN</td>\\s*<td>PAN entered is not correct", list);

            html = Import(browser, Workbook.Xls(new[] { new object[] { "Sr. No.", "Name", "PAN" }, new object[0] }, new[] { ChallanHeaders }));
            Assert.Contains("Invalid Form24 template uploaded.", html);
        }
    }

    /// <summary>The numbers of challans, deductees, employees, deductions and links.</summary>
    static long[] Counts(string db)
    {
        return new[] { "CHALLANDETAIL", "DEDUCTEE", "EMPLOYEE", "DEDUCTIONDETAIL", "DEDCHALINK" }
            .Select(table => Convert.ToInt64(Query(db, "SELECT COUNT(*) FROM " + table).Rows[0][0])).ToArray();
    }

    /// <summary>An open connection to the site's database (Mono.Data.Sqlite, through its registered provider).</summary>
    static DbConnection Open(string db)
    {
        DbConnection connection = DbProviderFactories.GetFactory("Mono.Data.Sqlite").CreateConnection();
        connection.ConnectionString = "Data Source=" + db;
        connection.Open();
        return connection;
    }

    static void Sql(string db, string sql)
    {
        using (DbConnection connection = Open(db))
        using (DbCommand command = connection.CreateCommand())
        {
            command.CommandText = sql;
            command.ExecuteNonQuery();
        }
    }

    static DataTable Query(string db, string sql)
    {
        using (DbConnection connection = Open(db))
        using (DbCommand command = connection.CreateCommand())
        {
            command.CommandText = sql;
            var table = new DataTable();
            using (DbDataReader reader = command.ExecuteReader())
                table.Load(reader);
            return table;
        }
    }
}
