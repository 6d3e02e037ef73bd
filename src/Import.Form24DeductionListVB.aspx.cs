/*
 * Imports a list of Form 24 deduction records into the database in batches of 5000. Each batch is
 * first matched to existing deductees and bulk inserted into DEDUCTIONDETAIL. The rows just
 * inserted are then read back and linked to their challans in DEDCHALINK. The deductee table is
 * read once, but the deduction and challan tables are read again for every batch. The method
 * returns false when any bulk insert fails or any exception is thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

using Jalsano.Framework;
using Jalsano.TDS.DataLayer.DataObjects;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.BusinessLayer;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Web;

public partial class Import : BasePage
{
	/// <summary>
	/// Returns true when every batch inserts without error, and also when the input list is empty
	/// because the loop never runs.
	/// </summary>
	private bool CreateDeductionListVB(List<DeductionForm24> deduction24)
	{
		bool result = true;
		try
		{
			// Loaded once for the branch and the selected form, and used as the join source for
			// every batch.
			DataTable existingDeductees = new ImportExportFacade().GetExistingDeducteeDetail(SessionHelper.Current.SelectedBranchID, Convert.ToInt32(cmbForm.SelectedItem.Value), 1);
			var deductions = deduction24;
			// With 12000 records the loop runs at i = 0, 5000 and 10000, the last batch holding
			// 2000 records; at i = 15000 the count is 0 and the loop stops.
			for (int i = 0; (deductions.Skip(i).Take(5000).Count() > 0); i += 5000)
			{
				var batch = from ded in deductions.Skip(i).Take(5000)
						   select ded;
				// The join key has both members on each side. When chkCustID is checked, the
				// serial members are 0 on both sides, so records match on the trimmed upper-case
				// customer ID against REFERENCENO. Otherwise the ID members are null on both
				// sides, so records match on the employee serial number. A record with no matching
				// deductee produces no row.
				var rows = (from ded in batch
							join deductee in existingDeductees.AsEnumerable() on new { CustomerID = chkCustID.Checked ? ded.CustID.Trim().ToUpper() : null, EmployeeSerialNO = !chkCustID.Checked ? ded.EmployeeSerialNO : 0 } equals new { CustomerID = chkCustID.Checked ? deductee.Field<string>("REFERENCENO").Trim().ToUpper() : null, EmployeeSerialNO = !chkCustID.Checked ? deductee.Field<int>("SERIALNO") : 0 }
							select new
							{
								// DEDUCTIONDATE is set only when tax plus surcharge plus cess is
								// positive, for example 100 + 0 + 2 = 102. A date equal to
								// Common.DefaultDate is passed through GetNullableDate, and a zero
								// total gives GetNullableDate(null).
								DEDUCTIONSERIALNO = ded.DeductionSerialNo,
								ERETURNID = -1,
								QUARTER = ded.Quarter,
								BRANCHID = SessionHelper.Current.SelectedBranchID,
								FORMID = ded.FormID,
								DEDUCTEEID = deductee.Field<int>("DEDUCTEEID"),
								CHALLANSERIALNO = ded.ChallanSerialNo,
								BATCHNO = "",
								CERTNOCOMBINED = string.Empty,
								CERTNO = string.Empty,
								CHALLANSTATUS = string.Empty,
								IDENTITYNO = string.Empty,
								INCOMETAXAMOUNT = Common.ConvertToDecimal(ded.IncomeTaxAmount),
								SURCHARGE = Common.ConvertToDecimal(ded.Surcharge),
								CESSAMOUNT = Common.ConvertToDecimal(ded.CessAmount),
								TOTALAMOUNT = Common.ConvertToDecimal(ded.IncomeTaxAmount) + Common.ConvertToDecimal(ded.Surcharge) + Common.ConvertToDecimal(ded.CessAmount),
								FEEAMOUNT = Common.ConvertToDecimal(ded.AmountOfPayment),
								PAYMENTDATE = Common.ConvertToDateTime(ded.AmountPaidCreditedDate),
								DEDUCTIONDATE = (Common.ConvertToDecimal(ded.IncomeTaxAmount) + Common.ConvertToDecimal(ded.Surcharge) + Common.ConvertToDecimal(ded.CessAmount)) > 0 ? (Common.ConvertToDateTime(ded.TaxDeductedDate) == Common.DefaultDate ? GetNullableDate(Common.ConvertToDateTime(ded.TaxDeductedDate)) : Common.ConvertToDateTime(ded.TaxDeductedDate)) : GetNullableDate(null),
								SECTIONID = ded.SectionID,
								INTERESTRATE = GetNullableDouble(null),
								SURCHARGERATE = ded.SurchargeRate,
								CESSRATE = ded.CessRate,
								ELIGIBLESURCHARGERATE = Convert.ToDouble(ded.CessRate),
								SECTIONWISEREMARKS = ded.NonDeductionReason,
								NONDEDUCTIONCONCATENATEDREASONS = 0,
								GRIDSERIALNO = 0,
								REMARKS = "",
								REPROCESS = 0,
								IDENTITYNO_MATCHED = 1,
								SALARYSLABID = Common.ConvertToDecimal(ded.IncomeTaxAmount),
								HIGHERRATE = Common.ConvertToDecimal(ded.Surcharge),
								HIGHERRATEADDEDSALARY = Common.ConvertToDecimal(ded.CessAmount),
								PANMATCHED = Common.ConvertToDecimal(ded.IncomeTaxAmount) + Common.ConvertToDecimal(ded.Surcharge) + Common.ConvertToDecimal(ded.CessAmount),
								AADHAARNOTIFICATIONSTATUS = ded.DeductionSerialNo,
								ISONLYFORMATTING = Common.ConvertToDecimal(ded.AmountOfPayment),
								LINKEDCHALLANSERIALNO = "",
								BASICSTANDARDDEDUCTION = 3,
								SALARYINCLUDINGNONTDSCOMPONENTS = GetNullableBool(null),
								TOTALDEDUCTIONS = GetNullableInt(null),
								TOTALCHAPTERVIADEDUCTIONAFTERBS = GetNullableInt(null),
								ISPAN206AB = GetNullableBool(null),
								PANCATEGORYID = GetNullableInt(null),
								DEDUCTIONBASED206ABID = GetNullableInt(null),
								ISFOR271H = GetNullableInt(null),
								FORM24TYPE = GetNullableInt(null),
								TOTALCHAPTERVIADEDUCTION = GetNullableDouble(null),
								ISIMPORTED = GetNullableDate(null),
								CORRECTEDDEDUCTIONDATE = GetNullableDate(null),
								OLDSTATUSID = GetNullableInt(null),
								OLDCHALLANSERIALNO = GetNullableInt(null),
								OLDDEDUCTEEID = GetNullableInt(null),
								RECORDTYPE = 0,
								TOTALTAXCREDIT = GetNullableDouble(null),
								POINT206ABTAXCREDIT = GetNullableDouble(null),
								BSRCODE = "",
								TDSREMITTANCEDATE = GetNullableDate(null),
								UPLOADSERIALNO = 0,
								CERTNO_COMBINED = ded.CertNo.ToUpper()
							}).ToList();

				// A failed insert returns at once, so later batches are not processed and the link
				// insert for this batch is skipped.
				if (!DB.BulkInsert(ToNullDataTable(rows), "DEDUCTIONDETAIL")) return false;
				
				//2021-12-28 IImported Challan allocation TO Deduction is write below
				DataTable existingDeduction = new ImportExportFacade().GetExistingDeductionDetail(SessionHelper.Current.SelectedBranchID, 1, Convert.ToInt32(cmbQuarter.SelectedItem.Value));
				// Filtered by the selected quarter rather than the form, with the same fixed
				// second argument as the deduction query.
				DataTable existingChallan = new ImportExportFacade().GetChallanDetail(SessionHelper.Current.SelectedBranchID, 1, Convert.ToInt32(cmbQuarter.SelectedItem.Value));
				// Reduced to the key columns so the joins below work on plain lists instead of
				// DataRows.
				var deducIDs = existingDeduction.AsEnumerable().Select(ded => new { ERETURNID = ded.Field<int>("ERETURNID"), SERIALNO = ded.Field<int>("SERIALNO"), DEDUCTIONID = ded.Field<int>("DEDUCTIONID") }).ToList();
				var chalIDs = existingChallan.AsEnumerable().Select(cha => new { ERETURNID = cha.Field<int>("ERETURNID"), SERIALNO = cha.Field<int>("SERIALNO"), CHALLANID = cha.Field<int>("CHALLANID") }).ToList();
				// Each deduction is joined to the challan of its challan serial number. Only
				// deductions whose serial number is already in DEDUCTIONDETAIL are linked, which is
				// why this runs after the first bulk insert.
				var links = (from d in (from ded in batch join dedIDs in deducIDs on ded.DeductionSerialNo equals dedIDs.SERIALNO select new { ded, dedIDs }) join chaIDs in chalIDs on d.ded.ChallanSerialNo equals chaIDs.SERIALNO select new { ERETURNID = -1, DEDUCTIONID = d.dedIDs.DEDUCTIONID, CHALLANID = chaIDs.CHALLANID, BRANCHID = SessionHelper.Current.SelectedBranchID }).ToList();
				// Runs for each batch after its deduction rows exist, so a failure here also stops
				// all later batches.
				if (!DB.BulkInsert(ToNullDataTable(links), "DEDCHALINK")) return false;
				//2021-12-28 IImported Challan allocation TO Deduction is write above
			}
			result = true;
		}
		catch (Exception)
		{
			// Any exception, including one from a missing dropdown selection or a null CustID or
			// CertNo, ends up here as a false result.
			result = false;
		}
		return result;
	}
}
