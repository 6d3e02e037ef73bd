/*
 * Loads parsed form records (challans, deductees and deductions) into the database for the branch
 * in the session and the form and quarter chosen on the page. The Import24Records, Import26Records
 * and Import27Records methods clear existing records first when the delete checkbox is ticked,
 * then run challans, deductees and deductions in that order, with each step running only if the
 * one before it succeeded. ImportChallans matches incoming challans against stored serial numbers,
 * updates the ones that match and passes the rest to CreateChallanList for bulk insert.
 * CreateEmployeeList keeps one line per employee, bulk inserts deductees, reads back their IDs and
 * bulk inserts the employee rows. All methods read the same page controls (form, quarter and
 * checkboxes) and the session's selected branch.
 */
using System;
using System.Data;
using System.Web;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.SessionState;
using System.Reflection;
using System.Linq;
using Excel;
using Jalsano.Framework;
using Jalsano.Framework.Utils;
using Jalsano.TDS.DataLayer.DataObjects;
using Jalsano.TDS.BusinessLayer;
using Jalsano.TDS.BusinessLayer.Facade;
using Jalsano.TDS.BusinessObjects;
public partial class Import : BasePage, IRequiresSessionState
{
    #region import data

    /// <summary>
    /// Stamps the session branch and the selected form and quarter onto the form24Import field
    /// before importing. The part-payment warnings are written out only after a successful import,
    /// and both ViewState entries are cleared whatever the outcome.
    /// </summary>
    private void ImportForm24(string filepath, List<ErrorList> partPaymentWarnings)
    {
        // Stays false when Import24Records fails, so the warning file and warning message are
        // produced only after a successful import.
        bool imported = false; //for partpayment warning.
        form24Import.BranchID = SessionHelper.Current.SelectedBranchID;
        // Form and quarter are parsed here with Convert.ToInt16, while the delete and lookup calls
        // below parse the same combo values with Convert.ToInt32; a non-numeric value throws
        // FormatException.
        form24Import.FormID = Convert.ToInt16(cmbForm.SelectedItem.Value);
        form24Import.Quarter = Convert.ToInt16(cmbQuarter.SelectedItem.Value);

        if (Import24Records(form24Import))
        {
            imported = true;
        }
        else
        {
            ShowAlertMessage("Error occurred during importing.");
        }
        //for partPayment warning.
        if (partPaymentWarnings.Count > 0 && imported)
        {
            // The list's generic argument gives the converter the element type (ErrorList) to
            // build columns from. The first table is then renamed before the DataSet is handed to
            // GenerateErrorFile with the source path.
            DataSet DS = ListConvertor.ConvertToDataSet(partPaymentWarnings.GetType().GetGenericArguments()[0], partPaymentWarnings);
            DS.Tables[0].TableName = "DeductionErrorList";
            GenerateErrorFile(DS, filepath);

            // Relabels the error link so it reads as warnings rather than errors for this outcome.
            hlnkOpenErrors.Text = "View Warning(s)";           
            ShowAlertMessage("Some deduction(s) are skipped due to partpayment");
        }
        else if (imported)
            ShowAlertMessage("Data imported successfully.");
        //for partPayment warning
        ViewState["importRecords"] = null;
        // Clearing both keys means a later postback cannot reuse the records or errors from this
        // import.
        ViewState["errorList"] = null;
    }

    /// <summary>
    /// Form 24 always passes form ID 1 to ImportDeductees and ImportDeductions. Forms 26 and 27
    /// pass the caller's formID instead.
    /// </summary>
    private bool Import24Records(ImportExportForm24 import)
    {
        bool success = true;

        // Deletion happens before any import step and is not undone here if a later step returns
        // false.
        if (chkDeleteRecords.Checked)
        {
            new ImportExportFacade().DeleteExistingRecords(
                                SessionHelper.Current.SelectedBranchID, Convert.ToInt32(cmbForm.SelectedItem.Value),
                                Convert.ToInt32(cmbQuarter.SelectedItem.Value));
        }

        // Challans go first, then deductees, then deductions; a false result skips every later
        // step and is returned.
        success = ImportChallans(import.ChallansForm24);
        if (success) success = ImportDeductees(import.DeductionsForm24, 1);
        if (success) success = ImportDeductions(import.DeductionsForm24, 1);
        return success;
    }

