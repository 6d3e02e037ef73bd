using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Jalsano.TDS.BusinessObjects;
using Jalsano.WebLicense;
using Xunit;

/// <summary>
/// Jobs 7 and 8: a Form 24Q import that deletes the quarter's records first once the user confirms,
/// and the imports the page refuses, each with its message.
/// </summary>
public class DeleteAndRefusalTests : IClassFixture<DeleteAndRefusalTests.HostedSite>
{
    /// <summary>
    /// One hosted site for the tests of this class, with a licence for Form 24Q; each test starts it again
    /// from a fresh database holding branch 1 (code HO) with a Form 24Q deductor for quarter 1, and no import running.
    /// </summary>
    public class HostedSite : IDisposable
    {
        public readonly SiteHost Site = new SiteHost();

        public HostedSite()
        {
            Site.Remote.License((FinYear)2019, Access.Form24Q);
        }

        /// <summary>Makes the database afresh and removes the mark of a running import; returns the database file.</summary>
        public string Reset()
        {
            string database = Path.Combine(Site.Root, "App_Data", "tds.db");
            File.Delete(database);
            File.Delete(BranchLock(Site));
            Sql(database, File.ReadAllText(Path.Combine(Site.Root, "App_Data", "schema.sql")));
            Sql(database, "INSERT INTO COMPANYBRANCH (BRANCHID, CODE, NAME) VALUES (1, 'HO', 'Head office');"
                          + "INSERT INTO DEDUCTOR (BRANCHID, FORMID, QUARTER, NAME, TAN, PAN, STATUSID, DEDUCTORTYPEID)"
                          + " VALUES (1, 1, 1, 'ACME INDUSTRIES LTD', 'MUMA12345B', 'AAACA1234F', 1, 9);");
            return database;
        }

        public void Dispose() => Site.Dispose();
    }

    readonly SiteHost site;
    readonly string db;

    public DeleteAndRefusalTests(HostedSite hosted)
    {
        site = hosted.Site;
        db = hosted.Reset();
    }

    /// <summary>Column headers as the page expects them for 2019 without customer IDs (ReferenceNo left out).</summary>
    static readonly object[] DeductionHeaders = Form24ColumnList.ColumnNames.Where(name => name != "ReferenceNo").ToArray<object>();
    static readonly object[] ChallanHeaders = Form24ColumnList.ChallanColumnNames.ToArray<object>();

    /// <summary>A deduction row of the template, section 92B, income tax 1000 and cess 40, paid in quarter 1 of 2019.</summary>
    static object[] Deduction(int serial, int employee, string name, string pan, int challan)
    {
        return new object[]
        {
            serial, employee, "Mr", name, pan, "MANAGER", "Male", null, new DateTime(2019, 1, 1), new DateTime(2020, 3, 3),
            "12", null, null, null, "MUMBAI", "MAHARASHTRA", "400001", null, null,
            "92B-SALARY", 50000, new DateTime(2019, 5, 5), 1000, 4, 40, new DateTime(2019, 5, 5), null, null, challan
        };
    }

    /// <summary>A challan row of the template, section 92B, paid by bank challan.</summary>
    static object[] Challan(int serial, double incomeTax, double cess)
    {
        return new object[]
        {
            serial, "92B-SALARY", incomeTax, 0, 0, cess, 0, 0, 0, incomeTax + cess, "200-Payable by Taxpayer",
            "12345", new DateTime(2019, 6, 6), "0510308", "Bank Challan"
        };
    }

    /// <summary>The first file: challans 1 and 2, deductions 1 and 2 on challan 1 and deduction 3 on challan 2.</summary>
    static readonly byte[] FirstFile = Workbook.Xls(
        new[]
        {
            DeductionHeaders, new object[0],
            Deduction(1, 1, "ASHA RAO", "ABCPR1234K", 1),
            Deduction(2, 1, "ASHA RAO", "ABCPR1234K", 1),
            Deduction(3, 2, "VIJAY SHAH", "BCDPS2345L", 2)
        },
        new[] { ChallanHeaders, new object[0], Challan(1, 2000, 80), Challan(2, 1000, 40) });

