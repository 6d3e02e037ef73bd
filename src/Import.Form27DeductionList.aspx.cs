/*
 * Imports a list of deduction rows for the selected branch and writes them, with their challan
 * links, to the database. The method first matches each imported row to a stored deductee and bulk
 * inserts the resulting deduction rows. It then reloads the stored deductions and challans for the
 * selected quarter to learn their generated IDs. Those IDs are used to delete this import's old
 * deduction–challan links and insert new ones. The reload must come after the first insert,
 * because the new rows only receive DEDUCTIONID values once they are stored.
 */
using System;
using System.Collections.Generic;
using Excel;
using System.Data;
using Jalsano.TDS.BusinessLayer;
using Jalsano.Framework;
using Jalsano.TDS.BusinessObjects;
using System.Linq;
using System.Data.OleDb;
using Jalsano.TDS.DataLayer.DataObjects;

public partial class Import : BasePage, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Returns false as soon as either bulk insert fails and true when both succeed. When the link
    /// insert fails, the old links have already been deleted by then.
    /// </summary>
    private bool CreateDeductionList(List<DeductionForm27> deduction27)
    {
        // Loads the deductees stored for the selected branch and for the form chosen in cmbForm.
        // Their REFERENCENO, SERIALNO and DEDUCTEEID columns drive the join below.
        DataTable dtDeductee = (new ImportExportFacade()).GetExistingDeducteeDetail(SessionHelper.Current.SelectedBranchID, Convert.ToInt32(cmbForm.SelectedItem.Value), 1);
        string nullString = null;

        // The join key has two parts. When chkCustID is checked, the trimmed, upper-cased customer
        // ID is compared with REFERENCENO, and the second part is fixed at 0. Otherwise the first
        // part is null and DeducteeSerialNo is compared with SERIALNO. Rows with no matching
        // deductee are dropped, and a key matched by several deductees yields several rows.
        // TotalTaxRate compounds the rates: with rates 10, 10 and 3, this gives 10×0.10+10 = 11,
        // then 11 + 11×0.03 = 11.33. TaxDeductedDate stays null when the three amounts sum to
        // zero.
        var newdeduction = (from ded in deduction27 join deductee in dtDeductee.AsEnumerable() on new { ID1 = chkCustID.Checked ? ded.CustID.Trim().ToUpper() : null, ID2 = chkCustID.Checked ? 0 : ded.DeducteeSerialNo } equals new { ID1 = chkCustID.Checked ? deductee.Field<String>("REFERENCENO").Trim().ToUpper() : null, ID2 = chkCustID.Checked ? 0 : deductee.Field<Int32>("SERIALNO") } select new { ded.DeductionSerialNo, ChallanID = -1, ded.Quarter, BranchID = SessionHelper.Current.SelectedBranchID, ded.FormID, DeducteeID = deductee.Field<Int32>("DEDUCTEEID"), AckID = 0, AckNo = "", RecordStatusCode = String.Empty, DeducteeCode = String.Empty, ControllingCCode = String.Empty, DeducteeCitizenCode = String.Empty, TaxAmount = Common.ConvertToDecimal(ded.IncomeTaxAmount), SurchargeAmount = Common.ConvertToDecimal(ded.SurchargeAmount), EducationCessAmount = Common.ConvertToDecimal(ded.CessAmount), SubTotalAmount = Common.ConvertToDecimal(ded.IncomeTaxAmount) + Common.ConvertToDecimal(ded.SurchargeAmount) + Common.ConvertToDecimal(ded.CessAmount), TotalTaxDeposited = Common.ConvertToDecimal(ded.AmountOfPayment), DeductionDate = Common.ConvertToDateTime(ded.AmountPaidCreditedDate), TaxDeductedDate = Common.ConvertToDecimal(ded.IncomeTaxAmount) + Common.ConvertToDecimal(ded.SurchargeAmount) + Common.ConvertToDecimal(ded.CessAmount) > 0 ? ((Common.ConvertToDateTime(ded.TaxDeductedDate) == Common.DefaultDate) ? GetNullableDate(Common.ConvertToDateTime(ded.TaxDeductedDate)) : Common.ConvertToDateTime(ded.TaxDeductedDate)) : GetNullableDate(null), ded.SectionID, IncomeTaxRate = Convert.ToDecimal(ded.IncomeTaxRate), SurchargeRate = Convert.ToDecimal(ded.SurchargeRate), CessRate = Convert.ToDecimal(ded.CessRate), TotalTaxRate = Convert.ToDecimal(ded.IncomeTaxRate * (ded.SurchargeRate / 100.0) + ded.IncomeTaxRate + ((ded.IncomeTaxRate * (ded.SurchargeRate / 100.0) + ded.IncomeTaxRate) * (ded.CessRate / 100.0))), ded.NonDeductionReason, SubBranchID = 0, CompanyID = 0, CompanyName = "", StatusID = 0, AckType = 1, IncomeTaxDeducted = Common.ConvertToDecimal(ded.IncomeTaxAmount), SurchargeDeducted = Common.ConvertToDecimal(ded.SurchargeAmount), CessDeducted = Common.ConvertToDecimal(ded.CessAmount), TotalTax = Common.ConvertToDecimal(ded.IncomeTaxAmount) + Common.ConvertToDecimal(ded.SurchargeAmount) + Common.ConvertToDecimal(ded.CessAmount), SerialNo = ded.DeductionSerialNo, RequestQueueID = Common.ConvertToDecimal(ded.AmountOfPayment), ded.ADDITIONALFIELD1, ADDITIONALFIELD2 = 3, ADDITIONALFIELD3 = GetNullableBool(null), ADDITIONALFIELD4 = GetNullableInt(null), ADDITIONALFIELD5 = GetNullableInt(null), ADDITIONALFIELD6 = GetNullableInt(null), ADDITIONALFIELD7 = ded.TRANSACTIONSEQNO, ADDITIONALFIELD8 = GetNullableInt(null), ADDITIONALFIELD9 = GetNullableInt(null), ADDITIONALFIELD10 = GetNullableInt(null), ADDITIONALFIELD11 = GetNullableDouble(null), ADDITIONALFIELD12 = GetNullableDate(null), ADDITIONALFIELD13 = GetNullableDate(null), ADDITIONALFIELD14 = GetNullableInt(null), ADDITIONALFIELD15 = GetNullableInt(null), ADDITIONALFIELD16 = 0, ADDITIONALFIELD17 = GetNullableInt(null), ADDITIONALFIELD18 = 0, ADDITIONALFIELD19 = GetNullableDouble(null), ADDITIONALFIELD20 = GetNullableDouble(null), ADDITIONALFIELD21 = "", ADDITIONALFIELD22 = GetNullableDate(null), ADDITIONALFIELD23 = ded.CertNo.ToUpper(), ADDITIONALFIELD24 = ded.RateAsPer, ADDITIONALFIELD25 = ded.AckNo, ADDITIONALFIELD26 = ded.RemittanceID, ADDITIONALFIELD27 = ded.CountryID, ADDITIONALFIELD28 = GetNullableInt(null), ADDITIONALFIELD29 = GetNullableInt(null), ADDITIONALFIELD30 = 0, ADDITIONALFIELD31 = nullString, ADDITIONALFIELD32 = GetNullableInt(null), ADDITIONALFIELD33 = GetNullableInt(null), ADDITIONALFIELD34 = nullString, ADDITIONALFIELD35 = nullString, ADDITIONALFIELD36 = nullString, ADDITIONALFIELD37 = nullString, ADDITIONALFIELD38 = GetNullableInt(null), ADDITIONALFIELD39 = nullString, ADDITIONALFIELD40 = nullString, ADDITIONALFIELD41 = nullString, ADDITIONALFIELD42 = ded.AMTCASHDRAWN }).ToList();
        // A failed insert returns at once, so no links are touched.
        if (!DB.BulkInsert(ToNullDataTable(newdeduction), "DEDUCTIONDETAIL"))
            return false;

        // Reads back the deductions just inserted, together with the earlier ones, for the branch
        // and the quarter chosen in cmbQuarter. The form is fixed here at 3, not taken from
        // cmbForm.
        DataTable dtDeduction = (new ImportExportFacade()).GetExistingDeductionDetail(SessionHelper.Current.SelectedBranchID, 3, Convert.ToInt32(cmbQuarter.SelectedItem.Value));
        DataTable dtChallan = (new ImportExportFacade()).GetChallanDetail(SessionHelper.Current.SelectedBranchID, 3, Convert.ToInt32(cmbQuarter.SelectedItem.Value));
        // Maps each stored SERIALNO to its DEDUCTIONID. Deductions and challans are matched to
        // this import by serial number alone.
        var lstDedIDs = (from ded in dtDeduction.AsEnumerable() select new { SerialNo = ded.Field<Int32>("SERIALNO"), DeductionID = ded.Field<Int32>("DEDUCTIONID") }).ToList();
        var lstChaIDs = (from cha in dtChallan.AsEnumerable() select new { SerialNo = cha.Field<Int32>("SERIALNO"), ChallanID = cha.Field<Int32>("CHALLANID") }).ToList();
        string DedID = string.Empty;
        // Builds a comma-joined list of the IDs of this import's deductions, for example ",5,9"
        // trimmed to "5,9", so that the links of the other stored deductions stay.
        foreach (var d in lstDedIDs.Join(deduction27, id => id.SerialNo, ded => ded.DeductionSerialNo, (id, ded) => id))
        {
            DedID = DedID + "," + d.DeductionID.ToString();
        }
        DedID = DedID.TrimStart(',');
        (new ImportExportFacade()).DeleteDedChalink(DedID);
        // Each imported deduction is paired with its stored ID by DeductionSerialNo, then with a
        // challan whose SERIALNO equals ChallanSerialNo. A deduction whose challan serial has no
        // stored challan gets no link row.
        var newDedChalink = (from d in
                                 (from ded in deduction27
                                  join dedIDs in lstDedIDs on ded.DeductionSerialNo equals dedIDs.SerialNo
                                  select new { ded, dedIDs })
                             join chaIDs in lstChaIDs on d.ded.ChallanSerialNo equals chaIDs.SerialNo
                             select new { DedChalinkID = -1, DeductionID = d.dedIDs.DeductionID, ChallanID = chaIDs.ChallanID, BranchID = SessionHelper.Current.SelectedBranchID }).ToList();
        // Writes the new links after the old ones for the same deduction IDs were removed above.
        if (!DB.BulkInsert(ToNullDataTable(newDedChalink), "DEDCHALINK"))
            return false;
        // Reached only when both bulk inserts have reported success.
        return true;
    }
}
