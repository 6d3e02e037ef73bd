using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Jalsano.Framework;
using Jalsano.Security;
using Jalsano.TDS.BusinessObjects;
using Jalsano.WebLicense;

public partial class Import : BasePage, global::System.Web.SessionState.IRequiresSessionState
{
    #region Controls

    /// <summary>
    /// hdnDeleteExistingRecords control.
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField hdnDeleteExistingRecords;

    /// <summary>
    /// hdnFinYear control.
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField hdnFinYear;

    /// <summary>
    /// hdnEnableButton control.
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField hdnEnableButton;

    /// <summary>
    /// hdnIsQuarterLocked control.
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField hdnIsQuarterLocked;

    /// <summary>
    /// hdnHide control.
    /// </summary>
    protected global::System.Web.UI.WebControls.HiddenField hdnHide;

    /// <summary>
    /// UpdateTimer control.
    /// </summary>
    protected global::System.Web.UI.Timer UpdateTimer;

    /// <summary>
    /// rdbDedChallanImport control.
    /// </summary>
    protected global::System.Web.UI.WebControls.RadioButton rdbDedChallanImport;

    /// <summary>
    /// rdbSalaryImport control.
    /// </summary>
    protected global::System.Web.UI.WebControls.RadioButton rdbSalaryImport;

    /// <summary>
    /// cmbForm control.
    /// </summary>
    protected global::System.Web.UI.WebControls.DropDownList cmbForm;

    /// <summary>
    /// chkMaster control.
    /// </summary>
    protected global::System.Web.UI.WebControls.CheckBox chkMaster;

    /// <summary>
    /// cmbQuarter control.
    /// </summary>
    protected global::System.Web.UI.WebControls.DropDownList cmbQuarter;

    /// <summary>
    /// uploadfile control.
    /// </summary>
    protected global::System.Web.UI.WebControls.FileUpload uploadfile;

    /// <summary>
    /// chkCustID control.
    /// </summary>
    protected global::System.Web.UI.WebControls.CheckBox chkCustID;

    /// <summary>
    /// lblCustID control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label lblCustID;

    /// <summary>
    /// tdCustID control.
    /// </summary>
    protected global::System.Web.UI.HtmlControls.HtmlTableCell tdCustID;

    /// <summary>
    /// chkDeleteRecords control.
    /// </summary>
    protected global::System.Web.UI.WebControls.CheckBox chkDeleteRecords;

    /// <summary>
    /// lblCheckBoxText control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label lblCheckBoxText;

    /// <summary>
    /// btnImport control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Button btnImport;

    /// <summary>
    /// hlnkOpenErrors control.
    /// </summary>
    protected global::System.Web.UI.WebControls.HyperLink hlnkOpenErrors;

    /// <summary>
    /// hlnkOpenWarnings control.
    /// </summary>
    protected global::System.Web.UI.WebControls.HyperLink hlnkOpenWarnings;

    /// <summary>
    /// ifrmSession control.
    /// </summary>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl ifrmSession;

    /// <summary>
    /// lblStatus control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label lblStatus;

    /// <summary>
    /// lblImportStatus control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label lblImportStatus;

    /// <summary>
    /// lblStatus_Of_File control.
    /// </summary>
    protected global::System.Web.UI.WebControls.Label lblStatus_Of_File;

    /// <summary>
    /// updatePanel control.
    /// </summary>
    protected global::System.Web.UI.UpdatePanel updatePanel;

    #endregion Controls

    #region Fields (10) 

    /// <summary>
    /// These dates start as DateTime.MinValue until code assigns them. Check that they have been
    /// set before using them to filter records by quarter.
    /// </summary>
    private DateTime startDateOfQuarter;
    private DateTime EndDateOfQuarter;
    /// <summary>
    /// Each page request gets a new instance of this class, so these import objects are rebuilt on
    /// every postback and keep nothing between requests. Anything that must last across postbacks
    /// has to be kept in the hidden fields, view state or session.
    /// </summary>
    private ImportExportForm24 form24Import = new ImportExportForm24();
    private ImportExportForm26 form26Import = new ImportExportForm26();
    private ImportExportForm27 form27Import = new ImportExportForm27();
    /// <summary>
    /// This field has the same type as form27Import but is a separate instance, so the two import
    /// paths do not share state.
    /// </summary>
    private ImportExportForm27 form27EImport = new ImportExportForm27();
    /// <summary>
    /// The salary list starts empty on every request, never null, so code can add to it without
    /// checking for null first.
    /// </summary>
    private List<ImportExportSalary> salaryDetails = new List<ImportExportSalary>();
    /// <summary>
    /// This value is zero until it is assigned, and it is not carried over from an earlier request.
    /// </summary>
    private int quarter;
    private int sectionID;
    /// <summary>
    /// The Hashtable is untyped, so its keys and values are plain objects and must be cast when
    /// read. It starts out empty on every request.
    /// </summary>
    private Hashtable excelProcessIds = new Hashtable();

    #endregion Fields 
}
