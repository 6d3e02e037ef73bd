/*
 * Opens the Excel Import page through a simulated browser and reads its drop-down lists to check
 * that the form list follows the licence granted to the site, while the quarter list is fixed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Jalsano.WebLicense;
using Xunit;

/// <summary>
/// Job 1: the Excel Import screen opens through the real page, offering the forms the licence grants.
/// </summary>
public class OpenScreenTests
{
    [Fact]
    public void OffersTheQuartersAndTheFormsTheLicenceGrants()
    {
        using (var site = new SiteHost())
        {
            string html = site.Browser().Get("/Forms/Import.aspx");
            Assert.Contains("Import / Export-> Excel Import", html);
            // With no licence granted yet, no forms are offered, though all four quarters still
            // are.
            Assert.Empty(Options(html, "cmbForm"));
            Assert.Equal(new[] { "1", "2", "3", "4" }, Options(html, "cmbQuarter"));

            // After a licence for two forms is granted, a fresh page load lists exactly those
            // forms.
            site.Remote.License((FinYear)2019, Access.Form24Q, Access.Form26Q);
            html = site.Browser().Get("/Forms/Import.aspx");
            Assert.Equal(new[] { "Form24Q", "Form26Q" }, Options(html, "cmbForm"));
        }
    }

    [Fact]
    public void ShowsOnlyMasterToASuperAdminOn26Q()
    {
        // The host starts with the super-admin setting on. The option appears only after a
        // postback selects form 2, not on the first load.
        using (var site = new SiteHost(("IsSuperAdmin", "true")))
        {
            site.Remote.License((FinYear)2019, Access.Form24Q, Access.Form26Q);
            Browser browser = site.Browser();
            Assert.DoesNotContain("Only Master", browser.Get("/Forms/Import.aspx"));
            Assert.Contains("Only Master", browser.PostBack("cmbForm", new Dictionary<string, string> { ["cmbForm"] = "2" }));
        }
    }

    /// <summary>The texts of the options of the list whose id ends in id.</summary>
    static string[] Options(string html, string id)
    {
        // The pattern matches a select whose id attribute ends in the given id. Singleline lets
        // the match span lines, and the lazy match stops at the list's own closing tag.
        Match list = Regex.Match(html, "<select[^>]*id=\"[^\"]*" + id + "\".*?</select>", RegexOptions.Singleline);
        Assert.True(list.Success, "no list " + id);
        return Regex.Matches(list.Value, "<option[^>]*>([^<]*)</option>").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
    }
}
