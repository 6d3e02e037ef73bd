using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Jalsano.WebLicense;
using Xunit;
using static SiteData;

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

        /// <summary>Makes the database afresh and removes the mark of a running import.</summary>
        public void Reset()
        {
            File.Delete(Path.Combine(Site.Root, "App_Data", "tds.db"));
            File.Delete(BranchLock(Site));
            Seed(Site, 1, 1);
        }

        public void Dispose() => Site.Dispose();
    }

    readonly SiteHost site;

    public DeleteAndRefusalTests(HostedSite hosted)
    {
        site = hosted.Site;
        hosted.Reset();
    }

    /// <summary>The first file: challans 1 and 2, deductions 1 and 2 on challan 1 and deduction 3 on challan 2.</summary>
    static readonly byte[] FirstFile = Workbook.Form24(1000);

    /// <summary>The second file: challan 5 with deduction 7 on it.</summary>
    static readonly byte[] SecondFile = Workbook.Xls(
        new[] { Workbook.DeductionHeaders24, new object[0], Workbook.Deduction24(7, 3, "RAVI KUMAR", "CDEPK3456M", 1000, 40, 5) },
        new[] { Workbook.ChallanHeaders24, new object[0], Workbook.Challan24(5, 1000, 40) });

    [Fact]
    public void DeletesTheQuartersRecordsBeforeImportingWhenTheUserConfirms()
    {
        // Challans of quarter 2, of Form 26Q and of branch 2, which stay.
        Rows(site, "INSERT INTO CHALLANDETAIL (m_ChallanSerialNumber, BranchId, m_Form, m_Quarter) VALUES (8, 1, 1, 2), (9, 1, 2, 1), (6, 2, 1, 1)");
        Browser browser = site.Browser();
        Assert.Equal(new[] { "Data imported successfully." }, Alerts(Import24(browser, FirstFile)));

        // With the box ticked the page keeps the records and asks first; nothing is changed yet.
        string html = Import24(browser, SecondFile, deleteExisting: true);
        Assert.Contains("ConfirmDelete();", html);
        Assert.Empty(Alerts(html));
        Assert.Equal(new[] { 1, 2, 6, 8, 9 }, Ints("SELECT SERIALNO FROM CHALLANVIEW ORDER BY SERIALNO"));
        Assert.Equal(new[] { 1, 2, 3 }, Ints("SELECT SERIALNO FROM DEDUCTIONVIEW ORDER BY SERIALNO"));

        // OK in the confirmation: the postback its script makes.
        Match confirm = Regex.Match(html, @"__doPostBack\('([^']+)',\s*'([^']+)'\)");
        Assert.True(confirm.Success, "no postback in ConfirmDelete");
        html = browser.PostBack(confirm.Groups[1].Value, new Dictionary<string, string> { ["hdnDeleteExistingRecords"] = "1" },
                                confirm.Groups[2].Value);
        Assert.Equal(new[] { "Data imported successfully." }, Alerts(html));

        // Only the second file's challans, deductions and links are left for the branch's Form 24Q quarter 1.
        Assert.Equal(new[] { 5, 6, 8, 9 }, Ints("SELECT SERIALNO FROM CHALLANVIEW ORDER BY SERIALNO"));
        Assert.Equal(new[] { "7 5 RAVI KUMAR" },
                     Rows(site, "SELECT D.SERIALNO, C.SERIALNO, E.NAME FROM DEDUCTIONVIEW D JOIN LINKVIEW L ON L.DEDUCTIONID = D.DEDUCTIONID"
                                + " JOIN CHALLANVIEW C ON C.CHALLANID = L.CHALLANID JOIN DEDUCTEEVIEW E ON E.DEDUCTEEID = D.DEDUCTEEID"));
        Assert.Equal(new[] { 1 }, Ints("SELECT COUNT(*) FROM DEDCHALINK"));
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
            Rows(site, sql);
        string branchLock = BranchLock(site);
        if (runningImportOf != null)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(branchLock));
            File.WriteAllText(branchLock, runningImportOf);
        }

        byte[] workbook = file == "valid" ? FirstFile
                        : file == "headers only" ? Workbook.Xls(new[] { Workbook.DeductionHeaders24, new object[0] }, new[] { Workbook.ChallanHeaders24, new object[0] })
                        : new byte[0];
        Browser browser = site.Browser();
        browser.Get("/Forms/Import.aspx");
        string html = browser.Upload("uploadfile", file == "no file" ? "" : "form24.xls", workbook, "btnImport",
                                     new Dictionary<string, string> { ["cmbForm"] = "1", ["cmbQuarter"] = "1" });

        Assert.Equal(new[] { message }, Alerts(html));
        Assert.Equal(new[] { 0, 0, 0, 0, 0 },
                     new[] { "CHALLANDETAIL", "DEDUCTEE", "EMPLOYEE", "DEDUCTIONDETAIL", "DEDCHALINK" }.Select(t => Ints("SELECT COUNT(*) FROM " + t)[0]));
        // The lock file of a running import stays; the page's own is removed again.
        Assert.Equal(runningImportOf, File.Exists(branchLock) ? File.ReadAllText(branchLock) : null);
    }

    [Fact]
    public void ALockedQuarterDoesNotRefuseAnotherQuarterPickedAfterIt()
    {
        Rows(site, "UPDATE DEFAULTSETTINGS SET LOCKQ2 = 1");
        Browser browser = site.Browser();
        browser.Get("/Forms/Import.aspx");
        var fields = new Dictionary<string, string> { ["cmbForm"] = "1", ["cmbQuarter"] = "2" };
        Assert.Equal(new[] { "Q2 is Locked.  Cannot Import Excel Data.\\nPlease unlock  Q2 and Try again." },
                     Alerts(browser.Upload("uploadfile", "form24.xls", FirstFile, "btnImport", fields)));

        fields["cmbQuarter"] = "1";
        Assert.Equal(new[] { "Data imported successfully." }, Alerts(browser.Upload("uploadfile", "form24.xls", FirstFile, "btnImport", fields)));
    }

    /// <summary>The file that marks an import in progress (UserFiles\brimp.txt under the site root).</summary>
    static string BranchLock(SiteHost site) => Path.Combine(site.Root, "UserFiles", "brimp.txt");

    /// <summary>The first column of the rows, as numbers.</summary>
    int[] Ints(string sql) => Column(site, sql).Select(value => Convert.ToInt32(value)).ToArray();
}
