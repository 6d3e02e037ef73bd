/*
 * Runs the Excel import screen. It fills the form and quarter lists from the licence, uploads a
 * workbook into a per-year, per-branch folder and parses it for the chosen form or for salary. It
 * then writes the records directly or posts the job to a local message queue. A single
 * UserFiles\brimp.txt file holding a branch code lets only one import run at a time across
 * branches; every path through the import handler that created it deletes it again. When "delete
 * existing records" is ticked, the parsed records wait in ViewState until a later postback with
 * event argument "Delete" finishes the import. When queuePath is set, the queued status is polled
 * and shown on each timer tick.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Jalsano;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.BusinessLayer;
using System.Data;
using System.Text;
using System.Security.Cryptography;
using Jalsano.Framework;
using Jalsano.TDS.BusinessLayer.Facade;
using System.Collections.Generic;
using System.Messaging;
using System.IO;
using Jalsano.WebLicense;
using System.Configuration;
using System.Data.SqlClient;

public partial class Import : BasePage
{
    #region Properties
    /// <summary>
    /// Gives typed access to the SaralTDS master page, so members such as PanelHeader can be set
    /// without casting at each use.
    /// </summary>
    public SaralTDS Master
    {
        get { return (SaralTDS)base.Master; }
    }

    #endregion

    #region LoadPageEvents
    protected void Page_Load(object sender, EventArgs e)
    {
        #region Display correct style according to color scheme of application

        // Runs on every request, postbacks included, because a control added to Page.Header in
        // code is not rebuilt from view state; the stylesheet name comes from
        // Session["SelectTheme"].
        Literal ltStyle = new Literal();
        ltStyle.Text = "<link href=\"" + Page.ResolveUrl("~/App_Themes/Standard/" + Session["SelectTheme"].ToString()) + "\" " + " \r\n            " +
               "type=\"text/css\" rel=\"stylesheet\" />";
        Page.Header.Controls.Add(ltStyle);

        #endregion

        lblStatus_Of_File.Visible = false;
        string file;
        // Only backdated-user licences show the lock status: if brimp.txt exists, its text is the
        // code of the branch that is importing, and it is shown in the message.
        if (ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.BackdatedUser])
        {
            lblStatus_Of_File.Visible = true;
            lblStatus_Of_File.Text = "";
            brimpPath = Server.MapPath("~") + @"\UserFiles\brimp.txt";

            if (File.Exists(brimpPath))
            {
                file = File.ReadAllText(brimpPath);
                lblStatus_Of_File.Text = "Import is under process by Branch Code '" + file + "'. Try after some time.";
            }
        }

        // Read again on every request, so IsCBI follows the licence for the session's current
        // financial year.
        IsCBI = ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.CBI];

        if (!IsPostBack)
        {
            // On first load this shows the state of any queued import for the branch, so a user
            // who comes back sees its progress or result.
            ImportStatusMessage();

            Master.PanelHeader = "Import / Export-> Excel Import";
            hdnFinYear.Value = SessionHelper.Current.FinYear;

            #region Quarter

            // Add Quarter here, because only 4 Quarters already there irrespective of Version 
            cmbQuarter.Items.Add(new ListItem("1", "1"));
            // Quarter values are the plain numbers 1–4; the import handler parses the selected
            // value with Convert.ToInt32 to pick the quarter's date range.
            cmbQuarter.Items.Add(new ListItem("2", "2"));
            cmbQuarter.Items.Add(new ListItem("3", "3"));
            cmbQuarter.Items.Add(new ListItem("4", "4"));

            #endregion Quarter

            #region Forms
            // Each form is listed only if licensed, with values 1–4 that later code compares
            // against FormName, and against "2" for Form26Q.
            if (ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.Form24Q])
            {
                cmbForm.Items.Add(new ListItem("Form24Q", "1"));

                // For a non-super-admin with the Salary_Modification licence, the
                // BlockSalModification default hides the salary import option; in every other case
                // it stays visible.
                if (ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.Salary_Modification]
                    && !SessionHelper.Current.AuthenticationService.AuthenticatedUser.IsSuperAdmin)
                {
                    DefaultSettings objDefaultSettings = new DefaultSettingsFacade().GetDefaultSettings();

                    if ((bool)objDefaultSettings.BlockSalModification)
                        rdbSalaryImport.Visible = false;
                    else
                        rdbSalaryImport.Visible = true;
                }
                else
                    rdbSalaryImport.Visible = true;
            }
            if (ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.Form26Q])
            {
                cmbForm.Items.Add(new ListItem("Form26Q", "2"));
            }
            if (ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.Form27Q])
            {
                cmbForm.Items.Add(new ListItem("Form27Q", "3"));
            }
            if (ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.Form27EQ])
            {
                cmbForm.Items.Add(new ListItem("Form27EQ", "4"));
            }
            #endregion Forms

            #region KnowledgeBase

            // The customer-ID option is shown only if at least one of three licences is present;
            // when hidden it is also unchecked.
            if (!ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.Salary_Modification] &&
        !ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.BackdatedUser] &&
        !ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.BulkChallan])
            {
                chkCustID.Checked = false;
                chkCustID.Visible = false;
                lblCustID.Visible = false;
            }

            // Because a hidden box is unchecked at 116, this is true exactly when the box is
            // visible.
            IsKB = chkCustID.Visible || chkCustID.Checked;
            #endregion KnowledgeBase

            #region CheckBoxDelete
            // Backdated users never see the delete option. With the box unchecked, their imports
            // skip the ConfirmDelete step and run straight away.
            if (ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.BackdatedUser])
            {
                chkDeleteRecords.Checked = false;
                chkDeleteRecords.Visible = false;
                lblCheckBoxText.Visible = false;
            }
            #endregion CheckBoxDelete

            #region Accountant

            // An Accountant-licensed user without the UploadDataThroughExcel feature is redirected
            // to Home before any import control is used.
            if (ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.Accountant])
            {
                UserRoles objUserRoles = new UserRoles();
                objUserRoles = new UserRolesFacade().GetLicences(SessionHelper.Current.AuthenticationService.AuthenticatedUser.UserID);
                //Accountant [Has No Access to Import Excel]
                if (!objUserRoles.Features.Any(item => item.FeatureName == Feature.UploadDataThroughExcel.ToString() && item.IsAssigned))
                {
                    Response.Redirect("../Shared/Home.aspx");
                }
            }
            #endregion Accountant

            #region Old All FY
            // For a CBI licence without the FY 2018 licence, in session year "2019", salary import
            // and Form24Q are withdrawn. Quarters 1–3 are removed, so only quarter 4 is left.
            // ListItem equality compares text and value, so new items match the ones added above.
            if (ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.CBI]
                && !ApplicationHelper.Current.License.FinYears[FinYear.FY_07_2018] && SessionHelper.Current.FinYear == "2019")
            {
                rdbSalaryImport.Visible = false;
                cmbForm.Items.Remove(new ListItem("Form24Q", "1"));
                cmbQuarter.Items.Remove(new ListItem("1", "1"));
                cmbQuarter.Items.Remove(new ListItem("2", "2"));
                cmbQuarter.Items.Remove(new ListItem("3", "3"));
            }
            #endregion
        }
        else
        {
            // Postbacks raised from client script carry their command in __EVENTARGUMENT; "Delete"
            // and "HideCheckBox" are handled here.
            string eventArgument = Request["__EVENTARGUMENT"];
            if (eventArgument == "Delete")
            {
                // Uses the saved upload path stored at 408 during the first pass through
                // btnImport_Click.
                filePath = ViewState["filePath"].ToString();
                
                // With a queue configured, the confirmed import is handed to the queue instead of
                // being run in this request.
                if (!string.IsNullOrEmpty(queuePath))
                {
                    lblImportStatus.Text = "Under Progress...";
                    new ImportExportFacade().UpdateCurReqForNew(SessionHelper.Current.SelectedBranchID);
                    SendMessageToQueue(filePath);
                }
                else if (rdbDedChallanImport.Checked)
                {
                    if (Convert.ToInt32(cmbForm.SelectedItem.Value) == (int)FormName.Form24Q)
                    {
                        // Restores the records that btnImport_Click parsed and parked in ViewState
                        // before it asked for confirmation. The Form24 and Form27E imports read
                        // the form24Import and form27EImport members, while Form26 and Form27 take
                        // them as arguments.
                        form24Import = (ImportExportForm24)ViewState["importRecords"];
                        ImportForm24(filePath, (List<ErrorList>)ViewState["errorList"]);
                    }
                    else if (Convert.ToInt32(cmbForm.SelectedItem.Value) == (int)FormName.Form26Q)
                    {
                        form26Import = (ImportExportForm26)ViewState["importRecords"];
                        ImportForm26(form26Import, filePath, (List<ErrorList>)ViewState["errorList"]);
                    }
                    else if (Convert.ToInt32(cmbForm.SelectedItem.Value) == (int)FormName.Form27Q)
                    {
                        form27Import = (ImportExportForm27)ViewState["importRecords"];
                        ImportForm27(form27Import, filePath, (List<ErrorList>)ViewState["errorList"]);
                    }
                    else if (Convert.ToInt32(cmbForm.SelectedItem.Value) == (int)FormName.Form27EQ)
                    {
                        form27EImport = (ImportExportForm27)ViewState["importRecords"];
                        ImportForm27E(filePath, (List<ErrorList>)ViewState["errorList"]);
                    }
                }
                else
                {
                    // Repeats the three-licence test of the first load so the customer-ID cell
                    // stays hidden on this postback too.
                    if (!ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.Salary_Modification] &&
        !ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.BackdatedUser] &&
        !ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.BulkChallan])
                    {
                        tdCustID.Visible = false;
                    }

                    // Salary records are parked without an error list, so only the records are
                    // restored.
                    salaryDetails = (List<ImportExportSalary>)ViewState["importRecords"];
                    ImportSalary(salaryDetails);
                }
            }

            if (eventArgument == "HideCheckBox")
            {
                // Only Form26Q (value "2") supports "Only Master"; for any other form the box is
                // cleared and hidden.
                if (cmbForm.SelectedItem.Value != "2")
                {
                    chkMaster.Checked = false;
                    chkMaster.Visible = false;
                }
            }
        }


        // The offset is 1 when the customer-ID column is shown and 0 otherwise; it is set on every
        // request so it always matches the box's visibility.
        if (chkCustID.Visible)
        {    //display correct images
            custIDColumnOffset = 1;
        }
        else
        {
            custIDColumnOffset = 0;
        }

        EnableDisableControls();
        // "Only Master" is offered only to super admins with Form26Q selected; this is evaluated
        // after the postback handling above, so it wins over any earlier visibility change.
        if (SessionHelper.Current.AuthenticationService.AuthenticatedUser.IsSuperAdmin)
        {
            if (cmbForm.SelectedItem.Value == "2")
            {
                chkMaster.Visible = true;
                chkMaster.Text = "Only Master";
            }
            else
            {
                chkMaster.Visible = false;
            }
        }
        else
        {
            chkMaster.Visible = false;
        }
    }
    #endregion LoadPageEvents

    #region ShowHideOnlyMasters
    /// <summary>
    /// Runs when the form choice changes. It clears "Only Master", shows it only for a super admin
    /// on Form26Q, then restores the delete option and its label text.
    /// </summary>
    protected void ShowHideOnlyMasters(object sender, EventArgs e)
    {
        chkMaster.Checked = false;
        if (cmbForm.SelectedItem.Value == "2")
        {
            if (SessionHelper.Current.AuthenticationService.AuthenticatedUser.IsSuperAdmin)
            {
                chkMaster.Visible = true;
                chkMaster.Text = "Only Master";
            }
        }
        else
        {
            chkMaster.Visible = false;
        }

        EnableDisableCheckBox();

        lblCheckBoxText.Text = "Delete Existing Deduction & Challan Records";
    }

    /// <summary>
    /// Keeps the two options exclusive. "Only Master" clears and disables the delete option.
    /// Otherwise the delete option is re-enabled and defaults to checked when visible. Because it
    /// is hidden for backdated users, they stay unchecked.
    /// </summary>
    private void EnableDisableCheckBox()
    {
        if (chkMaster.Checked)
        {
            chkDeleteRecords.Checked = false;
            chkDeleteRecords.Enabled = false;
            lblCheckBoxText.Enabled = false;
        }
        else
        {
            chkDeleteRecords.Checked = chkDeleteRecords.Visible;
            chkDeleteRecords.Enabled = true;
            lblCheckBoxText.Enabled = true;
        }
    }
    #endregion ShowHideOnlyMasters

    #region ClickEvents

    #region ClickImport
    /// <summary>
    /// Handles the upload end to end: it runs the lock and eligibility checks, takes the brimp.txt
    /// lock, saves the file, parses it for the chosen form or salary, then runs, queues or defers
    /// the import, and finally releases the lock.
    /// </summary>
    protected void btnImport_Click(object sender, EventArgs e)
    {
        try
        {
            // Resets the hidden flags that client script reads, so values from an earlier click
            // don't carry over.
            hdnHide.Value = "0";
            hdnDeleteExistingRecords.Value = "0";
            hdnIsQuarterLocked.Value = "0";

            #region Quarter and Challan Locking
            // hdnIsQuarterLocked was just reset to "0", so a "1" at 307 can only come from the
            // calls between here and there.
            IsQuarterLocked(GetQuarter(cmbQuarter.SelectedItem.Value));

            #endregion Quarter and Challan Locking

            CheckExcelProcesses();

            // Set before the checks so the catch block and CheckImportProcessInUse use the same
            // lock path.
            brimpPath = Server.MapPath("~") + @"\UserFiles\brimp.txt";
            if (hdnIsQuarterLocked.Value != "1")
            {
                #region Checks

                // The AllowToImportDeductorWise licence flag is passed to the deductor count,
                // which decides whether a deductor exists for the quarter.
                bool onlyMaster = Convert.ToBoolean(ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.AllowToImportDeductorWise]);
                DeductorFacade objDeductorFacade = new DeductorFacade();
                // These three refusals return before the lock file is created at 349, so they
                // leave brimp.txt alone.
                if (objDeductorFacade.GetDeductorCount(SessionHelper.Current.SelectedBranchID, Convert.ToInt32(cmbQuarter.SelectedItem.Value), onlyMaster) == 0)
                {
                    hdnEnableButton.Value = "-1";
                    ShowAlertMessage("Deductor details are not available for Quarter-" + cmbQuarter.SelectedItem.Value);
                    return;
                }

                if (new ChallanFacade().LockUnlock(SessionHelper.Current.SelectedBranchID,
                                            Common.ConvertToInt(cmbForm.SelectedValue),
                                            Common.ConvertToInt(cmbQuarter.SelectedValue)))
                {
                    hdnEnableButton.Value = "-1";
                    ShowAlertMessage("Respective Quarter details has locked in Bulk Challan.\\nImport is not allowed.");
                    return;
                }

                if (new CommonFacade().IsEReturnGenerated(SessionHelper.Current.SelectedBranchID, Common.ConvertToInt(cmbForm.SelectedValue),
                                                           Common.ConvertToInt(cmbQuarter.SelectedValue)))
                {
                    hdnEnableButton.Value = "-1";
                    ShowAlertMessage("Regular / Correction return filed.\\nImport is not allowed.");
                    return;
                }
                #endregion

                #region Foldering
                string serverPath = Server.MapPath("~");
                int branchID = SessionHelper.Current.SelectedBranchID;
                int fyear = Common.ConvertToInt(SessionHelper.Current.FinYear);
                // Builds the financial-year folder name: session year 2019 gives "2019" + "-" +
                // "2020".Substring(2), which is "2019-20".
                string finYear = Common.ConvertToString(fyear) + "-" + Common.ConvertToString(fyear + 1).Substring(2);
                string folderPath = "";
                string fileNamePath = "";

                folderPath = serverPath + @"\UserFiles";
                CreateFolder(folderPath);

                // This creates brimp.txt when it is free. A non-empty message means another import
                // holds it, and the return leaves that file in place.
                string err = CheckImportProcessInUse();

                if (err.Length > 0)
                {
                    hdnEnableButton.Value = "-1";
                    ShowAlertMessage(err);
                    return;
                }

                // Each level is created in turn, giving UserFiles\<year>\<branch>\ExcelImport.
                folderPath = folderPath + @"\" + finYear;
                CreateFolder(folderPath);
                folderPath = folderPath + @"\" + branchID;
                CreateFolder(folderPath);
                folderPath = folderPath + @"\ExcelImport";
                CreateFolder(folderPath);
                // The file is named by the current time as day, month, two-digit year, hour,
                // minute and second, with an .xls extension.
                fileNamePath = folderPath + @"\" + DateTime.Now.ToString("ddMMyyHHmmss") + ".xls";

                // An empty FileName means nothing was uploaded. The lock this request just took is
                // removed before returning, since the cleanup at 626 is not reached.
                if (uploadfile.FileName.Length > 0)
                {
                    uploadfile.SaveAs(fileNamePath);
                    DeleteErrorFile(folderPath);
                }
                else
                {
                    ShowAlertMessage("Invalid file.");
                    if (File.Exists(brimpPath))
                    {
                        File.Delete(brimpPath);
                    }
                    return;
                }
                #endregion Foldering

                #region Quarter Filepath & Import Data
                if (File.Exists(fileNamePath))
                {
                    string errMessage = string.Empty;
                    // The selected quarter sets the date range used while the rows are parsed.
                    // Quarters 1–3 fall in the starting year and quarter 4 in the next year. For
                    // example, with year 2019, quarter 2 runs from 2019-07-01 to 2019-09-30, and
                    // quarter 4 from 2020-01-01 to 2020-03-31.
                    quarter = Convert.ToInt32(cmbQuarter.SelectedItem.Value);
                    switch (quarter)
                    {
                        case 1:
                            startDateOfQuarter = new DateTime(Common.ConvertToInt(hdnFinYear.Value), 04, 01);
                            EndDateOfQuarter = new DateTime(Common.ConvertToInt(hdnFinYear.Value), 06, 30);
                            break;
                        case 2:
                            startDateOfQuarter = new DateTime(Common.ConvertToInt(hdnFinYear.Value), 07, 01);
                            EndDateOfQuarter = new DateTime(Common.ConvertToInt(hdnFinYear.Value), 09, 30);
                            break;
                        case 3:
                            startDateOfQuarter = new DateTime(Common.ConvertToInt(hdnFinYear.Value), 10, 01);
                            EndDateOfQuarter = new DateTime(Common.ConvertToInt(hdnFinYear.Value), 12, 31);
                            break;
                        case 4:
                            startDateOfQuarter = new DateTime(Common.ConvertToInt(hdnFinYear.Value) + 1, 1, 01);
                            EndDateOfQuarter = new DateTime(Common.ConvertToInt(hdnFinYear.Value) + 1, 03, 31);
                            break;
                        default:
                            break;
                    }
                    // Saved for the "Delete" postback, which no longer has the path computed in
                    // this request.
                    ViewState["filePath"] = fileNamePath;

                    if (rdbDedChallanImport.Checked)
                    {
                        List<ErrorList> errList = new List<ErrorList>();
                        // These names are local to the handler, so the Form26 and Form27 results
                        // are passed to their import methods explicitly. Form24 and Form27E write
                        // into the matching members through their out arguments.
                        ImportExportForm26 form26Import;
                        ImportExportForm27 form27Import;

                        #region Form24
                        if (Convert.ToInt32(cmbForm.SelectedItem.Value) == (int)FormName.Form24Q)
                        {
                            // A false return means the file itself was rejected, and errMessage
                            // gives the reason. A true return still needs at least one deduction
                            // or challan before anything is written.
                            if (ImportExcelForm24(fileNamePath, out form24Import, out errMessage, out errList))
                            {
                                if (form24Import.DeductionsForm24.Count >0 || form24Import.ChallansForm24.Count >0)
                                {
                                    // When deleting existing rows, nothing is written now. The
                                    // parsed data and row errors are parked in ViewState and the
                                    // ConfirmDelete script is registered; Page_Load's "Delete"
                                    // branch finishes the job.
                                    if (chkDeleteRecords.Checked)
                                    {
                                        ViewState["errorList"] = errList;
                                        ViewState["importRecords"] = form24Import;
                                        ScriptManager.RegisterStartupScript(Page, Page.GetType(), "ConfirmDelete", "ConfirmDelete();", true);
                                    }
                                    else
                                    {
                                        // An empty queuePath means no queue is configured, so the
                                        // import runs inside this request. Otherwise the branch's
                                        // request is reset and the file path is queued.
                                        if (string.IsNullOrEmpty(queuePath))
                                        {
                                            ImportForm24(fileNamePath, errList);
                                        }
                                        else
                                        {
                                            lblImportStatus.Text = "Under Progress...";
                                            new ImportExportFacade().UpdateCurReqForNew(SessionHelper.Current.SelectedBranchID);
                                            SendMessageToQueue(fileNamePath);
                                        }
                                    }
                                }
                                else
                                {
                                    ShowAlertMessage("No valid records found to import.");
                                }
                            }
                            else
                            {
                                ShowAlertMessage(errMessage);
                            }
                            // Clears the parsed records held by the member, then forces a full
                            // collection and waits for finalizers before the response goes on.
                            form24Import = null;
                            GC.Collect();
                            GC.WaitForPendingFinalizers();
                        }
                        #endregion Form24

                        #region Form26
                            else if (Convert.ToInt32(cmbForm.SelectedItem.Value) == (int)FormName.Form26Q)
                            {
                                DataTable dtAutoGenerated = new ImportExportFacade().GetDeductionSNoLinkedtoAutoGeneratedChallans(SessionHelper.Current.SelectedBranchID, Convert.ToInt32(cmbForm.SelectedItem.Value), Convert.ToInt32(cmbQuarter.SelectedItem.Value));
                                DataTable dtAutoGeneratedChallanSNo = new ImportExportFacade().GetAutoGeneratedChallanSNo(SessionHelper.Current.SelectedBranchID, Convert.ToInt32(cmbForm.SelectedItem.Value), Convert.ToInt32(cmbQuarter.SelectedItem.Value));
                                if (ImportExcelForm26(dtAutoGenerated, dtAutoGeneratedChallanSNo, fileNamePath, out form26Import, out errMessage, out errList))
                                {
                                    if (form26Import.DeductionsForm26.Count >0 || form26Import.ChallansForm26.Count >0)
                                    {
                                        if (chkDeleteRecords.Checked)
                                        {
                                            ViewState["errorList"] = errList;
                                            ViewState["importRecords"] = form26Import;
                                            // With "Only Master" ticked, the records are still
                                            // parked, but no confirmation is requested.
                                            if (!chkMaster.Checked)
                                            {
                                                ScriptManager.RegisterStartupScript(Page, Page.GetType(), "ConfirmDelete", "ConfirmDelete();", true);
                                            }
                                        }
                                        else
                                        {
                                            if (string.IsNullOrEmpty(queuePath))
                                            {
                                                ImportForm26(form26Import, fileNamePath, errList);
                                            }
                                            else
                                            {
                                                lblImportStatus.Text = "Under Progress...";
                                                new ImportExportFacade().UpdateCurReqForNew(SessionHelper.Current.SelectedBranchID);
                                                SendMessageToQueue(fileNamePath);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        ShowAlertMessage("No valid records found to import.");
                                    }
                                }
                                else
                                {
                                    ShowAlertMessage(errMessage);
                                }

                                GC.Collect();
                                GC.WaitForPendingFinalizers();
                            }
                            #endregion Form26

                        #region Form27
                            else if (Convert.ToInt32(cmbForm.SelectedItem.Value) == (int)FormName.Form27Q)
                            {
                                if (ImportExcelForm27(fileNamePath, out form27Import, out errMessage, out errList))
                                {
                                    if (form27Import.DeductionsForm27.Count >0 || form27Import.ChallansForm27.Count >0)
                                    {
                                        if (chkDeleteRecords.Checked)
                                        {
                                            ViewState["errorList"] = errList;
                                            ViewState["importRecords"] = form27Import;
                                            ScriptManager.RegisterStartupScript(Page, Page.GetType(), "ConfirmDelete", "ConfirmDelete();", true);
                                        }
                                        else
                                        {
                                            if (string.IsNullOrEmpty(queuePath))
                                            {
                                                ImportForm27(form27Import, fileNamePath, errList);
                                            }
                                            else
                                            {
                                                lblImportStatus.Text = "Under Progress...";
                                                new ImportExportFacade().UpdateCurReqForNew(SessionHelper.Current.SelectedBranchID);
                                                SendMessageToQueue(fileNamePath);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        ShowAlertMessage("No valid records found to import.");
                                    }
                                }
                                else
                                {
                                    ShowAlertMessage(errMessage);
                                }

                                form27Import = null;
                                GC.Collect();
                                GC.WaitForPendingFinalizers();
                            }
                            #endregion Form27

                        #region Form27E
                            else if (Convert.ToInt32(cmbForm.SelectedItem.Value) == (int)FormName.Form27EQ)
                            {
                                // Unlike the other forms, a successful Form27E parse goes on
                                // without a check for an empty record list.
                                if (ImportExcelForm27E(fileNamePath, out form27EImport, out errMessage, out errList))
                                {
                                    if (chkDeleteRecords.Checked)
                                    {
                                        ViewState["errorList"] = errList;
                                        ViewState["importRecords"] = form27EImport;
                                        ScriptManager.RegisterStartupScript(Page, Page.GetType(), "ConfirmDelete", "ConfirmDelete();", true);
                                    }
                                    else
                                    {
                                        if (string.IsNullOrEmpty(queuePath))
                                        {
                                            ImportForm27E(fileNamePath, errList);
                                        }
                                        else
                                        {
                                            lblImportStatus.Text = "Under Progress...";
                                            new ImportExportFacade().UpdateCurReqForNew(SessionHelper.Current.SelectedBranchID);
                                            SendMessageToQueue(fileNamePath);
                                        }
                                    }
                                }
                                else
                                {
                                    ShowAlertMessage(errMessage);
                                }

                                form27EImport = null;
                                GC.Collect();
                                GC.WaitForPendingFinalizers();
                            }
                            #endregion Form27E
                    }
                    else
                    {
                        #region Salary
                        // Salary parsing returns only records and a message; there is no row error
                        // list, so nothing else is parked for the "Delete" postback.
                        if (ImportSalaryDetails(fileNamePath, out salaryDetails, out errMessage))
                        {
                            if (salaryDetails.Count >0)
                            {
                                if (chkDeleteRecords.Checked)
                                {
                                    ViewState["importRecords"] = salaryDetails;
                                    ScriptManager.RegisterStartupScript(Page, Page.GetType(), "ConfirmDelete", "ConfirmDelete();", true);
                                }
                                else
                                {
                                    if (string.IsNullOrEmpty(queuePath))
                                    {
                                        ImportSalary(salaryDetails);
                                    }
                                    else
                                    {
                                        lblImportStatus.Text = "Under Progress...";
                                        new ImportExportFacade().UpdateCurReqForNew(SessionHelper.Current.SelectedBranchID);
                                        SendMessageToQueue(fileNamePath);
                                    }
                                }
                            }
                            else
                            {
                                ShowAlertMessage("No valid records found to import.");
                            }
                        }
                        else
                        {
                            ShowAlertMessage(errMessage);
                        }
                        salaryDetails = null;
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        #endregion Salary
                    }
                }
                #endregion Quarter
                // Reached after every outcome of a parsed upload, whether it ran, was queued, was
                // deferred for confirmation or was rejected, so the lock is released before the
                // response.
                if (File.Exists(brimpPath))
                {
                    File.Delete(brimpPath);
                }
                // Set on the same exit paths as the early refusals, so client script sees the same
                // value whatever the outcome.
                hdnEnableButton.Value = "-1";
            }
            else
            {
                // The quarter name from GetQuarter appears twice: once in the refusal and once in
                // the instruction to unlock it.
                ShowAlertMessage(GetQuarter(cmbQuarter.SelectedItem.Value) + " is Locked.  Cannot Import Excel Data.\\nPlease unlock  " + GetQuarter(cmbQuarter.SelectedItem.Value) + " and Try again.");
            }
            // Registered after both the locked and unlocked paths, but not after the early returns
            // or an exception.
            ScriptManager.RegisterStartupScript(Page, Page.GetType(), "ChangeText", "ChangeText();ImportType();", true);
        }
        catch (Exception ex)
        {
            // Any failure releases the lock and calls KillExcel before the exception text is shown
            // as an alert.
            if (File.Exists(brimpPath))
            {
                File.Delete(brimpPath);
            }
            KillExcel();
            ShowAlertMessage(ex.Message);
        }
    }
    #endregion ClickImport

    /// <summary>
    /// Returns an empty string when this request has taken the lock by creating brimp.txt with the
    /// branch code. Otherwise it returns a message that tells apart this branch's own running
    /// import from another branch's.
    /// </summary>
    private string CheckImportProcessInUse()
    {
        string result = string.Empty;
        // The branch code is what gets written into the lock file and compared against it, so the
        // same branch is recognised on a later attempt.
        branchCode = new CompanyFacade().GetCompanyBranch(SessionHelper.Current.SelectedBranchID).Code;
        if (File.Exists(brimpPath))
        {
            string file = File.ReadAllText(brimpPath);
            if (branchCode == file)
            {
                result = "Import is in process.";
            }
            else
            {
                result = "Import is in use by another Branch.\\nTry again after some time.";
            }
        }
        else
        {
            try
            {
                // FileMode.CreateNew throws if the file already exists, so only one of two
                // requests racing past the check above can create it.
                using (StreamWriter wr = new StreamWriter(new FileStream(brimpPath, FileMode.CreateNew)))
                {
                    wr.Write(branchCode);
                }
                result = "";
            }
            catch (IOException) when (File.Exists(brimpPath))
            {
                // Another import made the file after the check above: refuse as if it had been there
                result = CheckImportProcessInUse();
            }
        }
        return result;
    }
    #endregion ClickEvents
    /// <summary>
    /// Each timer tick refreshes the queued-import status, so the label and the Import button
    /// follow the background job.
    /// </summary>
    protected void UpdateTime_Tick(object sender, EventArgs e)
    {
        ImportStatusMessage();
    }
    /// <summary>
    /// Does nothing without a configured queue. Imported or Failed shows the result and re-enables
    /// Import. Any other active status keeps Import disabled and registers ResetSessionTimeout.
    /// Queued shows "Under Progress...", and any other active status shows "Data Getting
    /// Imported...".
    /// </summary>
    private void ImportStatusMessage()
    {
        if (!string.IsNullOrEmpty(queuePath))
        {    
            var importDetails = new ImportExportFacade().GetCurImportDetails(SessionHelper.Current.SelectedBranchID);
            // A null result or NoReq means the branch has no request, so the label is cleared.
            if (importDetails != null && importDetails.CurStatus != Status.NoReq)
            {
                if(importDetails.CurStatus == Status.Imported || importDetails.CurStatus == Status.Failed)
                {
                    lblImportStatus.Text = importDetails.CurStatus == Status.Imported ? "Import Successfull. <br /> Records of quarter " + importDetails.MonthId + " imported at " + importDetails.ImportedDate : "Import Failed";
                    btnImport.Enabled = true;
                }
                else
                {
                    Page.ClientScript.RegisterStartupScript(GetType(), "SetSessionTimeOut", "ResetSessionTimeout()", true);
                    
                    lblImportStatus.Text = importDetails.CurStatus == Status.Queued ? "Under Progress..." : "Data Getting Imported...";
                    btnImport.Enabled = false;
                }
            }
            else
            {
                lblImportStatus.Text = "";
            }
        }
    }

    /// <summary>
    /// Picks the local private queue with the fewest waiting messages and sends it a
    /// caret-separated job description. It then records a Queued status row keyed by the message
    /// id, which ImportStatusMessage later reads.
    /// </summary>
    private void SendMessageToQueue(string filePath)
    {
        string connString = ConfigurationManager.ConnectionStrings["System.Data.SqlClient"].ConnectionString;
        SqlConnectionStringBuilder con = new SqlConnectionStringBuilder(connString);
        
        // When the ConnectionStringEncrypted setting is "1", the stored password is Base64-decoded
        // as ASCII text. The connection string is then rebuilt from the builder's parts, with the
        // decoded password and MultipleActiveResultSets turned on.
        if (ConfigurationManager.AppSettings["ConnectionStringEncrypted"] != null)
        {
            string encrypted = ConfigurationManager.AppSettings["ConnectionStringEncrypted"];
            if (encrypted == "1")
            {
                byte[] b = Convert.FromBase64String(con.Password);
                con.Password = System.Text.Encoding.ASCII.GetString(b);
                connString = "Data Source=" + con.DataSource + ";Max Pool Size=" + con.MaxPoolSize + ";User Id=" + con.UserID + ";Pwd=" + con.Password + ";MultipleActiveResultSets=TRUE;initial catalog=" + con.InitialCatalog;
            }
        }

        int branchId = SessionHelper.Current.SelectedBranchID;
        string finyear = hdnFinYear.Value;
        // Sent as computed here rather than read from IsKB, so the value always matches the box
        // state of this request.
        bool kbImport = chkCustID.Visible || chkCustID.Checked;
        quarter = Common.ConvertToInt(cmbQuarter.SelectedItem.Value);
        Dictionary<string, int> dict = new Dictionary<string, int>();
        MessageQueue[] privateQueues = MessageQueue.GetPrivateQueuesByMachine(".");
        MessageQueue queue = null;
        // Matches queue paths case-insensitively against queuePath with its first character
        // dropped. An empty queuePath matches no queue at all.
        var importQueues =
            (from messageQueue in privateQueues
             where !string.IsNullOrEmpty(queuePath) && messageQueue.Path.ToLower().Contains(queuePath.ToLower().Substring(1))
             select new
             {
                 Path = messageQueue.Path
             });
        // With no matching queue, nothing is sent and no status row is saved.
        if (importQueues.Count() == 0)
        {
            ShowAlertMessage("No Queues found.");
            return;
        }
        else
        {
            foreach (var privateQueue in importQueues)
            {
                // Keeps the part of the path after its first backslash and prefixes ".\", so the
                // queue is opened on the local machine. Each queue is counted and disposed in
                // turn.
                queue = new MessageQueue(".\\" + privateQueue.Path.Substring(privateQueue.Path.IndexOf("\\") +1 ));
                dict.Add(".\\" + privateQueue.Path.Substring(privateQueue.Path.IndexOf("\\") + 1), queue.GetAllMessages().Length);
                queue.Dispose();
            }

            // Chooses the smallest message count, taking the first key in dictionary order on a
            // tie. For example, counts of 3, 0 and 0 give the first of the two empty queues.
            string leastLoaded = (from item in dict
                         where item.Value == (from item1 in dict select item1.Value).Min()
                         select item.Key).First();

            queue = new MessageQueue(leastLoaded);

            Message msg = new Message();
            msg.Formatter = new BinaryMessageFormatter();
            // The ten fields, in order: file path, branch id, delete flag, form value, quarter,
            // knowledge-base flag, customer-ID flag, connection string, financial year, salary
            // flag. The receiver splits on "^", so a caret inside any field would shift the later
            // fields.
            msg.Body = filePath + "^" + branchId + "^" + chkDeleteRecords.Checked + "^" + cmbForm.SelectedItem.Value
                       + "^" + cmbQuarter.SelectedItem.Value + "^" + kbImport + "^" + chkCustID.Checked + "^" + connString
                       + "^" + finyear + "^" + rdbSalaryImport.Checked.ToString();
            queue.Send(msg);
            queue.Dispose();
            // QueueId keeps the part of the message id after its last backslash. IsRequestActive
            // with Queued is what ImportStatusMessage reports as "Under Progress...".
            ImportStatus status = new ImportStatus
            {
                BranchID = SessionHelper.Current.SelectedBranchID,
                MonthId = quarter,
                IsValid = false,
                IsRequestActive = true,
                QueueId = msg.Id.Substring(msg.Id.LastIndexOf("\\") + 1),
                CurStatus = Status.Queued
            };
            new ImportExportFacade().SaveImportStatusDetail(status);
            ShowAlertMessage("Importing request has been initiated. \\n" +
                            "\\Kindly revisit the Import screen after some time.");
        }
    }
}
