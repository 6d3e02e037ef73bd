/*
 * Drives Form 27EQ imports end to end: each test builds an .xls workbook in memory, uploads it
 * through the import page for form 4 and quarter 1, then checks the page's alerts or error list
 * and the database rows. Workbook27E assembles a collections sheet and a challans sheet, and
 * Collection fills each collection row, so tests vary only the second collectee's collection date,
 * section or certificate date. The failure tests check that a bad row rejects the whole upload.
 */
using System;
using System.Collections.Generic;
using Jalsano.TDS.BusinessObjects;
using Jalsano.WebLicense;
using Xunit;
using static SiteData;

/// <summary>
/// Job 5: a Form 27EQ workbook imported through the page, for branch 1, FY 2019-20, quarter 1.
/// </summary>
public class Form27EImportTests
{
    /// <summary>
    /// Collected goes into every collection row's fixed date column and into the first row's
    /// collection date; Paid is the challan's date and, in one test, the certificate date.
    /// </summary>
    static readonly DateTime Collected = new DateTime(2019, 5, 5), Paid = new DateTime(2019, 6, 6);

    [Fact]
    public void ImportsAChallanAndTwoCollectionsForTwoCollectees()
    {
        using (var site = new SiteHost())
        {
            string html = Import(site, Workbook27E(Collected));

            Assert.Equal(new[] { "Data imported successfully." }, Alerts(html));
            // The single challan holds 300, which is the first collection's 100 plus the second's
            // 200, and both collections link to it.
            Assert.Equal(new[] { "1 206CE 300 300" },
                         Rows(site, "SELECT C.SERIALNO, T.SECTIONNAME, D.m_IncomeTax, D.m_TotalChallanAmount FROM CHALLANVIEW C"
                                    + " JOIN TAXSECTION T ON T.SECTIONID = C.SECTIONID AND T.FORMTYPE = C.FORMID JOIN CHALLANDETAIL D ON D.CHALLANID = C.CHALLANID WHERE C.FORMID = 4 AND C.QUARTER = 1"));
            Assert.Equal(new[] { "1 RAVI METALS AAAFR1234B", "2 SURESH KUMAR ABCPK1234C" },
                         Rows(site, "SELECT SERIALNO, NAME, PAN FROM DEDUCTEEVIEW ORDER BY SERIALNO"));
            // Each collection with its collectee and its challan
            Assert.Equal(new[] { "1 RAVI METALS 100 10000 1", "2 SURESH KUMAR 200 20000 1" },
                         Rows(site, "SELECT D.SERIALNO, V.NAME, D.TDS, X.AmountOfPayment, C.SERIALNO FROM DEDUCTIONVIEW D"
                                    + " JOIN DEDUCTIONDETAIL X ON X.DEDUCTIONID = D.DEDUCTIONID JOIN DEDUCTEEVIEW V ON V.DEDUCTEEID = D.DEDUCTEEID"
                                    + " JOIN LINKVIEW L ON L.DEDUCTIONID = D.DEDUCTIONID JOIN CHALLANVIEW C ON C.CHALLANID = L.CHALLANID"
                                    + " WHERE D.FORMID = 4 AND D.QUARTER = 1 ORDER BY D.SERIALNO"));
        }
    }

    [Fact]
    public void ACollectionWithAnInvalidDateIsReportedAndNothingIsSaved()
    {
        using (var site = new SiteHost())
        {
            // A string for a day that does not exist replaces the second collection date, so the
            // error list names that column.
            string html = Import(site, Workbook27E("31/02/2019"));

            Assert.Contains("Invalid data found in uploaded file", html);
            string errors = ErrorList(site);
            Assert.Contains("Date of Collection", errors);
            Assert.Contains("Specify Valid Date", errors);
            // One bad row leaves challans, collectees and collection details all unsaved.
            Assert.Empty(Rows(site, "SELECT * FROM CHALLANDETAIL"));
            Assert.Empty(Rows(site, "SELECT * FROM DEDUCTEE"));
            Assert.Empty(Rows(site, "SELECT * FROM DEDUCTIONDETAIL"));
        }
    }

    [Fact]
    public void ACollectionUnderASectionNotInTheListIsReported()
    {
        using (var site = new SiteHost())
        {
            // Only the second collection moves to an unlisted section; the first keeps 206CE.
            string html = Import(site, Workbook27E(Collected, "206CZ"));

            Assert.Contains("Invalid data found in uploaded file", html);
            Assert.Contains("Section is not valid", ErrorList(site));
        }
    }

