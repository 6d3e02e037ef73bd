using System;
using Jalsano.WebLicense;
using Xunit;
using static SiteData;

/// <summary>
/// Job 8: a workbook whose challan sheet is not laid out as its form's template is refused, for each form.
/// </summary>
public class ChallanTemplateTests
{
    [Theory]
    [InlineData(1, Access.Form24Q, "Form24")]
    [InlineData(2, Access.Form26Q, "Form26")]
    [InlineData(3, Access.Form27Q, "Form27")]
    [InlineData(4, Access.Form27EQ, "Form27E")]
    public void RefusesAChallanSheetWithTwoHeadersSwappedAndSavesNothing(int formID, Access form, string template)
    {
        byte[] workbook = new[] { Workbook.Form24(1000), Form26And27ImportTests.Workbook26(), Form26And27ImportTests.Workbook27("UNITED KINGDOM"),
                                  Form27EImportTests.Workbook27E(new DateTime(2019, 5, 5)) }[formID - 1];
        using (var site = new SiteHost())
        {
            string html = Form26And27ImportTests.Upload(site, formID, new[] { form }, Workbook.SwapChallanHeaders(workbook, "Income Tax", "Surcharge"), false, false);

            Assert.Equal(new[] { "Invalid " + template + " template uploaded." }, Alerts(html));
            Assert.Equal(new object[] { 0L, 0L, 0L }, Column(site, "SELECT COUNT(*) FROM CHALLANDETAIL UNION ALL SELECT COUNT(*) FROM DEDUCTEE UNION ALL SELECT COUNT(*) FROM DEDUCTIONDETAIL"));
        }
    }
}