    private bool Import26Records(ImportExportForm26 import, int formID)
    {
        bool success = true;

        if (chkDeleteRecords.Checked)
        {
            new ImportExportFacade().DeleteExistingRecords(
                                SessionHelper.Current.SelectedBranchID, Convert.ToInt32(cmbForm.SelectedItem.Value),
                                Convert.ToInt32(cmbQuarter.SelectedItem.Value));
        }

        // With chkMaster ticked, the short-circuit treats challans as a success without importing
        // them. Deductees are still imported, but the deduction step below is skipped, so only
        // master data is loaded.
        success = chkMaster.Checked || ImportChallans(import.ChallansForm26);

        if (success) success = ImportDeductees(import.DeductionsForm26, formID);
        if (!chkMaster.Checked)
        {
            if (success) success = ImportDeductions(import.DeductionsForm26, formID);
        }
        return success;
    }

    /// <summary>
    /// Follows the same order as Import24Records but forwards the caller's formID to the deductee
    /// and deduction steps.
    /// </summary>
    private bool Import27Records(ImportExportForm27 import, int formID)
    {
        bool success = true;

        if (chkDeleteRecords.Checked)
        {
            new ImportExportFacade().DeleteExistingRecords(
                                SessionHelper.Current.SelectedBranchID, Convert.ToInt32(cmbForm.SelectedItem.Value),
                                Convert.ToInt32(cmbQuarter.SelectedItem.Value));
        }

        success = ImportChallans(import.ChallansForm27);
        if (success) success = ImportDeductees(import.DeductionsForm27, formID);
        if (success) success = ImportDeductions(import.DeductionsForm27, formID);

        return success;
    }

    /// <summary>
    /// Imports Challan
    /// </summary>
    private bool ImportChallans(List<Challan> challans)
    {
        // Stays true when neither an update nor an insert is needed, for example when the list is
        // empty.
        bool success = true;
        List<Challan> challandetail = new List<Challan>();

        //for increase performance
        if (!chkDeleteRecords.Checked)
        {
            //Get challan serial number in DB.
            List<string> lstChallanSlnos = new ChallanFacade().GetChallanSlNos(
                                            SessionHelper.Current.SelectedBranchID,
                                            Convert.ToInt32(cmbForm.SelectedItem.Value),
                                            Convert.ToInt32(cmbQuarter.SelectedItem.Value));

            //Get challan serial number  in Excel.
            List<ImportChallan> dblst = lstChallanSlnos.Select(sno => new ImportChallan { ChallanSNo = Convert.ToInt32(sno) }).ToList<ImportChallan>();

            // Intersect and Except compare ImportChallan wrappers with the default equality
            // comparer, so matching depends on how ImportChallan defines equality on ChallanSNo.
            // The database serials above are parsed with Convert.ToInt32, which throws on
            // non-numeric text.
            List<ImportChallan> exllst = challans.Select(sno => new ImportChallan { ChallanSNo = sno.ChallanSerialNo }).ToList<ImportChallan>();

            //Compare challan serial numbers in DB and in Excel.
            var matchRecords = exllst.Intersect(dblst);
            // For example, if the database holds 1, 2, 3 and the sheet holds 2, 3, 4, then 2 and 3
            // are matched and updated and 4 is inserted. Both set operations return distinct
            // elements.
            List<ImportChallan> NoMatchRecord = exllst.Except(dblst).ToList();


            //Update Existing challan records.
            if (matchRecords.Count() > 0)
            {
                // Joins back to the full Challan objects by serial number, so every sheet challan
                // whose serial exists in the database is sent for update.
                List<Challan> existingChallan = challans.Join(matchRecords, challan => new { Key = challan.ChallanSerialNo }, ex => new { Key = ex.ChallanSNo }, (challan, ex) => challan).ToList<Challan>();
                success = new ImportExportFacade().UpdateChallanDetail(ToNullDataTable<Challan>(existingChallan), SessionHelper.Current.SelectedBranchID,
                                        Convert.ToInt32(cmbForm.SelectedItem.Value),
                                        Convert.ToInt32(cmbQuarter.SelectedItem.Value));

            }


            //Add new challan records.
            if (NoMatchRecord.Count() > 0)
            {
                // New challans are inserted only if the update step succeeded or had nothing to
                // update.
                if (success)
                {
                    challandetail = challans.Join(NoMatchRecord, challan => new { Key = challan.ChallanSerialNo }, re => new { Key = re.ChallanSNo }, (challan, re) => challan).ToList<Challan>(); ;
                    success = CreateChallanList(challandetail);
                }
            }
        }
        else
        {
            // When the delete checkbox is ticked, the caller has already cleared this branch, form
            // and quarter, so every challan goes straight to insert without comparison.
            success = CreateChallanList(challans);
        }
        return success;
    }

