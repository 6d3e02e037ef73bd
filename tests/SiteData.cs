using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Jalsano.WebLicense;
using Mono.Data.Sqlite;

/// <summary>
/// What the job tests share on the hosted site: its database (App_Data/tds.db of the copy, made from its schema when
/// missing, through Mono.Data.Sqlite and not the site's own data layer), branch 1 with its deductor, the page opened
/// under a licence, a Form 24Q import, and the alerts the page raised.
/// </summary>
public static class SiteData
{
    /// <summary>Runs SQL (values as @p0, @p1, ...) on the site's database; the rows it gives, each as its values joined by spaces.</summary>
    public static string[] Rows(SiteHost site, string sql, params object[] values) => Run(site, sql, values, reader =>
    {
        var table = new DataTable();
        table.Load(reader);
        return table.Rows.Cast<DataRow>().Select(row => string.Join(" ", row.ItemArray.Select(value => Convert.ToString(value)))).ToArray();
    });

    /// <summary>The first column of the rows a query gives on the site's database.</summary>
    public static object[] Column(SiteHost site, string sql) => Run(site, sql, new object[0], reader =>
    {
        var values = new List<object>();
        while (reader.Read())
            values.Add(reader.GetValue(0));
        return values.ToArray();
    });

    static T Run<T>(SiteHost site, string sql, object[] values, Func<SqliteDataReader, T> read)
    {
        string file = Path.Combine(site.Root, "App_Data", "tds.db");
        bool create = !File.Exists(file);
        using (var connection = new SqliteConnection("Data Source=" + file))
        {
            connection.Open();
            if (create)
                using (var schema = new SqliteCommand(File.ReadAllText(Path.Combine(site.Root, "App_Data", "schema.sql")), connection))
                    schema.ExecuteNonQuery();
            using (var command = new SqliteCommand(sql, connection))
            {
                for (int i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                using (SqliteDataReader reader = command.ExecuteReader())
                    return read(reader);
            }
        }
    }

    /// <summary>Branch 1 (code HO) with its deductor for the form and quarter.</summary>
    public static void Seed(SiteHost site, int form, int quarter)
    {
        Rows(site, "INSERT OR IGNORE INTO COMPANYBRANCH (BRANCHID, CODE, NAME) VALUES (1, 'HO', 'Head office')");
        Rows(site, "INSERT INTO DEDUCTOR (BRANCHID, FORMID, QUARTER, NAME, TAN, PAN, STATUSID, DEDUCTORTYPEID)"
                   + " VALUES (1, @p0, @p1, 'ACME INDUSTRIES LTD', 'MUMA12345B', 'AAACA1234F', 1, 9)", form, quarter);
    }

    /// <summary>A stored deduction of branch 1 for the form and quarter 1, of the serial number and section, paid in two parts (linked to two challans).</summary>
    public static void PartPaid(SiteHost site, int form, int serialNo, string section)
    {
        Rows(site, "INSERT INTO DEDUCTIONDETAIL (BranchID, FormID, Quarter, DeductionSerialNo, SectionID)"
                   + " SELECT 1, @p0, 1, @p1, SECTIONID FROM TAXSECTION WHERE FORMTYPE = @p0 AND SECTIONNAME = @p2", form, serialNo, section);
        Rows(site, "INSERT INTO DEDCHALINK (DeductionID, ChallanID, BranchID) SELECT MAX(DEDUCTIONID), 1, 1 FROM DEDUCTIONDETAIL UNION ALL SELECT MAX(DEDUCTIONID), 2, 1 FROM DEDUCTIONDETAIL");
    }

    /// <summary>Branch 1 with its deductor for the form and quarter, a licence granting the features for 2019, and the page opened in a new browser.</summary>
    public static Browser Open(SiteHost site, int form, int quarter, params Access[] granted)
    {
        Seed(site, form, quarter);
        site.Remote.License((FinYear)2019, granted);
        Browser browser = site.Browser();
        browser.Get("/Forms/Import.aspx");
        return browser;
    }

    /// <summary>Opens the page, picks Form24Q and quarter 1, ticks the delete box if asked, uploads the workbook and presses Import; returns the page.</summary>
    public static string Import24(Browser browser, byte[] workbook, bool deleteExisting = false)
    {
        browser.Get("/Forms/Import.aspx");
        var fields = new Dictionary<string, string> { ["cmbForm"] = "1", ["cmbQuarter"] = "1" };
        if (deleteExisting)
            fields["chkDeleteRecords"] = "on";
        return browser.Upload("uploadfile", "form24.xls", workbook, "btnImport", fields);
    }

    /// <summary>The messages the page raised (its alerts, other than the one in the markup's ShowAlert function), as written in the script.</summary>
    public static string[] Alerts(string html) =>
        Regex.Matches(html, @"(?<!function ShowAlert\(\) \{\s*)alert\('((?:[^'\\]|\\.)*)'\)").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();

    /// <summary>The error list the page wrote for the rows in error (branch 1, 2019-20).</summary>
    public static string ErrorList(SiteHost site) =>
        File.ReadAllText(Path.Combine(site.Root, "UserFiles", "2019-20", "1", "ExcelImport", "ErrorList.html"));
}
