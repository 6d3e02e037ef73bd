using System;
using System.Collections.Generic;
using System.Linq;
using Jalsano.TDS.BusinessObjects;
using Jalsano.WebLicense;
using Xunit;
using static SiteData;

/// <summary>
/// Job 6: salary details imported through the page: employees, their salary and their Chapter VI-A,
/// section 16 and section 10 rows.
/// </summary>
public class SalaryImportTests
{
    /// <summary>Column of "Other Income", which the current template leaves out (the later columns move one to the left).</summary>
    const int OtherIncome = 92;

    [Fact]
    public void ImportsEmployeesWithTheirSalaryAndSectionsAndUpdatesThemOnTheNextImport()
    {
        using (var site = new SiteHost())
        {
            Browser browser = Open(site, 1, 4, Access.Form24Q);

            string html = Import(browser, Sheet(Ravi(), Sita(300000)));
            Assert.Equal(new[] { "Data imported successfully." }, Alerts(html));

            Assert.Equal(new object[] { "RAVI KUMAR", "SITA DEVI" },
                Column(site, "SELECT NAME FROM DEDUCTEEVIEW WHERE BRANCHID = 1 ORDER BY SERIALNO"));
            Assert.Equal(new object[] { 1L, 2L }, Column(site, "SELECT SerialNumber FROM EMPLOYEE ORDER BY SerialNumber"));
            Assert.Equal(new object[] { 900000.0, 300000.0 }, Salaries(site));
            Assert.Equal(new object[] { "3:150000" }, Column(site, "SELECT C.SalarySectionID || ':' || CAST(C.DeductibleAmount AS INTEGER) FROM CHAPTERVIADETAIL C"));
            Assert.Equal(new object[] { "2:2500", "24:50000" }, Column(site, "SELECT S.SalarySectionId || ':' || CAST(S.Amount AS INTEGER) FROM SECTION16DETAIL S ORDER BY S.SalarySectionId"));
            Assert.Equal(new object[] { "35:60000:HRA" }, Column(site, "SELECT S.SalarySectionId || ':' || CAST(S.Amount AS INTEGER) || ':' || S.Remarks FROM SECTION10DETAIL S"));
            // The sections belong to Ravi's salary
            Assert.Equal(new object[] { 900000.0, 900000.0, 900000.0, 900000.0 }, Column(site,
                "SELECT D.GrossSalary FROM SALARYDETAIL D JOIN (SELECT SalaryDetailID FROM CHAPTERVIADETAIL UNION ALL SELECT SalaryDetailID FROM SECTION16DETAIL"
                + " UNION ALL SELECT SalaryDetailID FROM SECTION10DETAIL) S ON S.SalaryDetailID = D.SALARYDETAILID"));

            browser.Get("/Forms/Import.aspx");
            html = Import(browser, Sheet(Ravi(), Sita(320000)));
            Assert.Equal(new[] { "Data imported successfully." }, Alerts(html));

            Assert.Equal(new object[] { 900000.0, 320000.0 }, Salaries(site));
            Assert.Equal(2L, Column(site, "SELECT COUNT(*) FROM DEDUCTEE").Single());
            Assert.Equal(2L, Column(site, "SELECT COUNT(*) FROM EMPLOYEE").Single());
            Assert.Equal(1L, Column(site, "SELECT COUNT(*) FROM CHAPTERVIADETAIL").Single());
            Assert.Equal(2L, Column(site, "SELECT COUNT(*) FROM SECTION16DETAIL").Single());
            Assert.Equal(1L, Column(site, "SELECT COUNT(*) FROM SECTION10DETAIL").Single());
        }
    }

    [Fact]
    public void ListsAnEmploymentEndingBeforeItBegins()
    {
        using (var site = new SiteHost())
        {
            Browser browser = Open(site, 1, 4, Access.Form24Q);
            object[] row = Sita(300000);
            row[7] = new DateTime(2019, 12, 12);
            row[8] = new DateTime(2019, 11, 11);

            string html = Import(browser, Sheet(Ravi(), row));

            Assert.Contains("Invalid data found in uploaded file", html);
            string errors = ErrorList(site);
            Assert.Contains("To date should be greater than from date", errors);
            Assert.Contains("Employment To", errors);
            Assert.Empty(Column(site, "SELECT SALARYDETAILID FROM SALARYDETAIL"));
        }
    }

    [Fact]
    public void WithCustomerIDsTickedANewEmployeeTakesNoneOfTheTaxOfAnEmployeeWithoutSerialNumber()
    {
        using (var site = new SiteHost())
        {
            // The Bulk Challan licence offers the customer-ID box
            Browser browser = Open(site, 1, 4, Access.Form24Q, Access.BulkChallan);
            // An employee known by reference number alone, with tax deducted
            Rows(site, "INSERT INTO DEDUCTEE (DEDUCTEEID, BranchID, DeducteeName, PAN, ReferenceNumber) VALUES (9, 1, 'RAVI KUMAR', 'ABCPK1234A', 'E1');"
                       + " INSERT INTO EMPLOYEE (DeducteeID) VALUES (9); INSERT INTO DEDUCTIONDETAIL (FormID, DeducteeID, TaxAmount) VALUES (1, 9, 54080)");
            object[] sita = Sita(300000);
            sita[0] = "E2";

            Assert.Equal(new[] { "Data imported successfully." }, Alerts(Import(browser, Sheet(sita), true)));

            Assert.Equal(new object[] { 0.0 }, Column(site, "SELECT S.TotalTDS FROM SALARYDETAIL S JOIN DEDUCTEE D ON D.DEDUCTEEID = S.DeducteeID WHERE D.ReferenceNumber = 'E2'"));
        }
    }

