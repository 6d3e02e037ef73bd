using System;
using System.Collections.Generic;
using System.Linq;
using Jalsano.TDS.BusinessObjects;
using Jalsano.WebLicense;
using Xunit;
using static SiteData;
using static Workbook;

/// <summary>
/// Jobs 3 and 4: Form 26Q and Form 27Q workbooks imported through the page, for branch 1, FY 2019-20, quarter 1;
/// without the customer-ID column unless the licence offers the customer-ID box.
/// </summary>
public class Form26And27ImportTests
{
    static readonly DateTime Paid = new DateTime(2019, 5, 5), Deducted = new DateTime(2019, 6, 6);

    [Fact]
    public void Imports26QChallansDeductionsAndDeductees()
    {
        using (var site = new SiteHost())
        {
            string html = Import26(site);

            Assert.Contains("ShowAlert();", html);
            Assert.Equal(new[] { "1 194C 150", "2 194J 2000" },
                         Rows(site, "SELECT C.SERIALNO, T.SECTIONNAME, D.m_IncomeTax FROM CHALLANVIEW C JOIN TAXSECTION T ON T.SECTIONID = C.SECTIONID AND T.FORMTYPE = C.FORMID"
                                    + " JOIN CHALLANDETAIL D ON D.CHALLANID = C.CHALLANID WHERE C.FORMID = 2 AND C.QUARTER = 1 ORDER BY C.SERIALNO"));
            // Each deductee once, with its non-employee row holding its serial number and code
            Assert.Equal(new[] { "1 ALPHA TRADERS AAAFA1234B 02", "2 BETA KUMAR ABCPB1234C 01" },
                         Rows(site, "SELECT V.SERIALNO, V.NAME, V.PAN, N.RESIDENTIALSTATUSID FROM DEDUCTEEVIEW V JOIN NONEMPLOYEE N ON N.DEDUCTEEID = V.DEDUCTEEID ORDER BY V.SERIALNO"));
            // Each deduction with its deductee and its challan
            Assert.Equal(new[] { "1 ALPHA TRADERS 100 1", "2 ALPHA TRADERS 50 1", "3 BETA KUMAR 2000 2" },
                         Rows(site, "SELECT D.SERIALNO, V.NAME, D.TDS, C.SERIALNO FROM DEDUCTIONVIEW D JOIN DEDUCTEEVIEW V ON V.DEDUCTEEID = D.DEDUCTEEID"
                                    + " JOIN LINKVIEW L ON L.DEDUCTIONID = D.DEDUCTIONID JOIN CHALLANVIEW C ON C.CHALLANID = L.CHALLANID"
                                    + " WHERE D.FORMID = 2 AND D.QUARTER = 1 ORDER BY D.SERIALNO"));

            // The same file again: the stored deductees, challans and deductions are not added twice
            Assert.Contains("ShowAlert();", Import26(site));
            Assert.Equal(new object[] { 2L, 2L, 3L }, Column(site, "SELECT COUNT(*) FROM DEDUCTEE UNION ALL SELECT COUNT(*) FROM CHALLANDETAIL UNION ALL SELECT COUNT(*) FROM DEDUCTIONDETAIL"));
        }
    }

    [Fact]
    public void OnlyMasterLoadsThe26QDeducteesAlone()
    {
        using (var site = new SiteHost(("IsSuperAdmin", "true")))
        {
            string html = Import26(site, onlyMaster: true);

            Assert.Contains("ShowAlert();", html);
            Assert.Equal(new[] { "1 ALPHA TRADERS", "2 BETA KUMAR" },
                         Rows(site, "SELECT V.SERIALNO, V.NAME FROM DEDUCTEEVIEW V JOIN NONEMPLOYEE N ON N.DEDUCTEEID = V.DEDUCTEEID ORDER BY V.SERIALNO"));
            Assert.Empty(Rows(site, "SELECT * FROM CHALLANDETAIL"));
            Assert.Empty(Rows(site, "SELECT * FROM DEDUCTIONDETAIL"));
        }
    }