    [Fact]
    public void ImportsTheCertificateDateOfACollection()
    {
        using (var site = new SiteHost())
        {
            Assert.Equal(new[] { "Data imported successfully." }, Alerts(Import(site, Workbook27E(Collected, certificateDate: Paid))));
            // Only Suresh Kumar's row carries a certificate date, so exactly one detail row,
            // serial 2, has it set.
            Assert.Equal(new[] { "2 2019-06-06" }, Rows(site, "SELECT SerialNo, date(CertificateDate) FROM DEDUCTIONDETAIL WHERE CertificateDate IS NOT NULL"));
        }
    }

    [Fact]
    public void ImportsAChallanWhoseTotalIsTheSumOfItsAmountsWithPaiseAndFee()
    {
        using (var site = new SiteHost())
        {
            // Income tax 150.1 plus fee 20 plus the amount in the sixth column, 10.2, gives the
            // stated total 180.3.
            object[] challan = { 1, "206CE", 150.1, 20, null, 10.2, null, null, null, 180.3, "200-Payable by Taxpayer", 10001, Paid, "0510308", "Bank Challan" };
            // The collections sheet has only its header and blank row, so the challan is imported
            // without any collections.
            Import(site, Workbook.Xls(new object[][] { Form27EColumnList.ColumnNames, new object[] { "" } }, new[] { Form27EColumnList.ChallanColumnNames, new object[] { "" }, challan }));

            Assert.Equal(new[] { "150.1 20 10.2 180.3" }, Rows(site, "SELECT m_IncomeTax, m_Fee, m_EducationalCessAmount, m_TotalChallanAmount FROM CHALLANDETAIL"));
        }
    }

    /// <summary>Uploads a 27EQ workbook</summary>
    static string Import(SiteHost site, byte[] workbook)
    {
        // The form and quarter fields are posted with the file so that they match the rows the
        // tests query with FORMID = 4 and QUARTER = 1.
        return Open(site, 4, 1, Access.Form27EQ).Upload("uploadfile", "collections.xls", workbook, "btnImport",
                                                        new Dictionary<string, string> { ["cmbForm"] = "4", ["cmbQuarter"] = "1" });
    }

    /// <summary>
    /// A 27EQ workbook: one challan (206CE, 300 paid by bank challan) for a collection of 100 from RAVI METALS
    /// and one of 200 (collected on secondDate, under the section and with the certificate date given) from SURESH KUMAR
    /// </summary>
    internal static byte[] Workbook27E(object secondDate, string secondSection = "206CE", object certificateDate = null)
    {
        // Each sheet starts with its column names, then a row holding one empty cell, before the
        // data rows.
        object[][] collections =
        {
            Form27EColumnList.ColumnNames,
            new object[] { "" },
            Collection(1, 1, "M/s", "RAVI METALS", "AAAFR1234B", 10000, 100, Collected),
            Collection(2, 2, "Mr", "SURESH KUMAR", "ABCPK1234C", 20000, 200, secondDate, secondSection, certificateDate)
        };
        object[][] challans =
        {
            Form27EColumnList.ChallanColumnNames,
            new object[] { "" },
            new object[] { 1, "206CE", 300, null, null, null, null, null, null, 300, "200-Payable by Taxpayer", 10001, Paid, "0510308", "Bank Challan" }
        };
        return Workbook.Xls(collections, challans);
    }

    /// <summary>
    /// A collection row of the section (206CE) at 1%, linked to challan 1: the amount is both the value of purchase and
    /// the amount received, on 5 May 2019
    /// </summary>
    static object[] Collection(int serialNo, int collecteeSerialNo, string title, string name, string pan, double amount, double tax, object collected,
                               string section = "206CE", object certificateDate = null)
    {
        // The amount appears twice, once as the value of purchase and once as the amount received.
        // The first date slot always holds Collected, while the collected argument fills the later
        // slot, so an invalid value reaches only that column.
        return new object[] { serialNo, collecteeSerialNo, title, name, pan, "", "12", "Sea View", "Marine Drive", "Fort", "Mumbai", "MAHARASHTRA", "400001", null, null,
                              section, amount, amount, Collected, 1, tax, null, null, null, null, collected, certificateDate, null, null, null, 1 };
    }
}
