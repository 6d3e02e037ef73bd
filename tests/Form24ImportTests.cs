/*
 * Drives the import page through a hosted site and a browser, uploading Form 24Q workbooks and
 * checking the alerts, the stored rows and the error list. Site seeds branch 1 with a Form 24Q
 * deductor for quarter 1 and licenses Form 24Q for FY 2019; each test builds its own site and
 * disposes of it. Counts reads the five tables an import writes, so a refused upload can be shown
 * to have stored nothing.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Jalsano.WebLicense;
using Xunit;
using static SiteData;

/// <summary>
/// Job 2 (and 9): Form 24Q deductions and challans imported from an .xls through the page, with the error list.
/// </summary>
public class Form24ImportTests
{
    /// <summary>The hosted site with a branch with a Form 24Q deductor for quarter 1, and a licence for Form 24Q.</summary>
    static SiteHost Site()
    {
        var site = new SiteHost();
        Seed(site, 1, 1);
        site.Remote.License((FinYear)2019, Access.Form24Q);
        return site;
    }

    [Fact]
    public void ImportsChallansDeducteesAndDeductionsAndUpdatesThemOnASecondImport()
    {
        using (SiteHost site = Site())
        {
            Browser browser = site.Browser();
            Assert.Equal(new[] { "Data imported successfully." }, Alerts(Import24(browser, Workbook.Form24(1000))));

            // Form24(1000) yields 2 challans, 2 deductees with one employee row each, 3 deductions
            // and 3 links.
            Assert.Equal(new long[] { 2, 2, 2, 3, 3 }, Counts(site));
            // Each deduction is linked to the challan its row names, and belongs to its employee.
            Assert.Equal(new[] { "1 1 ASHA RAO ABCPR1234K 1040", "2 1 ASHA RAO ABCPR1234K 1040", "3 2 VIJAY SHAH BCDPS2345L 1040" },
                         Rows(site, "SELECT D.SERIALNO, C.SERIALNO AS CHALLAN, E.NAME, E.PAN, D.TDS FROM DEDUCTIONVIEW D"
                                    + " JOIN LINKVIEW L ON L.DEDUCTIONID = D.DEDUCTIONID JOIN CHALLANVIEW C ON C.CHALLANID = L.CHALLANID"
                                    + " JOIN DEDUCTEEVIEW E ON E.DEDUCTEEID = D.DEDUCTEEID ORDER BY D.SERIALNO"));

            // The TDS of each deduction is the amount passed to Form24 plus 40, so 1000 gives 1040
            // above and 900 gives 940 here.
            Assert.Equal(new[] { "Data imported successfully." }, Alerts(Import24(browser, Workbook.Form24(900))));

            // The counts are unchanged after the second file, so the stored rows were updated in
            // place rather than added again.
            Assert.Equal(new long[] { 2, 2, 2, 3, 3 }, Counts(site));
            Assert.Equal(940.0, Convert.ToDouble(Column(site, "SELECT TDS FROM DEDUCTIONVIEW WHERE SERIALNO = 3")[0]));
        }
    }

    [Fact]
    public void ListsTheRowsInErrorAndRefusesAnotherTemplate()
    {
        using (SiteHost site = Site())
        {
            Browser browser = site.Browser();
            // One bad PAN in the first deduction refuses the whole file, and the counts show that
            // nothing was stored.
            string html = Import24(browser, Workbook.Form24(1000, firstPan: "ABCPR12345"));
            Assert.Contains("Invalid data found in uploaded file", html);
            Assert.Equal(new long[] { 0, 0, 0, 0, 0 }, Counts(site));

            // The link the page shows, followed as a browser does (from the page's folder, backslashes as slashes).
            Match link = Regex.Match(html, "<a[^>]*id=\"[^\"]*hlnkOpenErrors\"[^>]*href=\"([^\"]*)\"|<a[^>]*href=\"([^\"]*)\"[^>]*id=\"[^\"]*hlnkOpenErrors\"");
            Assert.True(link.Success, "no error link");
            // Only one of the regex's two alternatives matches, so joining both groups gives the
            // href, which is HTML-decoded and has its backslashes turned into slashes before it is
            // resolved against the page's URL.
            string href = HttpUtility.HtmlDecode(link.Groups[1].Value + link.Groups[2].Value).Replace('\\', '/');
            string url = new Uri(new Uri("http://host/Forms/Import.aspx"), href).AbsolutePath;
            string list = browser.Get(url);
            Assert.Equal(200, browser.Last.Status);
            // The error list names row 3, where the first deduction sits after the header row and
            // the blank row.
            Assert.Matches("<td>3</td>\\s*<td>PAN</td>\\s*<td>PAN entered is not correct", list);

            // Deduction headers of another layout are refused by the template check, even though
            // the challan sheet is valid.
            html = Import24(browser, Workbook.Xls(new[] { new object[] { "Sr. No.", "Name", "PAN" }, new object[0] }, new[] { Workbook.ChallanHeaders24 }));
            Assert.Contains("Invalid Form24 template uploaded.", html);
        }
    }

    [Fact]
    public void KeepsAStoredDeductionPaidInPartsAndImportsTheRowsAfterIt()
    {
        using (SiteHost site = Site())
        {
            // With deduction 1 stored beforehand as part-paid, the import leaves its TDS at 0 and
            // adds deductions 2 and 3 at 1040.
            PartPaid(site, 1, 1, "92B");
            Import24(site.Browser(), Workbook.Form24(1000));

            Assert.Equal(new[] { "1 0", "2 1040", "3 1040" }, Rows(site, "SELECT SERIALNO, TDS FROM DEDUCTIONVIEW ORDER BY SERIALNO"));
        }
    }

    [Fact]
    public void ReadsTheChequeNumberDateAndBankOfAChallanPaidByCheque()
    {
        using (SiteHost site = Site())
        {
            // The first 14 cells of an ordinary challan row are kept, followed by the payment
            // mode, cheque number, cheque date and bank.
            object[] cheque = Workbook.Challan24(1, 2000, 80).Take(14).Concat(new object[] { "Cheque/DD", "123456", new DateTime(2019, 5, 5), "STATE BANK" }).ToArray();
            string html = Import24(site.Browser(), Workbook.Xls(new[] { Workbook.DeductionHeaders24, new object[0], Workbook.Deduction24(1, 1, "ASHA RAO", "ABCPR1234K", 1000, 40, 1) },
                                                               new[] { Workbook.ChallanHeaders24, new object[0], cheque }));

            Assert.Equal(new[] { "Data imported successfully." }, Alerts(html));
            // date() drops the time part of the stored cheque date, so it compares as 2019-05-05.
            Assert.Equal(new[] { "123456 2019-05-05 STATE BANK" }, Rows(site, "SELECT m_ChequeNumber, date(m_ChequeDate), m_BankNameIfCheque FROM CHALLANDETAIL"));
        }
    }

    /// <summary>The numbers of challans, deductees, employees, deductions and links.</summary>
    static long[] Counts(SiteHost site)
    {
        return new[] { "CHALLANDETAIL", "DEDUCTEE", "EMPLOYEE", "DEDUCTIONDETAIL", "DEDCHALINK" }
            .Select(table => Convert.ToInt64(Column(site, "SELECT COUNT(*) FROM " + table)[0])).ToArray();
    }
}
