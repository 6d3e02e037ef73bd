/*
 * Part of the Import page. It reads one sheet of an uploaded binary workbook into a DataTable and
 * ends spreadsheet processes started during the import. It also maps a quarter string to Quarter,
 * flags a locked quarter in a hidden field, and turns error or warning DataSets into XML and then
 * HTML through XSL templates. CheckExcelProcesses must run before KillExcel, because KillExcel
 * reads the excelProcessIds table that CheckExcelProcesses fills. Both report writers save
 * Errors.xml in the parent folder of destinationPath, so a later call replaces the XML of an
 * earlier one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Jalsano.TDS.BusinessLayer.Facade;
using Jalsano.TDS.BusinessObjects;
using Excel;
using System.Data;
using System.IO;
using Jalsano.Framework;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;

public partial class Import : BasePage
{
    #region ExcelRead Methods

    /// <summary>
    /// Takes a fresh snapshot of the Ids of all processes named "excel", replacing any earlier
    /// table. Only the keys matter to KillExcel; the values are a running count, so Ids 410 and 922
    /// become {410:0, 922:1}.
    /// </summary>
    private void CheckExcelProcesses()
    {
        Process[] AllProcesses = Process.GetProcessesByName("excel");
        excelProcessIds = new Hashtable();
        int ExcelCount = 0;
        // check to kill the right process
        foreach (Process ExcelProcess in AllProcesses)
        {
            // Hashtable.Add throws on a duplicate key, but the Ids within one snapshot are
            // distinct.
            excelProcessIds.Add(ExcelProcess.Id, ExcelCount);

            ExcelCount = ExcelCount + 1;
        }
    }

    /// <summary>
    /// Ends every spreadsheet process that started after CheckExcelProcesses took its snapshot.
    /// The table of Ids must already be filled, or ContainsKey fails on a null table.
    /// </summary>
    private void KillExcel()
    {
        Process[] AllProcesses = Process.GetProcessesByName("excel");
        // check to kill the right process
        foreach (Process ExcelProcess in AllProcesses)
        {
            // An Id missing from the snapshot means the process started after CheckExcelProcesses
            // ran.
            if (!excelProcessIds.ContainsKey(ExcelProcess.Id))
            {
                ExcelProcess.Kill();
            }
        }
        AllProcesses = null;
    }

    /// <summary>
    /// Opens the file read-only, parses it as a legacy binary workbook, loads every sheet into a
    /// DataSet and returns the sheet at the zero-based index workSheetNo.
    /// </summary>
    public DataTable ConvertToDataTable(string filePath, int workSheetNo)
    {
        DataSet result;
        using (FileStream stream = File.Open(filePath, FileMode.Open, FileAccess.Read))
        {
            IExcelDataReader excelReader = ExcelReaderFactory.CreateBinaryReader(stream, ReadOption.Loose);

            result = excelReader.AsDataSet();
            excelReader.IsFirstRowAsColumnNames = true;

            // Free resources (IExcelDataReader is IDisposable)
            excelReader.Close();
            excelReader.Dispose();
        }

        // No WorkSheet
        if (result.Tables.Count == 0)
        {
            return null;
        }
        // Only 1 WorkSheet found but seeking 2nd  WorkSheet
        if (result.Tables.Count <= workSheetNo)
        {
            return null;
        }

        return result.Tables[workSheetNo];
    }
    #endregion


    #region Quarter Lock

    /// <summary>
    /// Only ever sets hdnIsQuarterLocked to "1", and only when the settings lock the given quarter.
    /// It never clears the field, so an earlier "1" stays. If no settings are found, the field is
    /// left unchanged.
    /// </summary>
    private void IsQuarterLocked(Quarter quarter)
    {
        DefaultSettingsFacade defaultSettingsFacade = new DefaultSettingsFacade();
        DefaultSettings defaultSettings = defaultSettingsFacade.GetDefaultSettings();

        if (defaultSettings != null)
        {
            switch (quarter)
            {
                case Quarter.Q1:
                    if (defaultSettings.LockQ1)
                        hdnIsQuarterLocked.Value = "1";
                    break;
                case Quarter.Q2:
                    if (defaultSettings.LockQ2)
                        hdnIsQuarterLocked.Value = "1";
                    break;
                case Quarter.Q3:
                    if (defaultSettings.LockQ3)
                        hdnIsQuarterLocked.Value = "1";
                    break;
                case Quarter.Q4:
                    if (defaultSettings.LockQ4)
                        hdnIsQuarterLocked.Value = "1";
                    break;
                default:
                    break;
            }
        }
    }

    #endregion
    #region Getting Quarter

    /// <summary>
    /// "1" to "4" map to Q1 to Q4. Any other text, including null, takes the default branch and
    /// yields Q1.
    /// </summary>
    private Quarter GetQuarter(string quarter)
    {
        Quarter qtr = Quarter.Q1;

        switch (quarter)
        {
            case "1":
                qtr = Quarter.Q1;
                break;
            case "2":
                qtr = Quarter.Q2;
                break;
            case "3":
                qtr = Quarter.Q3;
                break;
            case "4":
                qtr = Quarter.Q4;
                break;
            default:
                break;
        }

        return qtr;
    }
    #endregion

    /// <summary>
    /// Writes the error rows to Errors.xml beside destinationPath, renders ErrorList.html from
    /// Templates\ErrorList.xsl, then passes the folder to UpdateErrorLink.
    /// </summary>
    private void GenerateErrorFile(DataSet dataSet, string destinationPath)
    {
        DirectoryInfo tmpDirInfo = Directory.GetParent(destinationPath);
        string expFilePath = tmpDirInfo.FullName;

        // Sets the root element name of the XML written below.
        dataSet.DataSetName = "DocumentElement";
        // Only the first table, or the first two, lose the key columns; any third or later table
        // keeps them. Columns.Remove throws ArgumentException if a table lacks one of these
        // columns.
        if (dataSet.Tables.Count == 1)
        {
            dataSet.Tables[0].Columns.Remove("ID_PK");
            dataSet.Tables[0].Columns.Remove("ErrorID");
            dataSet.Tables[0].Columns.Remove("ColumnID");
        }
        else
        {
            dataSet.Tables[0].Columns.Remove("ID_PK");
            dataSet.Tables[0].Columns.Remove("ErrorID");
            dataSet.Tables[0].Columns.Remove("ColumnID");

            dataSet.Tables[1].Columns.Remove("ID_PK");
            dataSet.Tables[1].Columns.Remove("ErrorID");
            dataSet.Tables[1].Columns.Remove("ColumnID");
        }
        dataSet.WriteXml(expFilePath + "\\Errors.xml");

        // MapPath("..") resolves the folder above the current request's virtual directory, where
        // Templates is expected.
        string strPath = Server.MapPath("..") + @"\Templates\ErrorList.xsl";
        string xmlPath = expFilePath + "\\Errors.xml";
        if (File.Exists(strPath) && File.Exists(xmlPath))
        {
            // XmlWriter.Create creates the HTML file, so the File.Exists check just below finds
            // it.
            using (XmlWriter writer = XmlWriter.Create(expFilePath + "\\ErrorList.html"))
            {
                if (File.Exists(expFilePath + @"//ErrorList.html"))
                {
                    XslCompiledTransform transform = new XslCompiledTransform();
                    XsltSettings settings = new
                        XsltSettings();
                    // Lets msxsl:script blocks in the template run during the transform.
                    settings.EnableScript = true;
                    transform.Load(strPath, settings, null);
                    XPathDocument doc = new XPathDocument(xmlPath);
                    transform.Transform(doc, writer);
                }
            }
        }

        UpdateErrorLink(expFilePath);
    }

    /// <summary>
    /// Works like GenerateErrorFile but uses WarningList.xsl, writes WarningsList.html and sets
    /// hlnkOpenWarnings itself. Its XML also goes to Errors.xml.
    /// </summary>
    private void GenerateWarningsFile(DataSet dataSet, string destinationPath)
    {
        DirectoryInfo tmpDirInfo = Directory.GetParent(destinationPath);
        string expFilePath = tmpDirInfo.FullName;

        dataSet.DataSetName = "DocumentElement";
        if (dataSet.Tables.Count == 1)
        {
            dataSet.Tables[0].Columns.Remove("ID_PK");
            dataSet.Tables[0].Columns.Remove("ErrorID");
            dataSet.Tables[0].Columns.Remove("ColumnID");
        }
        else
        {
            dataSet.Tables[0].Columns.Remove("ID_PK");
            dataSet.Tables[0].Columns.Remove("ErrorID");
            dataSet.Tables[0].Columns.Remove("ColumnID");

            dataSet.Tables[1].Columns.Remove("ID_PK");
            dataSet.Tables[1].Columns.Remove("ErrorID");
            dataSet.Tables[1].Columns.Remove("ColumnID");
        }
        dataSet.WriteXml(expFilePath + "\\Errors.xml");

        string strPath = Server.MapPath("..") + @"\Templates\WarningList.xsl";
        string xmlPath = expFilePath + "\\Errors.xml";
        if (File.Exists(strPath) && File.Exists(xmlPath))
        {
            using (XmlWriter writer = XmlWriter.Create(expFilePath + "\\WarningsList.html"))
            {
                if (File.Exists(expFilePath + @"//WarningsList.html"))
                {
                    XslCompiledTransform transform = new XslCompiledTransform();
                    XsltSettings settings = new
                        XsltSettings();
                    settings.EnableScript = true;
                    transform.Load(strPath, settings, null);
                    XPathDocument doc = new XPathDocument(xmlPath);
                    transform.Transform(doc, writer);
                }
            }
        }

        int branchId = SessionHelper.Current.SelectedBranchID;
        int iFinYear = Jalsano.Framework.Common.ConvertToInt(SessionHelper.Current.FinYear);
        // Builds the financial-year label. FinYear 2023 gives "2023" + "-" + "2024".Substring(2),
        // which is "2023-24".
        string finYear = Jalsano.Framework.Common.ConvertToString(iFinYear) + "-" + Jalsano.Framework.Common.ConvertToString(iFinYear + 1).Substring(2);
        
        // The link is shown whenever Errors.xml exists in the folder. Its URL points to
        // WarningsList.html under UserFiles, then the year label, branch Id and ExcelImport.
        if (File.Exists(expFilePath + "\\Errors.xml"))
        {
            hlnkOpenWarnings.Text = "View Warning(s)";
            hlnkOpenWarnings.NavigateUrl = "~\\UserFiles\\" + finYear + "\\" + branchId + "\\ExcelImport\\" + "WarningsList.html";
        }
        else
        {
            hlnkOpenWarnings.Visible = false;
            hlnkOpenWarnings.Text = String.Empty;
            hlnkOpenWarnings.NavigateUrl = String.Empty;
        }
    }
}