    /// <summary>
    /// Projects each Challan into an anonymous row whose m_ properties are turned into a DataTable
    /// by ToNullDataTable and bulk inserted into CHALLANDETAIL. Distinct on anonymous types
    /// compares every property value, so identical projected rows are inserted once.
    /// </summary>
    private bool CreateChallanList(List<Challan> challans)
    {
        bool success = false;
        var challanlst = (from lines in challans
                          select new
                          {
                              // Several columns share one source: ChallanNumber and
                              // BankChallanNumber both come from BankChallanNumber, and
                              // BankBranchId and BankBranchCode both come from BankID. The cheque
                              // date is kept only for cheque payments; other payments get
                              // Common.DefaultDate.
                              m_ChallanSerialNumber = lines.ChallanSerialNo,
                              BranchId = SessionHelper.Current.SelectedBranchID,
                              m_ChallanID = lines.ChallanID,
                              m_Quarter = (int)lines.Quarter,
                              m_Form = (int)lines.FormType,
                              m_DefaultDeduction = 0,
                              m_LinkDeductionCount = lines.LinkDeductionCount,
                              m_IsNillChallan = lines.IsNillChallan,
                              m_IsUpdateChallan = lines.IsUpdateChallan,
                              m_PaymentMode = (int)(lines.ModeOfPayment),
                              m_ChallanNumber = lines.BankChallanNumber,
                              m_BankChallanNumber = lines.BankChallanNumber,
                              m_TVoucherNumber = lines.TransferVoucherNumber,
                              m_TransferVoucherNumber = lines.TransferVoucherNumber,
                              m_BankBranchId = lines.BankID,
                              m_BankBranchCode = lines.BankID,
                              m_DateOfPayment = lines.ChallanPaidDate,
                              m_DateOfBankChallan = lines.ChallanPaidDate,
                              m_DateOfDebit = GetNullableDate(lines.DateOfDebit),
                              m_MinorHeadID = lines.SectionID,
                              m_IncomeTax = lines.IncomeTax,
                              m_SurchargeAmount = lines.Surcharge,
                              m_EducationalCessAmount = lines.EducationCess,
                              m_InterestAmount = lines.Interest,
                              m_PenaltyAmount = lines.Penalty,
                              m_OtherAmount = lines.Others,
                              m_TotalTaxDeduction = lines.TotalChallanAmount,
                              m_TotalChallanAmount = lines.TotalChallanAmount,
                              m_MinorHead = 0,
                              m_ChequeNumber = lines.ChequeNumber,
                              m_ChequeDate = lines.ModeOfPayment == ModeOfPayment.Cheque ?
                                             GetNullableDate(lines.ChequeDate) :
                                             GetNullableDate(Common.DefaultDate),
                              m_BankNameIfCheque = lines.ChequeDrawnOn,
                              m_BankBranchAddressIfCheque = "",
                              m_BankBranchNameIfCheque = "",
                              m_PassThroughState = 0,
                              m_OltfReceiptNumber = 0,
                              m_OltfDateTime = GetNullableDate(),
                              m_CorporateType = 0,
                              m_FileName = "",
                              m_FvuVer = GetNullableInt(),
                              m_SolnType = "",
                              m_SerialNumOfReturn = GetNullableDate(),
                              m_Fee =  lines.Fee,
                              m_ChallanDetailMinor = lines.MinorHead
                          }).Distinct().ToList();

        //call bulk insert functionality
        success = DB.BulkInsert(ToNullDataTable(challanlst), "CHALLANDETAIL");

        // Returns BulkInsert's result unchanged.
        return success;
    }

