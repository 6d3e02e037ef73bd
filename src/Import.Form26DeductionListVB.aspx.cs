/*
 * Imports a parsed list of Form 26 deduction records for the branch selected in the session. Each
 * record is matched to a stored deductee and turned into a row that is bulk-inserted into
 * DEDUCTIONDETAIL. Stored deductions and challans are then read back to turn serial numbers into
 * database IDs. The old deduction-to-challan links of the imported deductions are deleted, and new
 * links are bulk-inserted into DEDCHALINK. The order matters because the deduction IDs used in the
 * links exist only after the first insert.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Jalsano.TDS.BusinessLayer;
using System.Collections.Generic;
using Excel;
using Jalsano.TDS.BusinessObjects;
using Jalsano.Framework;
using Jalsano.TDS.DataLayer.DataObjects;

public partial class Import : BasePage
{
    /// <summary>
    /// Returns false as soon as either DB.BulkInsert reports failure, and true only when both
    /// inserts succeed. DeductionSerialNo ties each imported record to its stored deduction, and
    /// ChallanSerialNo ties it to its challan.
    /// </summary>
    private bool CreateDeductionListVB(List<DeductionForm26> deduction26)
    {
        // Stored deductees of the branch for the form chosen in cmbForm. The join below needs a
        // matching row here, so any deduction whose deductee is not already stored is silently
        // left out of the import.
        DataTable dt = new ImportExportFacade().GetExistingDeducteeDetail(SessionHelper.Current.SelectedBranchID, Convert.ToInt32(cmbForm.SelectedItem.Value), 1);
        // Holds a string-typed null, because an anonymous type member cannot be initialised with a
        // bare null literal. Assigning this variable instead gives those columns the type string.
        string nullString = null;

        // Both sides build the same two-part key, and only one part is active at a time. With
        // chkCustID checked, DecID is 0 on both sides, so rows match on the trimmed, upper-cased
        // customer ID against REFERENCENO. With it unchecked, CustID is null on both sides, so
        // rows match on DeducteeSerialNo against SERIALNO. A deductee key present twice yields two
        // rows for one deduction.
        var combinedData = from ded in deduction26
                           join deductee in dt.AsEnumerable()
                               on new { CustID = chkCustID.Checked ? ded.CustID.Trim().ToUpper() : null, DecID = chkCustID.Checked ? 0 : ded.DeducteeSerialNo } equals new { CustID = chkCustID.Checked ? deductee.Field<String>("REFERENCENO").Trim().ToUpper() : null, DecID = chkCustID.Checked ? 0 : deductee.Field<Int32>("SERIALNO") }
                               select new { ded, deductee };

        // The combined rate is (tax rate plus surcharge on it) plus cess on that sum, and it is
        // stored in the DeductionTime column. For example, rates 10, 10 and 3 give 10 * 0.10 + 10
        // = 11, then 11 + 11 * 0.03 = 11.33.
        var deductionTable = ToNullDataTable
                ((from d in combinedData
                 let taxRate = (Common.ConvertToDouble(d.ded.IncomeTaxRate) * (Common.ConvertToDouble(d.ded.SurchargeRate) / 100) + Common.ConvertToDouble(d.ded.IncomeTaxRate)) + ((Common.ConvertToDouble(d.ded.IncomeTaxRate) * (Common.ConvertToDouble(d.ded.SurchargeRate) / 100) + Common.ConvertToDouble(d.ded.IncomeTaxRate)) * (Common.ConvertToDouble(d.ded.CessRate) / 100))
                 select new
                 {
                     // AmountDeductedAtSource and TotalDeducted are both tax plus surcharge plus
                     // cess, so 1000, 100 and 33 give 1133. TaxDepositDate uses TaxDeductedDate
                     // only when that total is above zero, and it goes through GetNullableDate
                     // when the date equals Common.DefaultDate. DeducteeID comes from the matched
                     // stored row, not from the imported record.
                     DeductionID = d.ded.DeductionSerialNo,
                     DetailedDeductionID = -1,
                     Quarter = d.ded.Quarter,
                     BranchID = SessionHelper.Current.SelectedBranchID,
                     FormID = d.ded.FormID,
                     DeducteeID = d.deductee.Field<Int32>("DEDUCTEEID"),
                     EntryType = 0,
                     CertCode = "",
                     TANOfTheCollector = string.Empty,
                     AmountOfTheTaxCollected = string.Empty,
                     TotalAmountPaidByTheDeductee = string.Empty,
                     BankReceiptNo = string.Empty,
                     TaxDeductedAtSource = Common.ConvertToDecimal(d.ded.IncomeTaxAmount),
                     SurchargeDeductedAtSource = Common.ConvertToDecimal(d.ded.SurchargeAmount),
                     CessDeductedAtSource = Common.ConvertToDecimal(d.ded.CessAmount),
                     AmountDeductedAtSource = Common.ConvertToDecimal(d.ded.IncomeTaxAmount) + Common.ConvertToDecimal(d.ded.SurchargeAmount) + Common.ConvertToDecimal(d.ded.CessAmount),
                     AmountPaid = Common.ConvertToDecimal(d.ded.AmountOfPayment),
                     DateOfPayment
                         = Common.ConvertToDateTime(d.ded.AmountPaidCreditedDate),
                     TaxDepositDate
                         = Common.ConvertToDecimal(d.ded.IncomeTaxAmount) + Common.ConvertToDecimal(d.ded.SurchargeAmount) + Common.ConvertToDecimal(d.ded.CessAmount) > 0 ?
                           Common.ConvertToDateTime(d.ded.TaxDeductedDate) == Common.DefaultDate ? this.GetNullableDate(Common.ConvertToDateTime(d.ded.TaxDeductedDate)) : (DateTime?)Common.ConvertToDateTime(d.ded.TaxDeductedDate)
                           : this.GetNullableDate(null),
                     SectionID = d.ded.SectionID,
                     TaxRate = Convert.ToDecimal(d.ded.IncomeTaxRate),
                     SurchargeRate = Convert.ToDecimal(d.ded.SurchargeRate),
                     CessRate = Convert.ToDecimal(d.ded.CessRate),
                     DeductionTime = taxRate,
                     NonDeductionReason = d.ded.NonDeductionReason,
                     CertNo = 0,
                     TransMode = 0,
                     Remarks = "",
                     StatusFlag = 0,
                     PANStatus = 1,
                     TotalTaxDeducted = Common.ConvertToDecimal(d.ded.IncomeTaxAmount),
                     TotalSurchargeDeducted = Common.ConvertToDecimal(d.ded.SurchargeAmount),
                     TotalCessDeducted = Common.ConvertToDecimal(d.ded.CessAmount),
                     TotalDeducted = Common.ConvertToDecimal(d.ded.IncomeTaxAmount) + Common.ConvertToDecimal(d.ded.SurchargeAmount) + Common.ConvertToDecimal(d.ded.CessAmount),
                     DeductionSerialNo = d.ded.DeductionSerialNo,
                     TotalAmountPaid = Common.ConvertToDecimal(d.ded.AmountOfPayment),
                     DepositNoteNo = "",
                     DeductionMode = 3,
                     InterestID = this.GetNullableInt((int?)null),
                     PenaltyID = this.GetNullableInt((int?)null),
                     OtherAmountID = this.GetNullableInt((int?)null),
                     LowerDedRec = this.GetNullableBool((bool?)null),
                     OtherAmount = this.GetNullableInt((int?)null),
                     Interest = this.GetNullableInt((int?)null),
                     Penalty = this.GetNullableInt((int?)null),
                     SalarySlab = this.GetNullableInt((int?)null),
                     SalaryAmount = this.GetNullableDouble((double?)null),
                     OtherIncomeDate = this.GetNullableDate((DateTime?)null),
                     OtherAmountDate = this.GetNullableDate((DateTime?)null),
                     ChequeNo = this.GetNullableInt((int?)null),
                     Payment_SlNo = this.GetNullableInt((int?)null),
                     TransReason = this.GetNullableInt((int?)null),
                     AdditionalChallanSr = 0,
                     TDSRate = this.GetNullableDouble((double?)null),
                     LowerIncomeTaxRate = this.GetNullableDouble((double?)null),
                     VehicleNo = "",
                     InvestmentDate = this.GetNullableDate((DateTime?)null),
                     ExemptionAmount = 0,
                     CertificateNo = d.ded.CertNo.ToUpper(),
                     BinderNo = nullString,
                     BinderText = nullString,
                     SubChallanOrder = this.GetNullableInt((int?)null),
                     TaxonSalary = this.GetNullableInt((int?)null),
                     TaxReducted = this.GetNullableInt((int?)null),
                     DeducteeSerialNo = this.GetNullableInt((int?)null),
                     SalarySalabDepartmentID = 0,
                     BookIdentification = nullString,
                     SectionalVetting = this.GetNullableInt((int?)null),
                     ExemptThresholdLimitID = this.GetNullableInt((int?)null),
                     InvestmentUlt = nullString,
                     AssetCode = nullString,
                     ImpSlNo = nullString,
                     Department = nullString,
                     HigherDedNonDed = this.GetNullableInt((int?)null),
                     ReasonText = nullString,
                     BankName = nullString,
                     BankBranchName = nullString,
                     AmountCashDrawn = d.ded.AMTCASHDRAWN
                 }).ToList());

        // If this insert fails, the method stops before any links are deleted or written.
        if (!DB.BulkInsert(deductionTable, "DEDUCTIONDETAIL"))
        {
            return false;
        }

        // Reads back the stored deductions of the branch for the quarter in cmbQuarter, including
        // the rows just inserted, so their generated DEDUCTIONIDs can be found by serial number.
        DataTable dtDeduction = new ImportExportFacade().GetExistingDeductionDetail(SessionHelper.Current.SelectedBranchID, 2, Convert.ToInt32(cmbQuarter.SelectedItem.Value));

        // Maps each stored deduction's SERIALNO to its DEDUCTIONID.
        var deductionIDs = (
                       from ded in dtDeduction.AsEnumerable()
                       select new
                       {
                           serial = ded.Field<Int32>("SERIALNO"),
                           dedID = ded.Field<Int32>("DEDUCTIONID")
                       }
                       ).ToList();



        // Maps each stored challan's SERIALNO to its CHALLANID for the same branch and quarter. A
        // deduction whose ChallanSerialNo has no match here gets no link.
        var challanIDs = (
                       from cha in new ImportExportFacade().GetChallanDetail(SessionHelper.Current.SelectedBranchID, 2, Convert.ToInt32(cmbQuarter.SelectedItem.Value)).AsEnumerable()
                       select new
                       {
                           serial = cha.Field<Int32>("SERIALNO"),
                           chID = cha.Field<Int32>("CHALLANID")
                       }
                       ).ToList();


        // Builds a comma-separated list of the IDs of this import's deductions. For example, IDs
        // 5, 7, 9 become ",5,7,9", and the leading comma is then cut off to give "5,7,9".
        string dedIDlist = string.Empty;
        // Only stored deductions whose serial appears in the imported list are taken. A serial
        // repeated in that list adds its ID more than once.
        foreach (var dedIDs1 in deductionIDs.Join(deduction26, d => d.serial, ded => ded.DeductionSerialNo, (d, ded) => d))
        {
            dedIDlist = dedIDlist + "," + dedIDs1.dedID.ToString();
        }
        // Skips the cut when nothing matched, since Substring(1) on an empty string would throw.
        if (dedIDlist.Trim().Length > 0)
        {
            dedIDlist = dedIDlist.Substring(1);
        }
        // Existing links of these deductions are removed first, so a re-import does not leave
        // duplicate or stale links; the links of the other stored deductions stay.
        new ImportExportFacade().DeleteDedChalink(dedIDlist);

        // Each imported record yields one link row only when both its deduction serial and its
        // challan serial are found. The deduction and challan IDs are taken from the maps read
        // back above.
        var linkTable = ToNullDataTable
                ((from d in deduction26
                 join dedIDs in deductionIDs on d.DeductionSerialNo equals dedIDs.serial
                 join chaIDs in challanIDs on d.ChallanSerialNo equals chaIDs.serial
                 select new
                 {
                     DDLinkID = -1,
                     DeductionID = dedIDs.dedID,
                     ChallanID = chaIDs.chID,
                     BranchID = SessionHelper.Current.SelectedBranchID,
                 }).ToList());


        // If this insert fails, the deduction rows and the deletion of the old links have already
        // been done by this point.
        if (!DB.BulkInsert(linkTable, "DEDCHALINK"))
        {
            return false;
        }


        // Reached only after both the deduction rows and their challan links were inserted.
        return true;
    }
}