    [Fact]
    public void WithCustomerIDsTicked26QDeducteesGetTheirsAndKeepTheirDeductions()
    {
        using (var site = new SiteHost())
        {
            string html = Import26(site, customerIDs: true);

            Assert.Contains("ShowAlert();", html);
            Assert.Equal(new[] { "C1 ALPHA TRADERS", "C2 BETA KUMAR" }, Rows(site, "SELECT REFERENCENO, NAME FROM DEDUCTEEVIEW ORDER BY REFERENCENO"));
            Assert.Equal(new[] { "1 C1", "2 C1", "3 C2" },
                         Rows(site, "SELECT D.SERIALNO, V.REFERENCENO FROM DEDUCTIONVIEW D JOIN DEDUCTEEVIEW V ON V.DEDUCTEEID = D.DEDUCTEEID ORDER BY D.SERIALNO"));
        }
    }

    [Theory]
    [InlineData(2)]
    [InlineData(3)]
    public void ASecondFileKeepsTheStoredChallanLinksAndNumbersItsNewDeducteeAfterTheStoredOne(int formID)
    {
        using (var site = new SiteHost())
        {
            Access[] granted = { formID == 2 ? Access.Form26Q : Access.Form27Q };
            Func<int, byte[]> workbook = rows => formID == 2 ? Workbook26(deductionRows: rows) : Workbook27("UNITED KINGDOM", rows);
            // The first deduction alone (deductee 1), then the whole file: deductions 2 and 3 and deductee 2 are added
            Upload(site, formID, granted, workbook(1), false, false);
            Upload(site, formID, granted, workbook(3), false, false);

            Assert.Equal(formID == 2 ? new[] { "1 1", "2 1", "3 2" } : new[] { "1 1", "2 2" },
                         Rows(site, "SELECT D.SERIALNO, C.SERIALNO FROM DEDUCTIONVIEW D JOIN LINKVIEW L ON L.DEDUCTIONID = D.DEDUCTIONID"
                                    + " JOIN CHALLANVIEW C ON C.CHALLANID = L.CHALLANID ORDER BY D.SERIALNO"));
            // Deductee 2 takes the serial number and code after those of deductee 1
            Assert.Equal(new[] { "1 000001", "2 000002" }, Rows(site, "SELECT SERIALNO, DEDUCTEECODE FROM DEDUCTEE ORDER BY DEDUCTEEID"));
        }
    }

    [Fact]
    public void Imports27QWithCountryAndNatureOfRemittanceFromTheirLists()
    {
        using (var site = new SiteHost())
        {
            string html = Import27(site, "UNITED KINGDOM");

            Assert.Equal(new[] { "Data imported successfully." }, Alerts(html));
            Assert.Equal(new[] { "1 195 1040", "2 195 520" },
                         Rows(site, "SELECT C.SERIALNO, T.SECTIONNAME, D.m_TotalChallanAmount FROM CHALLANVIEW C JOIN TAXSECTION T ON T.SECTIONID = C.SECTIONID AND T.FORMTYPE = C.FORMID"
                                    + " JOIN CHALLANDETAIL D ON D.CHALLANID = C.CHALLANID WHERE C.FORMID = 3 AND C.QUARTER = 1 ORDER BY C.SERIALNO"));
            Assert.Equal(new[] { "1 GAMMA LIMITED", "2 DELTA GMBH" },
                         Rows(site, "SELECT V.SERIALNO, V.NAME FROM DEDUCTEEVIEW V JOIN NONEMPLOYEE N ON N.DEDUCTEEID = V.DEDUCTEEID ORDER BY V.SERIALNO"));
            // Nature of remittance (ROYALTY 28, DIVIDEND 21) and country (UNITED KINGDOM 44, GERMANY 49) by their IDs
            Assert.Equal(new[] { "1 GAMMA LIMITED 1040 28 44 1", "2 GAMMA LIMITED 520 28 44 2", "3 DELTA GMBH 0 21 49 " },
                         Rows(site, "SELECT D.SERIALNO, V.NAME, D.TDS, X.ADDITIONALFIELD26, X.ADDITIONALFIELD27, C.SERIALNO FROM DEDUCTIONVIEW D"
                                    + " JOIN DEDUCTIONDETAIL X ON X.DEDUCTIONID = D.DEDUCTIONID JOIN DEDUCTEEVIEW V ON V.DEDUCTEEID = D.DEDUCTEEID"
                                    + " LEFT JOIN LINKVIEW L ON L.DEDUCTIONID = D.DEDUCTIONID LEFT JOIN CHALLANVIEW C ON C.CHALLANID = L.CHALLANID"
                                    + " WHERE D.FORMID = 3 AND D.QUARTER = 1 ORDER BY D.SERIALNO"));
        }
    }