    /// <summary>
    /// Creates the deductee and employee records for the deduction lines
    /// </summary>
    /// <param name="deduction24">The Form 24 deduction lines</param>
    /// <returns>True if all records were inserted</returns>
    private bool CreateEmployeeList(List<DeductionForm24> deduction24)
    {
        // Resets the panRef field at the start of every call.
        panRef = "";
        // Drops the first five characters of the highest PAN reference and parses the remainder as
        // an integer. This throws if the reference is shorter than five characters or the
        // remainder is not numeric.
        int pan = Convert.ToInt32(new DeducteeFacade().GetMaxPanReference(SessionHelper.Current.SelectedBranchID, true).Substring(5));
        int serial = new ImportExportFacade().GetMaxDeducteeSerialNo(SessionHelper.Current.SelectedBranchID, true);

        // Groups lines by employee key and keeps the highest RowNo in each group. The key is the
        // trimmed, upper-cased CustID when chkCustID is ticked, otherwise the employee serial
        // number. For example, rows 3 and 7 with CustIDs " a1" and "A1" form one group, and row 7
        // is kept.
        var distinction = (from lines in deduction24
                           group lines by new { delRef = chkCustID.Checked ? lines.CustID.Trim().ToUpper() : lines.EmployeeSerialNO.ToString() } into g
                           select new
                           {
                               row = g.Max(item => item.RowNo), // for maximum duplicate line 
                               refNo = g.Key.delRef
                           }).ToList();

        // Joining on RowNo recovers the full line for each kept row, which relies on RowNo being
        // unique within the list.
        var deductionlineitems = (from lines in deduction24 join de in distinction on lines.RowNo equals de.row select lines).ToList();

        if (chkCustID.Checked)
        {
            List<DeductionForm24> resultNew = deductionlineitems.Select(ded => ded).ToList<DeductionForm24>();
            // Runs once per kept line with the branch, 0 and the line's details, before any
            // deductee is inserted.
            resultNew.ForEach(ded => new ImportExportFacade().UpdateCustIDorAbstractAlphaCodeinDeductee(
                                      SessionHelper.Current.SelectedBranchID,
                                      0,
                                      ded.CustID,
                                      ded.PAN,
                                      ded.EmployeeName,
                                      ded.DOB,
                                      ded.EmploymentFrom,
                                      ded.StatusCode
                                      ));            
        }
       // Builds deductee rows with deductee type 2; Distinct removes rows identical in every
       // field.
       var result = deductionlineitems.Select(ded => new
                        {
                            m_BranchId = SessionHelper.Current.SelectedBranchID,
                            m_FormId = Convert.ToInt32(cmbForm.SelectedItem.Value),
                            m_DeducteeType = 2,
                            m_Name = ded.EmployeeName,
                            m_Initial = "",
                            m_PAN = ded.PAN,
                            m_PANReference = ded.PANREFERENCE,
                            m_ReferenceNo = ded.CustID,
                            m_DeductorStatus = ded.StatusCode,
                            m_DeducteeStatus = ded.StatusCode,
                            m_DOB = ded.DOB,
                            m_DOBLocation = "",
                            m_Gender = ded.Gender,
                            m_SeniorCitizen = ded.SeniorCitizen,
                            m_HalfYearlyCertNumber = "",
                            m_SerialNumber = ded.EmployeeSerialNO,
                            m_MinNoOfRows = 0
                        }).Distinct().ToList();

       // On failure, returns false before any employee rows are written.
       if (!DB.BulkInsert(ToNullDataTable(result), "DEDUCTEE"))
           return false;

        if (chkCustID.Checked)
        {
            // Reads back the stored deductees of type 2 so their generated DEDUCTEEID values can
            // be linked to employees.
            DataTable deducteeDataTable = new ImportExportFacade().GetExistingDeducteeDetail
                (SessionHelper.Current.SelectedBranchID, Convert.ToInt32(cmbForm.SelectedItem.Value), 2);


            // Matches CustID as-is against REFERENCENO, without the trim and upper-casing used for
            // grouping, so only exact matches produce employee rows.
            var employeerecIDs = (from deductee in deductionlineitems
                                  join emp in deducteeDataTable.AsEnumerable()
                                  on deductee.CustID equals emp.Field<string>("REFERENCENO")
                                  select new
                                  {
                                      // LinkDeducteeID is always -1 here, and Gender is stored as
                                      // its integer enum value.
                                      EmployeeSerNo = deductee.EmployeeSerialNO,
                                      LinkDeducteeID = -1,
                                      EmpDetailDeducteeID = emp.Field<int>("DEDUCTEEID"),
                                      EmpDetailDesignation = deductee.Designation,
                                      EmpDetailEmploymentFrom = deductee.EmploymentFrom,
                                      EmpDetailEmploymentTo = deductee.EmploymentTo,
                                      EmpDetailGender = (int)deductee.Gender,
                                      EmpDetailSeniorCitizen = deductee.SeniorCitizen
                                  }).ToList();

           if (!DB.BulkInsert(ToNullDataTable(employeerecIDs), "EMPLOYEE"))
               return false;
        }
        else
        {
            // Builds a comma-separated list of the distinct PANs, used to limit the deductee
            // lookup below.
            string avalPans = string.Empty;
            

            var panVals = result.Select(dedrows => new { PAN = dedrows.m_PAN }).Distinct().ToList();
            foreach (var val in panVals)
            {
                // Each PAN is prefixed with a comma, so the built string starts with one extra
                // comma.
                avalPans = avalPans + "," + val.PAN;
            }

            panVals = null;
            if (avalPans != null)
            {
                // Strips the leading comma. For example, ",ABC,DEF" has its first comma at index 0
                // and becomes "ABC,DEF". With no PANs the string is empty, IndexOf returns -1 and
                // Substring(0) leaves it empty.
                avalPans = avalPans.Substring(avalPans.IndexOf(',') + 1);
                
            }
            // Looks up deductee IDs for the branch, filtered by the PAN list, with false as the
            // second argument.
            DataTable deducteeDataTable = new ImportFVUFacade().GetDeducteeID(SessionHelper.Current.SelectedBranchID, false, avalPans); 
          
            // Matches on trimmed, upper-cased name, PAN and PAN reference. A null PANREFERENCE on
            // the line side compares as an empty string, but the table's NAME, PAN and
            // PANREFERENCE columns must be non-null because Trim is called on them directly.
            var employeerecIDs = (from deductee in deductionlineitems
                                  join emp in deducteeDataTable.AsEnumerable()
                                  on new { Name = deductee.EmployeeName.Trim().ToUpper(), Pan = deductee.PAN.Trim().ToUpper(), PanReference = deductee.PANREFERENCE == null ? "" : deductee.PANREFERENCE.Trim().ToUpper() }
                                  equals new { Name = emp.Field<string>("NAME").Trim().ToUpper(), Pan = emp.Field<string>("PAN").Trim().ToUpper(), PanReference = emp.Field<string>("PANREFERENCE").Trim().ToUpper() }

                                  select new
                                  {
                                      EmployeeSerNo = deductee.EmployeeSerialNO,
                                      LinkDeducteeID = -1,
                                      EmpDetailDeducteeID = emp.Field<int>("DEDUCTEEID"),
                                      EmpDetailDesignation = deductee.Designation,
                                      EmpDetailEmploymentFrom = deductee.EmploymentFrom,
                                      EmpDetailEmploymentTo = deductee.EmploymentTo,
                                      EmpDetailGender = (int)deductee.Gender,
                                      EmpDetailSeniorCitizen = deductee.SeniorCitizen
                                  }).ToList();

            // Returns false on failure; the deductees inserted above are left in place.
            if (!DB.BulkInsert(ToNullDataTable(employeerecIDs), "EMPLOYEE"))
                return false;
        }
        // Reached only after both the deductee and employee bulk inserts succeed.
        return true;
    }
    #endregion import data
}
