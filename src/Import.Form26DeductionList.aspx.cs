/*
 * Imports spreadsheet deduction rows into stored deduction records and links each one to its
 * challan. CreateDeductionList first matches each imported row to a stored deductee of the
 * selected branch and form, and bulk-inserts the resulting rows into DEDUCTIONDETAIL. It then
 * reads the stored deductions and challans back to learn their IDs, and deletes this import's old
 * deduction-challan links. Finally it bulk-inserts new links into DEDCHALINK. The order matters:
 * the links need the deduction IDs that exist only after the first insert.
 */
using System;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using Jalsano.Framework;
using Jalsano.TDS.BusinessLayer;
using Excel;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.DataLayer.DataObjects;

public partial class Import : BasePage
{
    /// <summary>
    /// Returns false as soon as either bulk insert fails, and true only when both succeed. Nothing
    /// already written by an earlier step is rolled back.
    /// </summary>
    private bool CreateDeductionList(List<DeductionForm26> deduction26)
    {
        // The form ID is read from the selected item of cmbForm, so a form must be selected before
        // this runs.
        DataTable existingDeductees = new ImportExportFacade().GetExistingDeducteeDetail(SessionHelper.Current.SelectedBranchID, Convert.ToInt32(cmbForm.SelectedItem.Value), 1);

        #region - Deduction -

        // A typed null string is used because an anonymous-type member cannot be initialised with
        // the bare null literal. Without it, EmployerName and the other string columns would have
        // no type.
        string nullString = null;
        // This is an inner join with two modes chosen by chkCustID. When checked, rows match on
        // the trimmed, upper-cased CustID against REFERENCENO, and SerialNo is forced to 0 on both
        // sides. When unchecked, CustID is null on both sides and rows match on DeducteeSerialNo
        // against SERIALNO. Imported rows without a matching deductee are dropped. A row matching
        // two deductees is emitted twice.
        var DeductionList = deduction26.Join(existingDeductees.AsEnumerable(),

                                                ded => new { CustID = chkCustID.Checked ? ded.CustID.Trim().ToUpper() : null, SerialNo = chkCustID.Checked ? 0 : ded.DeducteeSerialNo },
                                                deductee => new { CustID = chkCustID.Checked ? deductee.Field<string>("REFERENCENO").Trim().ToUpper() : null, SerialNo = chkCustID.Checked ? 0 : deductee.Field<int>("SERIALNO") },

                                                (ded, deductee) => new { ded, deductee })

                                                .Select(d => new
                                                {
                                                    d.ded,
                                                    d.deductee,
                                                    taxRate = (Common.ConvertToDouble(d.ded.IncomeTaxRate) * (Common.ConvertToDouble(d.ded.SurchargeRate) / 100)
                                                    + Common.ConvertToDouble(d.ded.IncomeTaxRate)) * (Common.ConvertToDouble(d.ded.CessRate) / 100)
                                                    + (
                                                    (Common.ConvertToDouble(d.ded.IncomeTaxRate) * (Common.ConvertToDouble(d.ded.SurchargeRate) / 100)
                                                    + Common.ConvertToDouble(d.ded.IncomeTaxRate)))
                                                })
                                                .Select(d => new
                                                {
                                                    DEDUCTIONSERIALNO = d.ded.DeductionSerialNo,
                                                    ID = -1,
                                                    QUARTER = d.ded.Quarter,
                                                    BRANCHID = SessionHelper.Current.SelectedBranchID,
                                                    FORMID = d.ded.FormID,
                                                    DEDUCTEEID = d.deductee.Field<int>("DEDUCTEEID"),
                                                    DEDUCTEETYPE = 0,
                                                    DEDUCTEENAME = "",
                                                    CERTNO = string.Empty,
                                                    CALLERSNAME = string.Empty,
                                                    CALLERSERIAL = string.Empty,
                                                    CUSTOMID = string.Empty,
                                                    INCOMETAXAMOUNT = Common.ConvertToDecimal(d.ded.IncomeTaxAmount),
                                                    SURCHARGEAMOUNT = Common.ConvertToDecimal(d.ded.SurchargeAmount),
                                                    EDUCESSAMOUNT = Common.ConvertToDecimal(d.ded.CessAmount),
                                                    TOTALAMOUNTDEDUCTED = Common.ConvertToDecimal(d.ded.IncomeTaxAmount) + Common.ConvertToDecimal(d.ded.SurchargeAmount) + Common.ConvertToDecimal(d.ded.CessAmount),
                                                    DATEAMOUNTPAID = Common.ConvertToDecimal(d.ded.AmountOfPayment),
                                                    MINIMUMALTREQD = Common.ConvertToDateTime(d.ded.AmountPaidCreditedDate),
                                                    DEDUCTIONDATE = Common.ConvertToDecimal(d.ded.IncomeTaxAmount) + Common.ConvertToDecimal(d.ded.SurchargeAmount) + Common.ConvertToDecimal(d.ded.CessAmount) > 0 ? Common.ConvertToDateTime(d.ded.TaxDeductedDate) == Common.DefaultDate ? GetNullableDate(Common.ConvertToDateTime(d.ded.TaxDeductedDate)) : Common.ConvertToDateTime(d.ded.TaxDeductedDate) : GetNullableDate(null),
                                                    PERMANATIONACCOUNTNOID = d.ded.SectionID,
                                                    INCOMETAXRATE = Convert.ToDecimal(d.ded.IncomeTaxRate),
                                                    SURCHARGERATE = Convert.ToDecimal(d.ded.SurchargeRate),
                                                    EDUCESSRATE = Convert.ToDecimal(d.ded.CessRate),
                                                    FINALINTRATEAPPLIED = d.taxRate,
                                                    NONDEDUCTIONREASON = d.ded.NonDeductionReason,
                                                    CRITERIAFlag = 0,
                                                    PANID = 0,
                                                    DEDUCTEENAME1 = "",
                                                    DEDUCTEETYPE1 = 0,
                                                    DTAAResidencyFlag = 1,
                                                    ACTIONAMOUNT = Common.ConvertToDecimal(d.ded.IncomeTaxAmount),
                                                    TAXAMOUNT = Common.ConvertToDecimal(d.ded.SurchargeAmount),
                                                    TOTALTAXAMOUNT = Common.ConvertToDecimal(d.ded.CessAmount),
                                                    TOTALACTIONAMOUNTDEDUCTED = Common.ConvertToDecimal(d.ded.IncomeTaxAmount) + Common.ConvertToDecimal(d.ded.SurchargeAmount) + Common.ConvertToDecimal(d.ded.CessAmount),
                                                    DEDUCTEESERIALNO = d.ded.DeductionSerialNo,
                                                    BALANCEAMOUNT = Common.ConvertToDecimal(d.ded.AmountOfPayment),
                                                    ADDITIONALFIELD1 = d.ded.ADDITIONALFIELD1,
                                                    LowerDeductionMethod = 3,
                                                    PANException1 = GetNullableBool(null),
                                                    PANException2 = GetNullableInt(null),
                                                    PANException3 = GetNullableInt(null),
                                                    PANException4 = GetNullableInt(null),
                                                    ExemptionTransactionSeqNo = d.ded.TRANSACTIONSEQNO,
                                                    ExemptionFileUploadID = GetNullableInt(null),
                                                    ExemptionFileVersion = GetNullableInt(null),
                                                    ExemptionRemittanceDate = GetNullableInt(null),
                                                    ExemptionLowDedAmount = GetNullableDouble(null),
                                                    ExemptionScanDate = GetNullableDate(null),
                                                    LowDedSubmissionDate = GetNullableDate(null),
                                                    LowDedExemptionStatus = GetNullableInt(null),
                                                    CertValidFrom = GetNullableInt(null),
                                                    CertValidUpto = 0,
                                                    EmployerCertNo = GetNullableInt(null),
                                                    IssuedByAO = 0,
                                                    AnnualPerquisite = GetNullableDouble(null),
                                                    AnnualProfitsInLieu = GetNullableDouble(null),
                                                    NameOfTax = "",
                                                    CertificateDate = GetNullableDate(null),
                                                    EmployerPAN = d.ded.CertNo.ToUpper(),
                                                    EmployerName = nullString,
                                                    EmployerAdd = nullString,
                                                    TransMode = GetNullableInt(null),
                                                    WarrentDate = GetNullableInt(null),
                                                    OverrideFlag = GetNullableInt(null),
                                                    TANImpFlag = GetNullableInt(null),
                                                    Manual = 0,
                                                    CustomID = nullString,
                                                    OldChallanID = GetNullableInt(null),
                                                    OldChallanidSerialNo = GetNullableInt(null),
                                                    dedforcde = nullString,
                                                    Typeofempexpaa = nullString,
                                                    payeecountrycode = nullString,
                                                    StateAlphaCode = nullString,
                                                    StateCode = GetNullableInt(null),
                                                    ddo_tan = nullString,
                                                    ddo_name = nullString,
                                                    ddo_add = nullString,
                                                    AMTCASHDRAWN = d.ded.AMTCASHDRAWN
                                                }).ToList();

        #endregion

        // The anonymous rows are turned into a table and written in one bulk insert. On failure no
        // links are touched.
        if (!DB.BulkInsert(ToNullDataTable(DeductionList), "DEDUCTIONDETAIL"))
            return false;
        #region - Dedchalink -

        // The deductions are re-read after the insert so that the rows just written come back with
        // their DEDUCTIONIDs. The quarter comes from cmbQuarter, so it must also be selected.
        DataTable existingDeductionIDs = new ImportExportFacade().GetExistingDeductionDetail(SessionHelper.Current.SelectedBranchID, 2, Convert.ToInt32(cmbQuarter.SelectedItem.Value));
        // Challans of the same branch and quarter supply the CHALLANIDs that the links point to.
        DataTable existingChallanIDs = new ImportExportFacade().GetChallanDetail(SessionHelper.Current.SelectedBranchID, 2, Convert.ToInt32(cmbQuarter.SelectedItem.Value));

        // Only serial number and ID are kept, giving a lookup from a deduction's serial number to
        // its stored ID.
        var DedIDALL = existingDeductionIDs.AsEnumerable().Select(ded => new { SerialNo = ded.Field<int>("SERIALNO"), DeductionID = ded.Field<int>("DEDUCTIONID") }).ToList();

        // Same reduction for challans: challan serial number to stored challan ID.
        var ChaIDAll = existingChallanIDs.AsEnumerable().Select(cha => new { SerialNo = cha.Field<int>("SERIALNO"), ChallanID = cha.Field<int>("CHALLANID") }).ToList();

        // Builds a comma-separated list of the IDs of this import's deductions, e.g. IDs 5, 7, 9
        // give ",5,7,9" before the leading comma is stripped.
        string _DedIDs = string.Empty;
        // Matches stored deductions to imported rows by deduction serial number. A serial that
        // appears more than once on either side adds its ID more than once.
        foreach (var ids in DedIDALL.Join(deduction26, d => d.SerialNo, ded => ded.DeductionSerialNo, (d, ded) => d))
        {
            _DedIDs += "," + ids.DeductionID.ToString();
        }

        // With none of them stored the list stays empty and is passed on as an empty string.
        if (_DedIDs.Trim().Length > 0)
        {
            // The string holds only commas and digits, so a non-empty value always starts with the
            // comma that is cut here. For example, ",5,7,9" becomes "5,7,9".
            _DedIDs = _DedIDs.Substring(1);
        }

        // Existing links for these deductions are deleted before they are rebuilt, so rerunning
        // the import does not leave duplicate links; the links of the other stored deductions
        // stay. The delete is not undone if the insert below fails.
        new ImportExportFacade().DeleteDedChalink(_DedIDs);

        // Each imported row is chained first to its stored deduction ID by DeductionSerialNo, then
        // to a stored challan ID by ChallanSerialNo. A row whose challan serial has no stored
        // challan gets no link, with no error. For example, deduction serial 3 stored as ID 40,
        // with challan serial 2 stored as ID 11, yields one link (40, 11) with ID -1.
        var DedChalink = deduction26.Join(DedIDALL,
                                                  ded => ded.DeductionSerialNo
                                            , dedIDs => dedIDs.SerialNo,
                                                  (ded, dedIDs) => new { ded, dedIDs })
                                                  .Join(ChaIDAll
                                                  , d => d.ded.ChallanSerialNo
                                            , chaIDs => chaIDs.SerialNo,
                                                (d, chaIDs) => new { ID = -1, DEDUCTIONID = d.dedIDs.DeductionID, CHALLANID = chaIDs.ChallanID, BRANCHID = SessionHelper.Current.SelectedBranchID })
                                            .ToList();
        // If this insert fails, the deduction rows from the first insert stay, and so does the
        // delete of the old links. They are left with no challan links.
        if (!DB.BulkInsert(ToNullDataTable(DedChalink), "DEDCHALINK"))
            return false;

        // Reached only when both bulk inserts report success.
        return true;

        #endregion
    }
}