    [Fact]
    public void A27QRowWithoutCountryIsReportedAndNothingIsSaved()
    {
        using (var site = new SiteHost())
        {
            string html = Import27(site, "");

            Assert.Contains("Invalid data found in uploaded file", html);
            string errors = ErrorList(site);
            Assert.Contains("Select Country of Residence", errors);
            Assert.Empty(Rows(site, "SELECT * FROM DEDUCTEE"));
            Assert.Empty(Rows(site, "SELECT * FROM DEDUCTIONDETAIL"));
        }
    }

    [Fact]
    public void KeepsAStored26QDeductionPaidInPartsAndImportsTheRowsAfterIt()
    {
        using (var site = new SiteHost())
        {
            PartPaid(site, 2, 1, "194C");
            Import26(site);

            Assert.Equal(new[] { "1 0", "2 50", "3 2000" }, Rows(site, "SELECT SERIALNO, TDS FROM DEDUCTIONVIEW ORDER BY SERIALNO"));
        }
    }

    /// <summary>A 26Q challan with surcharge, a 27Q one with paise: each total is the sum of the challan's amounts</summary>
    [Theory]
    [InlineData(2, "194C", 150, 10, 0, 160)]
    [InlineData(3, "195", 150.1, 0, 10.2, 160.3)]
    public void ImportsAChallanWhoseTotalIsTheSumOfItsAmounts(int formID, string section, double incomeTax, double surcharge, double cess, double total)
    {
        using (var site = new SiteHost())
        {
            object[] challan = Challan(1, section, incomeTax, cess);
            challan[4] = surcharge;
            challan[9] = total;
            string[] headers = (formID == 2 ? Form26ColumnList.ColumnNames : Form27ColumnList.ColumnNames).Where(name => name != "ReferenceNo").ToArray();
            Upload(site, formID, new[] { formID == 2 ? Access.Form26Q : Access.Form27Q },
                   Workbook.Xls(new object[][] { headers, new object[] { "" } }, new[] { Form26ColumnList.ChallanColumnNames, new object[] { "" }, challan }), false, false);

            Assert.Equal(new[] { incomeTax + " " + surcharge + " " + cess + " " + total },
                         Rows(site, "SELECT m_IncomeTax, m_SurchargeAmount, m_EducationalCessAmount, m_TotalChallanAmount FROM CHALLANDETAIL"));
        }
    }

    [Fact]
    public void With27QCustomerIDsA194NPaymentBeforeSeptember2019IsReported()
    {
        using (var site = new SiteHost())
        {
            object[][] deductions =
            {
                Form27ColumnList.ColumnNames,
                new object[] { "" },
                Deductee(1, 1, "C1", "M/s", "GAMMA LIMITED", "AABCG1234D", "02").Concat(new object[] { "194N", null, 50000, Paid, 2, 1000, null, null, 4, 40, Deducted, null, null, null, "N", "DTAA", null, "ROYALTY", "UNITED KINGDOM", 1 }).ToArray()
            };
            string html = Upload(site, 3, new[] { Access.Form27Q, Access.BulkChallan },
                                 Workbook.Xls(deductions, new[] { Form27ColumnList.ChallanColumnNames, new object[] { "" }, Challan(1, "194N", 1000, 40) }), false, true);

            Assert.Contains("Invalid data found in uploaded file", html);
            Assert.Contains("Section 194N is applicable from 01/09/2019 onwards.", ErrorList(site));
        }
    }

    /// <summary>Uploads the 26Q workbook; with customer IDs, in the layout with the ReferenceNo column and the box ticked</summary>
    static string Import26(SiteHost site, bool onlyMaster = false, bool customerIDs = false)
    {
        // The Bulk Challan licence offers the customer-ID box, and with it the ReferenceNo column
        Access[] granted = customerIDs ? new[] { Access.Form26Q, Access.BulkChallan } : new[] { Access.Form26Q };
        return Upload(site, 2, granted, Workbook26(customerIDs), onlyMaster, customerIDs);
    }

