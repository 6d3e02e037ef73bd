/*
 * Exercises the data layer directly, without hosting the site. Each test instance points the
 * static Database at its own temporary file and at the site's schema script. It fills tables
 * through DB.BulkInsert with DataTables built by Table, then reads them back through
 * Database.Query and the facades. The tests cover how BulkInsert matches column names and assigns
 * keys, that a failed insert leaves nothing behind, and which column names the facades' reads
 * return. They also cover deleting by branch, form and quarter, and the import-status history.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Jalsano.TDS.BusinessLayer;
using Jalsano.TDS.BusinessLayer.Facade;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.DataLayer.DataObjects;
using Xunit;

/// <summary>
/// The rules the import jobs rest on, through DB and the facades against a temp database made
/// from the site's App_Data/schema.sql.
/// </summary>
public class DatabaseTests : IDisposable
{
    /// <summary>
    /// xUnit constructs the class once per test, so every test gets its own GUID-named file and
    /// starts from an empty database; Dispose deletes the file.
    /// </summary>
    private readonly string file = Path.Combine(Path.GetTempPath(), "tds-test-" + Guid.NewGuid().ToString("N") + ".db");

    public DatabaseTests()
    {
        // Database holds these as static settings, so every later call through DB and the facades
        // in this test uses this file, with tables laid out as the site's schema script makes
        // them.
        Database.SchemaFile = Path.Combine(SiteHost.Site, "App_Data", "schema.sql");
        Database.ConnectionString = "Data Source=" + file;
    }

    public void Dispose()
    {
        // File.Delete does not throw when the file was never created, for example when a test
        // fails before its first query.
        File.Delete(file);
    }

    /// <summary>
    /// A table with the given columns and rows.
    /// </summary>
    private static DataTable Table(string[] columns, params object[][] rows)
    {
        DataTable table = new DataTable();
        for (int i = 0; i < columns.Length; i++)
        {
            // Each column's type comes from its first non-null value, so CODE in { "B01" }, { null
            // } becomes string; a column holding only nulls falls back to string.
            object sample = rows.Select(row => row[i]).FirstOrDefault(value => value != null);
            table.Columns.Add(columns[i], sample == null ? typeof(string) : sample.GetType());
        }
        foreach (object[] row in rows)
        {
            // Nulls are turned into DBNull.Value, which is how a DataTable holds a missing value;
            // the null CODE in the failing-insert test arrives this way.
            table.Rows.Add(row.Select(value => value ?? DBNull.Value).ToArray());
        }
        return table;
    }

    /// <summary>
    /// The rows of a table.
    /// </summary>
    private static IEnumerable<DataRow> Rows(DataTable table)
    {
        return table.Rows.Cast<DataRow>();
    }

    [Fact]
    public void BulkInsertMapsColumnsByNameAndTheDatabaseAssignsKeys()
    {
        // The names differ in case from the schema's (deducteeid, panREFERENCE) and both keys are
        // -1, so the reads below show that names are matched regardless of case and that the
        // database assigns keys 1 and 2 in row order.
        DataTable deductees = Table(new[] { "deducteeid", "branchid", "DeducteeName", "pan", "panREFERENCE" },
                                    new object[] { -1, 1, "ASHA RAO", "ABCPR1234K", "" },
                                    new object[] { -1, 1, "VIJAY SHAH", "PANNOTAVBL", "NOPAN00001" });

        Assert.True(DB.BulkInsert(deductees, "DEDUCTEE"));

        DataTable rows = Database.Query("SELECT DEDUCTEEID, BRANCHID, DEDUCTEENAME, PAN, PANREFERENCE FROM DEDUCTEE ORDER BY DEDUCTEEID");
        Assert.Equal(new[] { 1, 2 }, Rows(rows).Select(row => (int)row["DEDUCTEEID"]));
        Assert.Equal("VIJAY SHAH", rows.Rows[1]["DEDUCTEENAME"]);
        Assert.Equal("NOPAN00001", rows.Rows[1]["PANREFERENCE"]);
        // With NOPAN00001 stored for branch 1, the facade offers NOPAN00002 as the next PAN
        // reference.
        Assert.Equal("NOPAN00002", new DeducteeFacade().GetMaxPanReference(1, false));
    }

    [Fact]
    public void AFailingBulkInsertWritesNothingAndReturnsFalse()
    {
        // The second row breaks COMPANYBRANCH's NOT NULL on CODE, after the first went in.
        DataTable branches = Table(new[] { "CODE", "NAME" }, new object[] { "B01", "Head office" }, new object[] { null, "Second" });
        // NOSUCHCOLUMN matches no DEDUCTEE column, and the insert is refused rather than the extra
        // column being dropped.
        DataTable unknownColumn = Table(new[] { "BRANCHID", "NOSUCHCOLUMN" }, new object[] { 1, 2 });

        Assert.False(DB.BulkInsert(branches, "COMPANYBRANCH"));
        Assert.False(DB.BulkInsert(unknownColumn, "DEDUCTEE"));

        // Both tables are empty, so the first branch row, which had gone in before the failing
        // one, was undone along with it.
        Assert.Equal(0, Database.Query("SELECT * FROM COMPANYBRANCH").Rows.Count);
        Assert.Equal(0, Database.Query("SELECT * FROM DEDUCTEE").Rows.Count);
    }

    [Fact]
    public void ReadBackGivesTheNamesThePageReadsForEveryInsertLayout()
    {
        // Form 24Q deductee with its employee row (Import.Records), salary employee (Import.SalaryDetails), 26Q deductee with its non-employee row (Import.DeducteesAndDeductions)
        Assert.True(DB.BulkInsert(Table(new[] { "m_BranchId", "m_FormId", "m_Name", "m_PAN", "m_PANReference", "m_ReferenceNo", "m_SerialNumber" },
                                        new object[] { 1, 1, "ASHA RAO", "ABCPR1234K", null, "C1", 7 }), "DEDUCTEE"));
        Assert.True(DB.BulkInsert(Table(new[] { "EmployeeSerNo", "LinkDeducteeID", "EmpDetailDeducteeID" }, new object[] { 7, -1, 1 }), "EMPLOYEE"));
        Assert.True(DB.BulkInsert(Table(new[] { "DeducteeID", "BranchID", "DeducteeName", "PAN", "PANReference", "ReferenceNumber" },
                                        new object[] { -1, 1, "VIJAY SHAH", "PANNOTAVBL", "NOPAN00001", "C2" }), "DEDUCTEE"));
        Assert.True(DB.BulkInsert(Table(new[] { "SerialNumber", "EmployeeID", "DeducteeID" }, new object[] { 8, -1, 2 }), "EMPLOYEE"));
        Assert.True(DB.BulkInsert(Table(new[] { "BRANCHID", "SERIALNO", "DEDUCTEENAME", "PAN" }, new object[] { 1, 100, "KAPOOR TRADERS", "AAAFK1234C" }), "DEDUCTEE"));
        Assert.True(DB.BulkInsert(Table(new[] { "DEDUCTEENAME", "BRANCHID", "DEDUCTEEID" }, new object[] { 21, -1, 3 }), "NONEMPLOYEE"));

        // Deductee 1 gets serial 7 and deductee 2 gets serial 8, although deductee 2's own row
        // carried no serial and only its EMPLOYEE row did.
        DataTable form24 = new ImportExportFacade().GetExistingDeducteeDetail(1, 1, 1);
        Assert.Equal(new[] { "1 7 C1 ASHA RAO ABCPR1234K", "2 8 C2 VIJAY SHAH PANNOTAVBL" },
                     Rows(form24).Select(row => (int)row["DEDUCTEEID"] + " " + (int)row["SERIALNO"] + " "
                                                         + (string)row["REFERENCENO"] + " " + (string)row["NAME"] + " " + (string)row["PAN"]));
        // The 26Q deductee reads back with SERIALNO 21, the value given under DEDUCTEENAME in its
        // NONEMPLOYEE row, not the 100 given on the deductee row.
        DataTable form26 = new ImportExportFacade().GetExistingDeducteeDetail(1, 2, 1);
        Assert.Equal("3 21 KAPOOR TRADERS", Rows(form26).Select(row => (int)row["DEDUCTEEID"] + " " + (int)row["SERIALNO"] + " " + (string)row["NAME"]).Single());
        // GetDeducteeID takes a comma-separated list of PANs; only PANNOTAVBL is stored, so a
        // single row comes back, deductee 2 with its reference.
        DataTable byPan = new ImportFVUFacade().GetDeducteeID(1, false, "PANNOTAVBL,XYZ");
        Assert.Equal("2 NOPAN00001", Rows(byPan).Select(row => (int)row["DEDUCTEEID"] + " " + (string)row["PANREFERENCE"]).Single());
        // A PAN reference that was never given reads back as an empty string rather than DBNull.
        Assert.Equal("", Rows(new ImportFVUFacade().GetDeducteeDetail(1, false, false)).First()["PANREFERENCE"]);

        // Deductions by three layouts (Import.Form27DeductionList, Import.Form24DeductionListVB, Import.Form24DeductionList) and a challan (Import.Records)
        Assert.True(DB.BulkInsert(Table(new[] { "DeductionSerialNo", "Quarter", "BranchID", "FormID", "DeducteeID", "TaxAmount", "SerialNo" },
                                        new object[] { 5, 1, 1, 1, 1, 100m, 5 }), "DEDUCTIONDETAIL"));
        Assert.True(DB.BulkInsert(Table(new[] { "DEDUCTIONSERIALNO", "ERETURNID", "QUARTER", "BRANCHID", "FORMID", "DEDUCTEEID", "INCOMETAXAMOUNT", "SURCHARGE", "CESSAMOUNT" },
                                        new object[] { 6, -1, 1, 1, 1, 1, 200m, 0m, 8m }), "DEDUCTIONDETAIL"));
        Assert.True(DB.BulkInsert(Table(new[] { "SERIALNO", "DEDUCTIONID", "Quarter", "BRANCHID", "FORMID", "DEDUCTEEID" },
                                        new object[] { 9, -1, 1, 1, 1, 2 }), "DEDUCTIONDETAIL"));
        Assert.True(DB.BulkInsert(Table(new[] { "m_ChallanSerialNumber", "BranchId", "m_ChallanID", "m_Quarter", "m_Form" }, new object[] { 3, 1, -1, 1, 1 }), "CHALLANDETAIL"));

        DataTable deductions = new ImportExportFacade().GetExistingDeductionDetail(1, 1, 1);
        // Deduction keys 1 to 3 follow insert order even though the third was given DEDUCTIONID
        // -1, and ERETURNID reads 0 whether it was left out or given as -1.
        Assert.Equal(new[] { "5 1 0", "6 2 0", "9 3 0" },
                     Rows(deductions).Select(row => (int)row["SERIALNO"] + " " + (int)row["DEDUCTIONID"] + " " + (int)row["ERETURNID"]));
        DataTable challans = new ImportExportFacade().GetChallanDetail(1, 1, 1);
        Assert.Equal("3 1 0", Rows(challans).Select(row => (int)row["SERIALNO"] + " " + (int)row["CHALLANID"] + " " + (int)row["ERETURNID"]).Single());
        // 308 sums the amounts inserted above: TaxAmount 100 on the first deduction, plus 200
        // income tax, 0 surcharge and 8 cess on the second; the third carries no amounts.
        Assert.Equal(308, new SalaryDetailsFacade().GetTDSDetails(1, 1, false).TaxDeducted);
    }

    [Fact]
    public void DeleteExistingRecordsRemovesOnlyThatBranchFormAndQuarter()
    {
        // (branch, form, quarter): the one to delete, then another quarter, another branch and another form
        int[][] keys = { new[] { 1, 1, 1 }, new[] { 1, 1, 2 }, new[] { 2, 1, 1 }, new[] { 1, 2, 1 } };
        foreach (int[] key in keys)
        {
            // Each key gets one challan and one deduction, both with serial 1; the
            // database-assigned IDs are then read back to build the DEDCHALINK row joining them.
            Assert.True(DB.BulkInsert(Table(new[] { "m_ChallanSerialNumber", "BranchId", "m_Quarter", "m_Form" }, new object[] { 1, key[0], key[2], key[1] }), "CHALLANDETAIL"));
            Assert.True(DB.BulkInsert(Table(new[] { "SERIALNO", "BRANCHID", "FORMID", "Quarter" }, new object[] { 1, key[0], key[1], key[2] }), "DEDUCTIONDETAIL"));
            int deductionID = (int)new ImportExportFacade().GetExistingDeductionDetail(key[0], key[1], key[2]).Rows[0]["DEDUCTIONID"];
            int challanID = (int)new ImportExportFacade().GetChallanDetail(key[0], key[1], key[2]).Rows[0]["CHALLANID"];
            Assert.True(DB.BulkInsert(Table(new[] { "DedChalinkID", "DeductionID", "ChallanID", "BranchID" }, new object[] { -1, deductionID, challanID, key[0] }), "DEDCHALINK"));
        }
        // Before the delete, exactly one deduction of (1, 1, 1) is linked.
        Assert.Single(new ImportExportFacade().GetLinkedDeductions(1, 1, 1));

        new ImportExportFacade().DeleteExistingRecords(1, 1, 1);

        Assert.Equal(0, new ImportExportFacade().GetExistingDeductionDetail(1, 1, 1).Rows.Count);
        Assert.Equal(0, new ImportExportFacade().GetChallanDetail(1, 1, 1).Rows.Count);
        Assert.Empty(new ImportExportFacade().GetLinkedDeductions(1, 1, 1));
        foreach (int[] key in keys.Skip(1))
        {
            Assert.Equal(1, new ImportExportFacade().GetExistingDeductionDetail(key[0], key[1], key[2]).Rows.Count);
            Assert.Equal(1, new ImportExportFacade().GetChallanDetail(key[0], key[1], key[2]).Rows.Count);
            Assert.Single(new ImportExportFacade().GetLinkedChallans(key[0], key[1], key[2]));
        }
        // Three of the four links remain, one for each other key, so the delete took only the link
        // of the records it removed.
        Assert.Equal(3, Database.Query("SELECT * FROM DEDCHALINK").Rows.Count);
    }

    [Fact]
    public void GetCurImportDetailsReturnsTheBranchsLatestStatus()
    {
        ImportExportFacade facade = new ImportExportFacade();
        // No status has been saved for branch 1 yet, so the facade returns null.
        Assert.Null(facade.GetCurImportDetails(1));

        facade.SaveImportStatusDetail(new ImportStatus { BranchID = 1, MonthId = 1, IsRequestActive = true, QueueId = "10", CurStatus = Status.Imported, ImportedDate = new DateTime(2019, 7, 1) });
        // Clearing branch 1's active request is why the first IMPORTSTATUS row reads 0 at the end,
        // while the two rows saved after it keep 1.
        facade.UpdateCurReqForNew(1);
        facade.SaveImportStatusDetail(new ImportStatus { BranchID = 1, MonthId = 2, IsRequestActive = true, QueueId = "11", CurStatus = Status.Queued });
        facade.SaveImportStatusDetail(new ImportStatus { BranchID = 2, MonthId = 3, IsRequestActive = true, QueueId = "12", CurStatus = Status.Failed });

        // Branch 1's latest status is the second row it saved (month 2, queue 11); branch 2's row,
        // saved afterwards, does not affect it.
        ImportStatus latest = facade.GetCurImportDetails(1);
        Assert.Equal(Status.Queued, latest.CurStatus);
        Assert.Equal(2, latest.MonthId);
        Assert.Equal("11", latest.QueueId);
        Assert.True(latest.IsRequestActive);
        Assert.Equal(Status.Failed, facade.GetCurImportDetails(2).CurStatus);
        Assert.Equal(new[] { 0, 1, 1 }, Rows(Database.Query("SELECT ISREQUESTACTIVE FROM IMPORTSTATUS ORDER BY IMPORTSTATUSID")).Select(row => (int)row["ISREQUESTACTIVE"]));
    }
}
