/*
 * Imports parsed Form 24 deduction rows into DEDUCTIONDETAIL in batches of 5000, matching each row
 * to an existing deductee of the selected branch and form. A row is matched by customer ID or by
 * employee serial number, depending on chkCustID. After each batch is inserted, TDS totals in
 * salary detail are refreshed for the affected deductees. The quarter's deductions and challans
 * are then re-read so the new deductions can be linked to challans by serial number in DEDCHALINK.
 * A failed insert or any exception returns false, and batches already written earlier are not
 * undone here.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Excel;
using Jalsano.TDS.BusinessLayer;
using Jalsano.TDS.BusinessObjects;
using System.Data.OleDb;
using Jalsano.Framework;
using Jalsano.TDS.DataLayer.DataObjects;
using Jalsano.Security;

public partial class Import : BasePage
{
    /// <summary>
    /// Returns true only when both inserts of every batch succeed; an empty list runs no batch and
    /// returns true.
    /// </summary>
    private bool CreateDeductionList(List<DeductionForm24> deduction24)
    {
        bool ret = true;
        try
        {
            // Loaded once before the loop, so each batch is matched against the same deductee
            // snapshot.
            DataTable existingDeductees = new ImportExportFacade().GetExistingDeducteeDetail(SessionHelper.Current.SelectedBranchID, Convert.ToInt32(cmbForm.SelectedItem.Value), 1);

            // The condition re-enumerates the list each pass; 12000 rows give batches of 5000,
            // 5000 and 2000, and the pass at skip 15000 finds nothing and stops.
            for (int skip = 0, take = 5000; deduction24.Skip(skip).Take(take).Count() > 0; skip += 5000)
            {
                IEnumerable<DeductionForm24> deductions = deduction24.Skip(skip).Take(take);
                // An inner join, so rows with no matching deductee are dropped without notice, and
                // a deductee appearing twice yields two rows. With chkCustID checked the key is
                // (trimmed upper-case CustID, 0), otherwise (null, serial number), so only one
                // part of the key ever decides the match.
                var rows = (from ded in deductions
                            join
                                deductee in existingDeductees.AsEnumerable()
                            on
            new { CustID = !chkCustID.Checked ? null : ded.CustID.Trim().ToUpper(), SERIALNO = chkCustID.Checked ? 0 : ded.EmployeeSerialNO }
            equals
            new { CustID = !chkCustID.Checked ? null : deductee.Field<string>("REFERENCENO").Trim().ToUpper(), SERIALNO = chkCustID.Checked ? 0 : deductee.Field<int>("SERIALNO") }
        select
            new
            {
                // DeductionSerialNo is carried here because it is later matched to SERIALNO to
                // find the new DEDUCTIONID. TAXDEDUCTEDDATE is null when income tax plus surcharge
                // plus cess is zero; for 100 + 0 + 4 = 104 the parsed date is used instead.
                SERIALNO = ded.DeductionSerialNo,
                DEDUCTIONID = -1,
                ded.Quarter,
                BRANCHID = SessionHelper.Current.SelectedBranchID,
                FORMID = ded.FormID,
                DEDUCTEEID = deductee.Field<int>("DEDUCTEEID"),
                SECTIONINDEX = 0,
                NATUREOFDEDUCTIONID = "",
                ACKNOWLEDGEMENTNO = string.Empty,
                CORRECTREASON = string.Empty,
                CORRECTEDACKNOWLDGEMENTNO = string.Empty,
                CODE = string.Empty,
                INCOMETAXAMOUNT = ded.IncomeTaxAmount.ConvertToDecimal(),
                SCAMOUNT = ded.Surcharge.ConvertToDecimal(),
                EDUCESSAMOUNT = ded.CessAmount.ConvertToDecimal(),
                INCOMETAXLIABILITY = ded.IncomeTaxAmount.ConvertToDecimal() + ded.Surcharge.ConvertToDecimal() + ded.CessAmount.ConvertToDecimal(),
                AmountOfPayment = ded.AmountOfPayment.ConvertToDecimal(),
                PAIDDATE = ded.AmountPaidCreditedDate.ConvertToDateTime(),
                TAXDEDUCTEDDATE = (ded.IncomeTaxAmount.ConvertToDecimal() + ded.Surcharge.ConvertToDecimal() + ded.CessAmount.ConvertToDecimal()) > 0 ? (ded.TaxDeductedDate.ConvertToDateTime() == Common.DefaultDate ? GetNullableDate(ded.TaxDeductedDate.ConvertToDateTime()) : (DateTime?)ded.TaxDeductedDate.ConvertToDateTime()) : GetNullableDate(null),
                ded.SectionID,
                TAXRATE = GetNullableDouble(null),
                ded.SurchargeRate,
                ded.CessRate,
                BASICRATE = Convert.ToDouble(ded.CessRate),
                ded.NonDeductionReason,
                INTERESTINDEX = 0,
                CHEQUENO = 0,
                INCOMETAXCHEQUENO = "",
                CERTIFICATE = 0,
                DETAILINDEX = 1,
                INTERESTINCOMETAX = ded.IncomeTaxAmount.ConvertToDecimal(),
                INTERESTSURCHARGE = ded.Surcharge.ConvertToDecimal(),
                INTERESTCESS = ded.CessAmount.ConvertToDecimal(),
                INTERESTOTHERS = (ded.IncomeTaxAmount.ConvertToDecimal() + ded.Surcharge.ConvertToDecimal() + ded.CessAmount.ConvertToDecimal()),
                ded.DeductionSerialNo,
                INTERESTCURRENT = ded.AmountOfPayment.ConvertToDecimal(),
                INTERESTJOURNALNO = "",
                SYSTEMTYPEID = 3,
                WITHOTHERSAPPLICABLE = GetNullableBool(null),
                DDOOTHERSAPPLICABLE = GetNullableBool(null),
                PERSONALDETAILID = GetNullableInt(null),
                ADDRESSID = GetNullableInt(null),
                PROSECUTIONID = GetNullableInt(null),
                PRECHALLANINTERESTID = GetNullableInt(null),
                CHALLANCLEARANCEINTERESTID = GetNullableInt(null),
                ZONEID = GetNullableInt(null),
                CHALLANPAIDAMT = GetNullableDouble(null),
                INTERESTFROMDATE = GetNullableDate(null),
                INTERESTTODATE = GetNullableDate(null),
                ASSESSINGOFFICERID = GetNullableInt(null),
                CIRCLEID = GetNullableInt(null),
                ROUNDINGOFF = 0,
                REFERENCEID = GetNullableInt(null),
                ASSESSMENTYEAR = 0,
                TAXAMOUNTASPERTAXCREDIT = GetNullableDouble(null),
                CREDITFORTAXDEDUCTEDEMPLOYER = GetNullableDouble(null),
                REMARK = "",
                CHEQUEDATE = GetNullableDate(null),
                CERTIFICATENOOUT = ded.CertNo.ToUpper(),
            }).ToList();

                // Collects the DEDUCTEEID of each inserted row for the salary-detail update, with
                // repeats kept.
                StringBuilder sb = new StringBuilder();
                foreach (var de in rows)
                {
                    sb = sb.Append(de.DEDUCTEEID + ",");

                }
                // Drops the trailing comma, so "12,15," becomes "12,15"; a batch with no rows gives "".
                String ids = sb.ToString().TrimEnd(',');

                // The salary totals are updated only after this batch's deduction rows are
                // inserted.
                if (DB.BulkInsert(ToNullDataTable(rows), "DEDUCTIONDETAIL"))
                {

                    new ImportExportFacade().UpdateTotalTDSInSalaryDetail(ids, SessionHelper.Current.SelectedBranchID);
                }
                else
                    return false;

                // Re-read after the insert so the just-written rows have their DEDUCTIONIDs. The
                // filter uses the quarter chosen in cmbQuarter, not the Quarter value on each row.
                DataTable existingDeductions = new ImportExportFacade().GetExistingDeductionDetail(SessionHelper.Current.SelectedBranchID, 1, Convert.ToInt32(cmbQuarter.SelectedItem.Value));
                DataTable existingChallans = new ImportExportFacade().GetChallanDetail(SessionHelper.Current.SelectedBranchID, 1, Convert.ToInt32(cmbQuarter.SelectedItem.Value));
                var dedIIDs = existingDeductions.AsEnumerable().Select(ded => new { SERIALNO = ded.Field<int>("SERIALNO"), DEDUCTIONID = ded.Field<int>("DEDUCTIONID") }).ToList();
                var chaSerialNos = existingChallans.AsEnumerable().Select(cha => new { SERIALNO = cha.Field<int>("SERIALNO"), ChallanID = cha.Field<int>("CHALLANID") }).ToList();
                // Joins batch rows to saved deductions on DeductionSerialNo, then to challans on
                // ChallanSerialNo. A deduction with no matching challan gets no link, and
                // duplicate serial numbers produce one link per match.
                var dedCharIDs = deductions.Join(dedIIDs, d => d.DeductionSerialNo, dedIDs => dedIDs.SERIALNO, (ded, dedIDs) => new { ded, dedIDs })
                    .Join(chaSerialNos, d => d.ded.ChallanSerialNo, chaIDs => chaIDs.SERIALNO, (d, chaIDs) => new { DEDUCTIONLINKID = -1, DEDUCTIONID = d.dedIDs.DEDUCTIONID, CHALLANID = chaIDs.ChallanID, BRANCHID = SessionHelper.Current.SelectedBranchID }).ToList();

                // If this insert fails, the batch's deduction rows stay inserted and the method
                // stops with false.
                if (!DB.BulkInsert(ToNullDataTable(dedCharIDs), "DEDCHALINK"))
                    return false;
            }
        }
        catch (Exception ex)
        {
            // Any exception from lookups, value conversion, a null CustID or an insert ends the
            // import with false and no further detail.
            ret = false;
        }
        return ret;
    }
}