    /// <summary>The second file: challan 5 with deduction 7 on it.</summary>
    static readonly byte[] SecondFile = Workbook.Xls(
        new[] { DeductionHeaders, new object[0], Deduction(7, 3, "RAVI KUMAR", "CDEPK3456M", 5) },
        new[] { ChallanHeaders, new object[0], Challan(5, 1000, 40) });

    [Fact]
    public void DeletesTheQuartersRecordsBeforeImportingWhenTheUserConfirms()
    {
        // Challans of quarter 2, of Form 26Q and of branch 2, which stay.
        Sql(db, "INSERT INTO CHALLANDETAIL (m_ChallanSerialNumber, BranchId, m_Form, m_Quarter) VALUES (8, 1, 1, 2), (9, 1, 2, 1), (6, 2, 1, 1)");
        Browser browser = site.Browser();
        Assert.Equal(new[] { "Data imported successfully." }, Alerts(Import(browser, FirstFile)));

        // With the box ticked the page keeps the records and asks first; nothing is changed yet.
        string html = Import(browser, SecondFile, deleteExisting: true);
        Assert.Contains("ConfirmDelete();", html);
        Assert.Empty(Alerts(html));
        Assert.Equal(new[] { 1, 2, 6, 8, 9 }, Ints(db, "SELECT SERIALNO FROM CHALLANVIEW ORDER BY SERIALNO"));
        Assert.Equal(new[] { 1, 2, 3 }, Ints(db, "SELECT SERIALNO FROM DEDUCTIONVIEW ORDER BY SERIALNO"));

        // OK in the confirmation: the postback its script makes.
        Match confirm = Regex.Match(html, @"__doPostBack\('([^']+)',\s*'([^']+)'\)");
        Assert.True(confirm.Success, "no postback in ConfirmDelete");
        html = browser.PostBack(confirm.Groups[1].Value, new Dictionary<string, string> { ["hdnDeleteExistingRecords"] = "1" },
                                confirm.Groups[2].Value);
        Assert.Equal(new[] { "Data imported successfully." }, Alerts(html));

        // Only the second file's challans, deductions and links are left for the branch's Form 24Q quarter 1.
        Assert.Equal(new[] { 5, 6, 8, 9 }, Ints(db, "SELECT SERIALNO FROM CHALLANVIEW ORDER BY SERIALNO"));
        Assert.Equal(new[] { "7 5 RAVI KUMAR" },
                     Query(db, "SELECT D.SERIALNO, C.SERIALNO, E.NAME FROM DEDUCTIONVIEW D JOIN LINKVIEW L ON L.DEDUCTIONID = D.DEDUCTIONID"
                               + " JOIN CHALLANVIEW C ON C.CHALLANID = L.CHALLANID JOIN DEDUCTEEVIEW E ON E.DEDUCTEEID = D.DEDUCTEEID")
                         .Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray)));
        Assert.Equal(new[] { 1 }, Ints(db, "SELECT COUNT(*) FROM DEDCHALINK"));
        Assert.False(File.Exists(BranchLock(site)), "brimp.txt left after the import");
    }

    [Theory]
    [InlineData("UPDATE DEFAULTSETTINGS SET LOCKQ1 = 1", null, "valid", "Q1 is Locked.  Cannot Import Excel Data.\\nPlease unlock  Q1 and Try again.")]
    [InlineData("UPDATE DEDUCTOR SET QUARTER = 2", null, "valid", "Deductor details are not available for Quarter-1")]
    [InlineData("INSERT INTO BULKCHALLANLOCK (BRANCHID, FORMID, QUARTER) VALUES (1, 1, 1)", null, "valid",
                "Respective Quarter details has locked in Bulk Challan.\\nImport is not allowed.")]
    [InlineData("INSERT INTO RETURNFILED (BRANCHID, FORMID, QUARTER) VALUES (1, 1, 1)", null, "valid",
                "Regular / Correction return filed.\\nImport is not allowed.")]
    [InlineData("", "HO", "valid", "Import is in process.")]
    [InlineData("", "BR2", "valid", "Import is in use by another Branch.\\nTry again after some time.")]
    [InlineData("", null, "no file", "Invalid file.")]
    [InlineData("", null, "headers only", "No valid records found to import.")]
    public void RefusesTheImportWithItsMessageAndSavesNothing(string sql, string runningImportOf, string file, string message)
    {
        if (sql != "")
            Sql(db, sql);
        string branchLock = BranchLock(site);
        if (runningImportOf != null)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(branchLock));
            File.WriteAllText(branchLock, runningImportOf);
        }

        byte[] workbook = file == "valid" ? FirstFile
                        : file == "headers only" ? Workbook.Xls(new[] { DeductionHeaders, new object[0] }, new[] { ChallanHeaders, new object[0] })
                        : new byte[0];
        Browser browser = site.Browser();
        browser.Get("/Forms/Import.aspx");
        string html = browser.Upload("uploadfile", file == "no file" ? "" : "form24.xls", workbook, "btnImport",
                                     new Dictionary<string, string> { ["cmbForm"] = "1", ["cmbQuarter"] = "1" });

        Assert.Equal(new[] { message }, Alerts(html));
        Assert.Equal(new[] { 0, 0, 0, 0, 0 },
                     new[] { "CHALLANDETAIL", "DEDUCTEE", "EMPLOYEE", "DEDUCTIONDETAIL", "DEDCHALINK" }.Select(t => Ints(db, "SELECT COUNT(*) FROM " + t)[0]));
        // The lock file of a running import stays; the page's own is removed again.
        Assert.Equal(runningImportOf, File.Exists(branchLock) ? File.ReadAllText(branchLock) : null);
    }

    [Fact]
    public void ALockedQuarterDoesNotRefuseAnotherQuarterPickedAfterIt()
    {
        Sql(db, "UPDATE DEFAULTSETTINGS SET LOCKQ2 = 1");
        Browser browser = site.Browser();
        browser.Get("/Forms/Import.aspx");
        var fields = new Dictionary<string, string> { ["cmbForm"] = "1", ["cmbQuarter"] = "2" };
        Assert.Equal(new[] { "Q2 is Locked.  Cannot Import Excel Data.\\nPlease unlock  Q2 and Try again." },
                     Alerts(browser.Upload("uploadfile", "form24.xls", FirstFile, "btnImport", fields)));

        fields["cmbQuarter"] = "1";
        Assert.Equal(new[] { "Data imported successfully." }, Alerts(browser.Upload("uploadfile", "form24.xls", FirstFile, "btnImport", fields)));
    }

    /// <summary>The messages the page raised (its alerts, other than the one in the markup's ShowAlert function), as written in the script.</summary>
    static string[] Alerts(string html) =>
        Regex.Matches(html, @"(?<!function ShowAlert\(\) \{\s*)alert\('((?:[^'\\]|\\.)*)'\)").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();

    /// <summary>The file that marks an import in progress (UserFiles\brimp.txt under the site root).</summary>
    static string BranchLock(SiteHost site) => Path.Combine(site.Root, "UserFiles", "brimp.txt");

    /// <summary>Picks Form24Q and quarter 1, ticks the delete box if asked, uploads the workbook and presses Import; returns the page.</summary>
    static string Import(Browser browser, byte[] workbook, bool deleteExisting = false)
    {
        browser.Get("/Forms/Import.aspx");
        var fields = new Dictionary<string, string> { ["cmbForm"] = "1", ["cmbQuarter"] = "1" };
        if (deleteExisting)
            fields["chkDeleteRecords"] = "on";
        return browser.Upload("uploadfile", "form24.xls", workbook, "btnImport", fields);
    }

    /// <summary>The first column of the rows, as numbers.</summary>
    static int[] Ints(string db, string sql) => Query(db, sql).Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r[0])).ToArray();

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
