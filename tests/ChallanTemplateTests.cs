/*
 * Checks, for each of the four forms, that the import page refuses two broken workbooks with that
 * form's alert: one whose challan sheet has the Income Tax and Surcharge headers swapped, and one
 * with no challan sheet. It then checks that no challan, deductee or deduction row was stored by
 * either upload.
 */
using System;
using Jalsano.WebLicense;
using Xunit;
using static SiteData;

/// <summary>
/// Job 8: a workbook whose challan sheet is not laid out as its form's template, or is missing, is refused, for each form.
/// </summary>
public class ChallanTemplateTests
{
    [Theory]
    [InlineData(1, Access.Form24Q, "Invalid Form24 template uploaded.", "Invalid excel file")]
    [InlineData(2, Access.Form26Q, "Invalid Form26 template uploaded.", "Invalid excel")]
    [InlineData(3, Access.Form27Q, "Invalid Form27 template uploaded.", "Invalid excel")]
    [InlineData(4, Access.Form27EQ, "Invalid Form27E template uploaded.", "Invalid excel")]
    public void RefusesAChallanSheetWithTwoHeadersSwappedOrNoChallanSheetAndSavesNothing(int formID, Access form, string swapped, string missing)
    {
        // formID runs from 1 to 4 and picks its valid workbook by index formID - 1, so Form27Q (3)
        // takes the UNITED KINGDOM 27Q workbook and Form27EQ (4) the 27E one.
        byte[] workbook = new[] { Workbook.Form24(1000), Form26And27ImportTests.Workbook26(), Form26And27ImportTests.Workbook27("UNITED KINGDOM"),
                                  Form27EImportTests.Workbook27E(new DateTime(2019, 5, 5)) }[formID - 1];
        using (var site = new SiteHost())
        {
            string html = Form26And27ImportTests.Upload(site, formID, new[] { form }, Workbook.SwapChallanHeaders(workbook, "Income Tax", "Surcharge"), false, false);
            Assert.Equal(new[] { swapped }, Alerts(html));

            // The same site and form are reused, and Form 24Q is the one form whose missing-sheet
            // alert reads "Invalid excel file".
            html = Form26And27ImportTests.Upload(site, formID, new[] { form }, Workbook.WithoutChallanSheet(workbook), false, false);
            Assert.Equal(new[] { missing }, Alerts(html));
            Assert.Equal(new object[] { 0L, 0L, 0L }, Column(site, "SELECT COUNT(*) FROM CHALLANDETAIL UNION ALL SELECT COUNT(*) FROM DEDUCTEE UNION ALL SELECT COUNT(*) FROM DEDUCTIONDETAIL"));
        }
    }
}
