/*
 * Imports page code that loads deduction, salary and form records for the branch chosen in the
 * session and the form and quarter chosen in the dropdowns. The per-form methods stamp the import
 * object with those three values and hand it to an import routine. They then report an error
 * alert, a warnings file built from the part-payment warnings, or a success alert, and clear the
 * import data held in ViewState. CreateDeductionListVB writes deductions straight to the database:
 * it matches them to stored deductees, bulk-inserts the details, then rebuilds their links to
 * challans. ToNullDataTable turns any list of objects into the DataTable those bulk inserts take.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using Jalsano.Framework;
using Jalsano.Framework.Utils;
using Jalsano.Security;
using Jalsano.TDS.BusinessLayer;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.DataLayer.DataObjects;
using System.Collections;
using Excel;
using System.Linq;
using System.Web;
using System.Web.UI;

public partial class Import : BasePage
{
    #region Local methods
    /// <summary>
    /// Returns false as soon as either bulk insert fails, and true otherwise. A failure at the link
    /// step comes after the deduction rows are already inserted.
    /// </summary>
    private bool CreateDeductionListVB(List<DeductionForm27> deduction27)
    {
        // Stored deductees of this branch and the selected form; each row must carry REFERENCENO,
        // SERIALNO and DEDUCTEEID, which the join below reads.
        var existingDeductees = new ImportExportFacade().GetExistingDeducteeDetail(SessionHelper.Current.SelectedBranchID, Convert.ToInt32(cmbForm.SelectedItem.Value), 1);

        string nullString = null;

        // This is an inner join, so a deduction with no matching deductee is dropped, and a key
        // matching two deductees yields two details. With chkCustID checked, the key is the
        // trimmed, upper-cased customer ID against REFERENCENO, with the serial fixed at 0.
        // Otherwise the key is the deductee serial number against SERIALNO, with the ID fixed at
        // null. Total tax is income tax plus surcharge plus cess, and the effective rate compounds
        // them: rates 10, 10 and 4 give 10*0.10+10 = 11, then 11+11*0.04 = 11.44. When total tax
        // is zero, the deducted date is passed as GetNullableDate(null).
        var deductionDetails = deduction27.Join(
            existingDeductees.AsEnumerable(), ded => new { CustID = chkCustID.Checked ? ded.CustID.Trim().ToUpper() : null, DeducteeSerialNo = chkCustID.Checked ? 0 : ded.DeducteeSerialNo },
            deductee => new { CustID = chkCustID.Checked ? deductee.Field<string>("REFERENCENO").Trim().ToUpper() : null, DeducteeSerialNo = chkCustID.Checked ? 0 : deductee.Field<int>("SERIALNO") },
            (ded, deductee) =>
            new DeductionDetail(ded.DeductionSerialNo, -1, ded.Quarter, SessionHelper.Current.SelectedBranchID, ded.FormID, deductee.Field<int>("DEDUCTEEID"), 0, "", String.Empty, String.Empty, String.Empty, String.Empty, Common.ConvertToDecimal(ded.IncomeTaxAmount), Common.ConvertToDecimal(ded.SurchargeAmount), Common.ConvertToDecimal(ded.CessAmount), Common.ConvertToDecimal(ded.IncomeTaxAmount) + Common.ConvertToDecimal(ded.SurchargeAmount) + Common.ConvertToDecimal(ded.CessAmount), Common.ConvertToDecimal(ded.AmountOfPayment), Common.ConvertToDateTime(ded.AmountPaidCreditedDate), (Common.ConvertToDecimal(ded.IncomeTaxAmount) + Common.ConvertToDecimal(ded.SurchargeAmount) + Common.ConvertToDecimal(ded.CessAmount)) > 0 ? (Common.ConvertToDateTime(ded.TaxDeductedDate) == Common.DefaultDate ? GetNullableDate(Common.ConvertToDateTime(ded.TaxDeductedDate)) : Common.ConvertToDateTime(ded.TaxDeductedDate)) : GetNullableDate(null), ded.SectionID, Convert.ToDecimal(ded.IncomeTaxRate), Convert.ToDecimal(ded.SurchargeRate), Convert.ToDecimal(ded.CessRate), Convert.ToDecimal((ded.IncomeTaxRate * (ded.SurchargeRate / 100) + ded.IncomeTaxRate) + ((ded.IncomeTaxRate * (ded.SurchargeRate / 100) + ded.IncomeTaxRate) * (ded.CessRate / 100))), ded.NonDeductionReason, 0, 0, "", 0, 1, Common.ConvertToDecimal(ded.IncomeTaxAmount), Common.ConvertToDecimal(ded.SurchargeAmount), Common.ConvertToDecimal(ded.CessAmount), Common.ConvertToDecimal(ded.IncomeTaxAmount) + Common.ConvertToDecimal(ded.SurchargeAmount) + Common.ConvertToDecimal(ded.CessAmount), ded.DeductionSerialNo, Common.ConvertToDecimal(ded.AmountOfPayment), "", 3, GetNullableInt(null), GetNullableInt(null), GetNullableInt(null), GetNullableBool(null), GetNullableInt(null), GetNullableInt(null), GetNullableInt(null), GetNullableInt(null), GetNullableDouble(null), GetNullableDate(null), GetNullableDate(null), GetNullableInt(null), GetNullableInt(null), GetNullableInt(null), 0, GetNullableDouble(null), GetNullableDouble(null), "", GetNullableDate(null), 0, ded.CertNo.ToUpper(), ded.RateAsPer, ded.AckNo, ded.RemittanceID, ded.CountryID, GetNullableInt(null), GetNullableInt(null), 0, nullString, GetNullableInt(null), GetNullableInt(null), nullString, nullString, nullString, nullString, GetNullableInt(null), nullString, nullString, nullString, ded.AMTCASHDRAWN)).ToList();

        // ToNullDataTable turns the details into the table to insert. On failure nothing after
        // this runs, so no challan links are touched.
        if (!DB.BulkInsert(ToNullDataTable(deductionDetails), "DEDUCTIONDETAIL"))
            return false;

        // The deductions are read back after the insert so that the new rows' DEDUCTIONIDs can be
        // found; form 3 and the quarter dropdown select the rows.
        var existingDeductions = new ImportExportFacade().GetExistingDeductionDetail(SessionHelper.Current.SelectedBranchID, 3, Convert.ToInt32(cmbQuarter.SelectedItem.Value));
        var challans = new ImportExportFacade().GetChallanDetail(SessionHelper.Current.SelectedBranchID, 3, Convert.ToInt32(cmbQuarter.SelectedItem.Value));

        // These are pairs of serial number and database ID, used to turn the import's serial
        // numbers into IDs for the link rows.
        var dedIDs = existingDeductions.AsEnumerable().Select(ded => new { SerialNo = ded.Field<int>("SERIALNO"), DeductionID = ded.Field<int>("DEDUCTIONID") }).ToList();
        var chaIDs = challans.AsEnumerable().Select(cha => new { SerialNo = cha.Field<int>("SERIALNO"), ChallanID = cha.Field<int>("CHALLANID") }).ToList();

        //This is to find out the list of the bridge entries to delete
        String StrIDs = String.Empty;
        // Builds a list of the IDs of this import's deductions such as ",12,15,20". The TrimStart
        // below strips the leading comma to give "12,15,20".
        foreach (var id in dedIDs.Join(deduction27, d => d.SerialNo, ded => ded.DeductionSerialNo, (d, ded) => d))
        {
            StrIDs = StrIDs + "," + id.DeductionID.ToString();
        }
        StrIDs = StrIDs.TrimStart(',');
        // Existing deduction-challan links for these deductions are removed first, so re-importing
        // does not leave duplicate links; the links of the other stored deductions stay.
        new ImportExportFacade().DeleteDedChalink(StrIDs);

        // Each deduction is mapped to its DEDUCTIONID by serial number, then to a challan by its
        // ChallanSerialNo. A deduction whose challan serial number matches no stored challan gets
        // no link row. The anonymous type's property names become the column names of the inserted
        // table.
        var bridge = deduction27.Join(dedIDs, ded => ded.DeductionSerialNo, dedID => dedID.SerialNo, (ded, dedID) => new { ded, dedIDs = dedID })
            .Join(chaIDs, d => d.ded.ChallanSerialNo, cha => cha.SerialNo, (d, cha) =>
                new { DeductionID = -1, DeductionDetailID = d.dedIDs.DeductionID, ChallanID = cha.ChallanID, BranchID = SessionHelper.Current.SelectedBranchID }).ToList();

        //This is to insert the bridge entries
        if (!DB.BulkInsert(ToNullDataTable(bridge), "DEDCHALINK"))
            return false;

        return true;
    }

    /// <summary>
    /// Used to fetch the maximum pan reference number for reference numbers without pan numbers
    /// </summary>
    private string GetMaxPanReference(string pan)
    {
        // panRef is a field kept between calls. The first call, when panRef is empty, stores the
        // given pan as it is; each later call returns the next number after the stored one. For
        // example, "NOPAN00041" becomes "00041", then 42, then "00042", and finally "NOPAN00042".
        if (panRef == "")
        {
            panRef = pan;
        }
        else
        {
            // Everything from index 5 on must be digits, or Convert.ToInt32 throws a
            // FormatException. If panRef is null rather than empty, this Substring call throws.
            panRef = panRef.Substring(5);
            panRef = (Convert.ToInt32(panRef) + 1).ToString();
            // The number is padded to five digits only. From 100000 on it is kept whole, for
            // example "NOPAN100000".
            while (panRef.Length < 5)
            {
                panRef = "0" + panRef;
            }
            panRef = "NOPAN" + panRef;
        }
        return panRef;
    }

    public static DataTable ToNullDataTable<T>(IEnumerable<T> items)
    {
        // The table is named after the element type and gets one column per public instance
        // property, named like it. An empty list gives the columns and no rows.
        var tb = new DataTable(typeof(T).Name);

        var props = typeof(T).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
        foreach (var prop in props)
        {
            // A DataColumn cannot take a Nullable<> type, so a nullable property gets a column of
            // its underlying type.
            var type = prop.PropertyType;
            // if this is a Nullable<> type

            if (type.IsGenericType && type.GetGenericTypeDefinition().Equals(typeof(Nullable<>)))
                // get the underlying type, eg. if type is Nullable<int> then this will return just int
                type = new System.ComponentModel.NullableConverter(type).UnderlyingType;
            tb.Columns.Add(prop.Name, type);
        }
        foreach (var item in items)
        {
            var values = new object[props.Length];
            for (var i = 0; i < props.Length; i++)
            {
                // Values are read in the order GetProperties returned, which is the same order the
                // columns were added in.
                values[i] = props[i].GetValue(item, null);
            }

            tb.Rows.Add(values);
        }
        return tb;
    }
    #region Import Friend Methods
    private void ImportForm26(ImportExportForm26 form26Import, string filepath, List<ErrorList> partPaymentWarnings)
    {
        bool imported = false;

        // The branch, form and quarter are set on the import object before the records go in; they
        // come from the session and the current dropdown picks.
        form26Import.BranchID = SessionHelper.Current.SelectedBranchID;
        form26Import.FormID = Convert.ToInt16(cmbForm.SelectedItem.Value);
        form26Import.Quarter = Convert.ToInt16(cmbQuarter.SelectedItem.Value);

        // The result of Import26Records alone decides between the error alert and the reporting
        // step below.
        if (Import26Records(form26Import, 2))
        {
            imported = true;
        }
        else { ShowAlertMessage("Error occurred during importing."); }

        // The warnings file, or else the success alert, comes only when the import succeeded. After
        // a failure, the user sees the error alert alone.
        if (partPaymentWarnings.Count > 0 && imported)
        {
            // The list's element type, read from its generic argument, tells ConvertToDataSet how
            // to build columns. The first table is renamed DeductionErrorList before the file is
            // written to filepath.
            DataSet Errors = Jalsano.Framework.Utils.ListConvertor.ConvertToDataSet(partPaymentWarnings.GetType().GetGenericArguments()[0], partPaymentWarnings);
            Errors.Tables[0].TableName = "DeductionErrorList";
            GenerateErrorFile(Errors, filepath);
            hlnkOpenErrors.Text = "View Warning(s)";
            ShowAlertMessage("Some deduction(s) are skipped due to partpayment");
        }
        else if (imported)
            ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "alert", "ShowAlert();", true);

        // Both keys are cleared on success and on failure alike, so held records and errors do not
        // carry into the next postback.
        ViewState["importRecords"] = null;
        ViewState["errorList"] = null;
    }

    /// <summary>
    /// Follows the same flow as ImportForm26, passing 3 to Import27Records. It ends with a plain
    /// success alert rather than the ShowAlert startup script.
    /// </summary>
    private void ImportForm27(ImportExportForm27 form27Import, string filepath, List<ErrorList> partPaymentWarnings)
    {
        bool imported = false;

        form27Import.BranchID = SessionHelper.Current.SelectedBranchID;
        form27Import.FormID = Convert.ToInt16(cmbForm.SelectedItem.Value);
        form27Import.Quarter = Convert.ToInt16(cmbQuarter.SelectedItem.Value);

        if (Import27Records(form27Import, 3))
        {
            imported = true;
        }
        else { ShowAlertMessage("Error occurred during importing."); }

        if (partPaymentWarnings.Count > 0 && imported)
        {
            DataSet Errors = Jalsano.Framework.Utils.ListConvertor.ConvertToDataSet(partPaymentWarnings.GetType().GetGenericArguments()[0], partPaymentWarnings);
            Errors.Tables[0].TableName = "DeductionErrorList";
            GenerateErrorFile(Errors, filepath);
            hlnkOpenErrors.Text = "View Warning(s)";
            ShowAlertMessage("Some deduction(s) are skipped due to partpayment");
        }
        else if (imported)
            ShowAlertMessage("Data imported successfully.");

        ViewState["importRecords"] = null;
        ViewState["errorList"] = null;
    }

    private void ImportForm27E(string filepath, List<ErrorList> partPaymentWarnings)
    {
        #region Import Form 27E
        // Unlike the other form methods, this one stamps the form27EImport field rather than a
        // parameter and imports it through ImportExportFacade.ImportExcel.
        form27EImport.BranchID = SessionHelper.Current.SelectedBranchID;
        form27EImport.FormID = Convert.ToInt16(cmbForm.SelectedItem.Value);
        form27EImport.Quarter = Convert.ToInt16(cmbQuarter.SelectedItem.Value);

        // The delete flag comes from chkDeleteRecords. The customer-ID flag is sent as true only
        // when chkCustID is both checked and visible.
        if (new ImportExportFacade().ImportExcel(form27EImport, true, chkDeleteRecords.Checked, true, (chkCustID.Checked && chkCustID.Visible)))
        {
            if (partPaymentWarnings.Count > 0)
            {
                DataSet Errors = Jalsano.Framework.Utils.ListConvertor.ConvertToDataSet(partPaymentWarnings.GetType().GetGenericArguments()[0], partPaymentWarnings);
                Errors.Tables[0].TableName = "DeductionErrorList";
                GenerateErrorFile(Errors, filepath);
                hlnkOpenErrors.Text = "View Warning(s)";
                ShowAlertMessage("Some deduction(s) are skipped due to partpayment");
            }
            else
                ShowAlertMessage("Data imported successfully.");
        }
        else { ShowAlertMessage("Error occurred during importing."); }
        ViewState["importRecords"] = null;
        ViewState["errorList"] = null;
        #endregion
    }

    private void ImportSalary(List<ImportExportSalary> salaryDetails)
    {
        // The delete flag comes from chkDeleteRecords, as in the Form 27E import.
        if (!ImportSalaryDetails(salaryDetails, chkDeleteRecords.Checked))
            ShowAlertMessage("Data imported successfully.");
        else { ShowAlertMessage("Error occurred during importing."); }

        // Only importRecords is cleared here; errorList is left in ViewState.
        ViewState["importRecords"] = null;
    }

    #endregion
    #endregion
}