    /// <summary>
    /// A 26Q workbook: challan 1 (194C) for two deductions of deductee 1, challan 2 (194J) for one of deductee 2;
    /// with customer IDs, in the layout with the ReferenceNo column; the first deductionRows deductions alone if asked
    /// </summary>
    internal static byte[] Workbook26(bool customerIDs = false, int deductionRows = 3)
    {
        object[][] deductions =
        {
            Form26ColumnList.ColumnNames,
            new object[] { "" },
            Deductee(1, 1, "C1", "M/s", "ALPHA TRADERS", "AAAFA1234B", "02").Concat(new object[] { "194C", null, 10000, Paid, 1, 100, null, null, null, null, Deducted, null, null, null, null, 1 }).ToArray(),
            Deductee(2, 1, "C1", "M/s", "ALPHA TRADERS", "AAAFA1234B", "02").Concat(new object[] { "194C", null, 5000, Paid, 1, 50, null, null, null, null, Deducted, null, null, null, null, 1 }).ToArray(),
            Deductee(3, 2, "C2", "Mr", "BETA KUMAR", "ABCPB1234C", "01").Concat(new object[] { "194J", null, 20000, Paid, 10, 2000, null, null, null, null, Deducted, null, null, null, null, 2 }).ToArray()
        };
        deductions = deductions.Take(2 + deductionRows).ToArray();
        if (!customerIDs)
            deductions = deductions.Select(row => row.Where((cell, i) => i != 2).ToArray()).ToArray();
        object[][] challans =
        {
            Form26ColumnList.ChallanColumnNames,
            new object[] { "" },
            Challan(1, "194C", 150, 0),
            Challan(2, "194J", 2000, 0)
        };
        return Workbook.Xls(deductions, challans);
    }

    /// <summary>Uploads the 27Q workbook</summary>
    static string Import27(SiteHost site, string country) => Upload(site, 3, new[] { Access.Form27Q }, Workbook27(country), false, false);

    /// <summary>
    /// A 27Q workbook: challans 1 and 2 (195) for two deductions of deductee 1 (the first in country), and one
    /// deduction of deductee 2 without tax, under a non-deduction reason; the first deductionRows deductions alone if asked
    /// </summary>
    internal static byte[] Workbook27(string country, int deductionRows = 3)
    {
        string[] headers = Form27ColumnList.ColumnNames.Where(name => name != "ReferenceNo").ToArray();
        object[][] deductions =
        {
            headers,
            new object[] { "" },
            Deductee(1, 1, null, "M/s", "GAMMA LIMITED", "AABCG1234D", "02").Concat(new object[] { "195", null, 10000, Paid, 10, 1000, null, null, 4, 40, Deducted, null, null, null, "N", "DTAA", null, "ROYALTY", country, 1 }).ToArray(),
            Deductee(2, 1, null, "M/s", "GAMMA LIMITED", "AABCG1234D", "02").Concat(new object[] { "195", null, 5000, Paid, 10, 500, null, null, 4, 20, Deducted, null, null, null, "N", "DTAA", null, "ROYALTY", "UNITED KINGDOM", 2 }).ToArray(),
            Deductee(3, 2, null, "M/s", "DELTA GMBH", "AABCD1234E", "02").Concat(new object[] { "195", null, 7000, Paid, null, null, null, null, null, null, null, null, "NIL RATE CERTIFICATE", "CERT1234", "N", "DTAA", null, "DIVIDEND", "GERMANY", null }).ToArray()
        };
        deductions = deductions.Take(2 + deductionRows).ToArray();
        object[][] challans =
        {
            Form27ColumnList.ChallanColumnNames,
            new object[] { "" },
            Challan(1, "195", 1000, 40),
            Challan(2, "195", 500, 20)
        };
        return Workbook.Xls(deductions, challans);
    }

    /// <summary>
    /// Opens the page for branch 1 (with its deductor for the form in quarter 1) under a licence granting the given
    /// features, and uploads the workbook for the form and quarter 1, with "Only Master" or the customer-ID box ticked if asked
    /// </summary>
    internal static string Upload(SiteHost site, int formID, Access[] granted, byte[] workbook, bool onlyMaster, bool customerIDs)
    {
        var changes = new Dictionary<string, string> { ["cmbForm"] = formID.ToString(), ["cmbQuarter"] = "1" };
        if (onlyMaster)
            changes["chkMaster"] = "on";
        if (customerIDs)
            changes["chkCustID"] = "on";
        return Open(site, formID, 1, granted).Upload("uploadfile", "deductions.xls", workbook, "btnImport", changes);
    }
}
