using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using Jalsano.TDS.BusinessObjects;
using Jalsano.WebLicense;
using Xunit;
using static SiteData;

/// <summary>
/// Job 10 (issue 9): with MSMQExImportName set, a valid Form 26Q upload of branch 1 (quarter 1) is sent to the private queue of
/// that name holding the fewest messages (the queue stand-in: a folder per queue, a file per message) instead of being
/// imported, and the page shows the status of the request on load and on each timer tick.
/// </summary>
public class QueueImportTests
{
    const string QueueName = @".\private$\eximport";

    [Fact]
    public void SendsTheRequestToTheEmptierQueueAndShowsItsStatus()
    {
        string queues = Queues("eximport1", "eximport2", "other");
        Send(Path.Combine(queues, "eximport1"), "an earlier request");
        using (var site = new SiteHost(("MSMQExImportName", QueueName), ("PrivateQueuesFolder", queues)))
        {
            Browser browser = Open(site, 2, 1, Access.Form26Q);
            byte[] workbook = Workbook26();
            string html = browser.Upload("uploadfile", "deductions.xls", workbook, "btnImport",
                                         new Dictionary<string, string> { ["cmbForm"] = "2", ["cmbQuarter"] = "1" });

            Assert.Contains("Importing request has been initiated.", html);
            Assert.Contains("Under Progress...", html);
            Assert.Single(Messages(queues, "eximport1"));
            Assert.Empty(Messages(queues, "other"));
            // file ^ branch ^ delete ^ form ^ quarter ^ ...: the saved upload, for branch 1, Form 26Q, quarter 1
            string[] request = Assert.Single(Messages(queues, "eximport2")).Value.Split('^');
            Assert.Equal(10, request.Length);
            Assert.Equal(workbook, File.ReadAllBytes(request[0]));
            Assert.Equal(new[] { "1", "False", "2", "1" }, request.Skip(1).Take(4));
            Assert.Empty(Rows(site, "SELECT * FROM DEDUCTIONDETAIL"));
            Assert.Equal(new[] { "1 1 " + Messages(queues, "eximport2")[0].Key },
                         Rows(site, "SELECT MONTHID, CURSTATUS, QUEUEID FROM IMPORTSTATUS WHERE BRANCHID = 1 AND ISREQUESTACTIVE = 1"));

            html = Tick(browser);
            Assert.Contains("Under Progress...", html);
            Assert.False(ImportEnabled(html));

            Rows(site, "UPDATE IMPORTSTATUS SET CURSTATUS = 2, IMPORTEDDATE = '2019-07-01 10:00:00'");
            html = Tick(browser);
            Assert.Contains("Import Successfull.", html);
            Assert.True(ImportEnabled(html));

            // The next request goes to the queue that now holds fewest (both hold one: the first of them)
            browser.Upload("uploadfile", "deductions.xls", workbook, "btnImport");
            Assert.Equal(2, Messages(queues, "eximport1").Count);
            Assert.Single(Messages(queues, "eximport2"));
        }
        Directory.Delete(queues, true);
    }

    [Fact]
    public void SaysNoQueuesFoundWhenNoQueueHasTheName()
    {
        string queues = Queues("other");
        using (var site = new SiteHost(("MSMQExImportName", QueueName), ("PrivateQueuesFolder", queues)))
        {
            string html = Open(site, 2, 1, Access.Form26Q).Upload("uploadfile", "deductions.xls", Workbook26(), "btnImport",
                                            new Dictionary<string, string> { ["cmbForm"] = "2", ["cmbQuarter"] = "1" });

            Assert.Contains("No Queues found.", html);
            Assert.Empty(Messages(queues, "other"));
            Assert.Empty(Rows(site, "SELECT * FROM IMPORTSTATUS"));
        }
        Directory.Delete(queues, true);
    }

    /// <summary>A new folder of queues, with a folder for each queue named.</summary>
    static string Queues(params string[] names)
    {
        string queues = Path.Combine(Path.GetTempPath(), "queues-" + Guid.NewGuid().ToString("N"));
        foreach (string name in names)
            Directory.CreateDirectory(Path.Combine(queues, name));
        return queues;
    }

    /// <summary>Puts a message in the queue folder as the stand-in keeps one: a file holding the serialized body.</summary>
    static void Send(string queue, string body)
    {
        using (FileStream stream = File.Create(Path.Combine(queue, "1.msg")))
            new BinaryFormatter().Serialize(stream, body);
    }

    /// <summary>The queue's messages, oldest first: each its number (the file name) and its body.</summary>
    static List<KeyValuePair<string, string>> Messages(string queues, string name)
    {
        return Directory.GetFiles(Path.Combine(queues, name), "*.msg").OrderBy(file => file).Select(file =>
        {
            using (FileStream stream = File.OpenRead(file))
                return new KeyValuePair<string, string>(Path.GetFileNameWithoutExtension(file), (string)new BinaryFormatter().Deserialize(stream));
        }).ToList();
    }

    /// <summary>A valid Form 26Q workbook: one deduction under section 194C and its challan.</summary>
    static byte[] Workbook26()
    {
        object[][] deductions =
        {
            Form26ColumnList.ColumnNames.Where(name => name != "ReferenceNo").ToArray(),
            new object[] { "" },
            Workbook.Deductee(1, 1, null, "M/s", "ALPHA TRADERS", "AAAFA1234B", "02")
                .Concat(new object[] { "194C", null, 10000, new DateTime(2019, 5, 5), 1, 100, null, null, null, null, new DateTime(2019, 6, 6), null, null, null, null, 1 }).ToArray()
        };
        return Workbook.Xls(deductions, new[] { Form26ColumnList.ChallanColumnNames, new object[] { "" }, Workbook.Challan(1, "194C", 100, 0) });
    }

    /// <summary>Raises the page's UpdateTimer tick.</summary>
    static string Tick(Browser browser)
    {
        return browser.PostBack(browser.Name("btnImport").Replace("btnImport", "UpdateTimer"));
    }

    static bool ImportEnabled(string html)
    {
        Match button = Regex.Match(html, "<input[^>]*name=\"[^\"]*btnImport\"[^>]*>");
        Assert.True(button.Success, "no Import button");
        return !button.Value.Contains("disabled");
    }
}