    [Fact]
    public void ChecksTheSuperannuationFundAndThePerquisitesOfARow()
    {
        using (var site = new SiteHost())
        {
            Browser browser = Open(site, 1, 4, Access.Form24Q);
            // Perquisites with paise: 100.10 + 200.20 is 300.30, though not in binary floating point
            object[] perquisites = Employee(2, "SITA DEVI", "ABCPD5678B", "Female",
                (18, 300000), (20, 300.30), (81, 300300.30), (86, 300300.30), (93, 300300), (167, 300300), (168, 2515),
                (187, 100.10), (188, 200.20));
            // A superannuation fund repaid at a decimal rate, without its name and dates
            object[] superannuation = Ravi();
            superannuation[212] = 50000;
            superannuation[213] = 10.5;
            superannuation[214] = 5250;

            string html = Import(browser, Sheet(superannuation, perquisites));

            Assert.Contains("Invalid data found in uploaded file", html);
            string errors = ErrorList(site);
            Assert.Contains("Specify Name of the superannuation fund", errors);
            Assert.Contains("Specify Contribution From Date", errors);
            Assert.DoesNotContain("Amount is mismatching", errors);
        }
    }

    [Fact]
    public void ListsTwoEmployeesGivenOneReferenceNumber()
    {
        using (var site = new SiteHost())
        {
            // The Bulk Challan licence offers the customer-ID box; Asha takes Ravi's reference number, with Sita between them
            Browser browser = Open(site, 1, 4, Access.Form24Q, Access.BulkChallan);
            object[] ravi = Ravi(), sita = Sita(300000), asha = Sita(300000);
            ravi[0] = asha[0] = "E1";
            sita[0] = "E2";
            asha[2] = "ASHA RAO";
            asha[3] = "ABCPR9012C";

            string html = Import(browser, Sheet(ravi, sita, asha), customerIDs: true);

            Assert.Contains("Invalid data found in uploaded file", html);
            string errors = ErrorList(site);
            Assert.Contains("Name Mismatch Found", errors);
            Assert.Contains("PAN Mismatch Found", errors);
            Assert.Empty(Column(site, "SELECT SALARYDETAILID FROM SALARYDETAIL"));
        }
    }

    /// <summary>Uploads the workbook as salary details of Form 24Q, quarter 4, with the customer-ID box ticked if asked, and presses Import.</summary>
    static string Import(Browser browser, byte[] xls, bool customerIDs = false)
    {
        var fields = new Dictionary<string, string>
        {
            ["ImportType"] = "rdbSalaryImport",
            ["cmbForm"] = "1",
            ["cmbQuarter"] = "4",
        };
        if (customerIDs)
            fields["chkCustID"] = "on";
        return browser.Upload("uploadfile", "salary.xls", xls, "btnImport", fields);
    }

    /// <summary>
    /// The salary workbook in the current template's layout: three header rows (row 1 the column
    /// headers, ending in "Tax Deducted"), then the employees.
    /// </summary>
    static byte[] Sheet(params object[][] employees)
    {
        var rows = new List<object[]>
        {
            new object[] { "Salary Details" },
            SalaryDetailColumnList.ColumnNames.Where((name, index) => index != OtherIncome).ToArray<object>(),
            new object[] { "Amounts in rupees" },
        };
        rows.AddRange(employees.Select(row => row.Where((cell, index) => index != OtherIncome).ToArray()));
        return Workbook.Xls(rows.ToArray());
    }

    /// <summary>
    /// An employee row by template column (as SalaryDetailColumnList numbers them); amounts not
    /// given are blank.
    /// </summary>
    static object[] Employee(int serialNo, string name, string pan, string gender, params (int Column, object Value)[] amounts)
    {
        object[] row = new object[SalaryDetailColumnList.ColumnNames.Length];
        row[0] = serialNo;
        row[1] = gender == "Male" ? "Mr" : "Ms";
        row[2] = name;
        row[3] = pan;
        row[4] = "Manager";
        row[5] = gender;
        row[7] = new DateTime(2019, 4, 1);
        row[8] = new DateTime(2020, 3, 31);
        row[9] = "12";
        row[13] = "MUMBAI";
        row[14] = "MAHARASHTRA";
        row[15] = "400001";
        foreach (var amount in amounts)
        {
            row[amount.Column] = amount.Value;
        }
        return row;
    }

    /// <summary>
    /// Ravi: 900000 gross, standard deduction and professional tax (section 16), house rent
    /// allowance (section 10) and 80C (Chapter VI-A).
    /// </summary>
    static object[] Ravi()
    {
        return Employee(1, "RAVI KUMAR", "ABCPK1234A", "Male",
            (18, 800000), (19, 100000), (21, "10(13A)"), (22, 60000), (23, "HRA"), (81, 900000),
            (82, 50000), (84, 2500), (85, 52500), (86, 847500), (93, 847500),
            (94, "80C"), (95, 150000), (96, 150000), (166, 150000), (167, 697500),
            (168, 52000), (170, 2080), (171, 54080), (177, 54080));
    }

    /// <summary>Sita: the basic salary alone, taxed below the 87A rebate.</summary>
    static object[] Sita(int basic)
    {
        return Employee(2, "SITA DEVI", "ABCPD5678B", "Female",
            (18, basic), (81, basic), (86, basic), (93, basic), (167, basic), (168, (basic - 250000) / 20));
    }

    /// <summary>The gross salaries stored, by employee serial number.</summary>
    static object[] Salaries(SiteHost site)
    {
        return Column(site, "SELECT S.GrossSalary FROM SALARYDETAIL S JOIN DEDUCTEEVIEW D ON D.DEDUCTEEID = S.DeducteeID ORDER BY D.SERIALNO");
    }
}
