/*
 * Imports a list of salary records for the branch in SessionHelper.Current.SelectedBranchID
 * through a fixed chain of database steps. The chain deletes existing salary data, updates known
 * employees, inserts new deductees and their employee rows, updates or inserts salary rows, and
 * then inserts their Chapter VIA, section 16 and section 10 rows. Later steps re-read tables that
 * earlier steps have just written, and they rely on this order for the IDs they join on. The
 * chkCustID checkbox decides whether imported rows match stored rows by reference number or by
 * serial number. The panRef field is reset here and shared with GetMaxPanReference. A failed step
 * or any exception ends the chain early.
 */
using System;
using System.Web.UI;
using System.Data;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.BusinessLayer;
using Jalsano.TDS.BusinessLayer.Facade;
using Jalsano.TDS.DataLayer.DataObjects;
using Jalsano.Framework;
using System.Configuration.Assemblies;
using System.Linq;
using System.Web.UI.HtmlControls;
using System.Data.Odbc;
using System.Data.Common;

public partial class Import : BasePage
{
    #region Private Members

    /// <summary>
    /// Despite the name, the return value is true when the import failed and false when every step
    /// succeeded. Each facade and BulkInsert result is negated into failed, so a step returning
    /// false sets the flag and the method returns early.
    /// </summary>
    private bool ImportSalaryDetails(List<ImportExportSalary> salaryDetails, bool DeleteAll)
    {
        // Each step overwrites failed rather than adding to it, so after a step the flag reflects
        // that step alone. The early return after each step is what stops a later successful step
        // from hiding an earlier failure. Keep that check when you add a step.
        bool failed = false;
        // This one variable holds several different tables in turn. It holds deductee details
        // after the deductee insert, then the stored salary details used for matching, then
        // deductee details again for the salary inserts, and finally salary details again for the
        // child rows. Each stage reads only the columns its own query names, such as NAME, PAN and
        // PANREFERENCE, or REFERENCENO, SERIALNO, SALARYDETAILID and DEDUCTEEID.
        DataTable dtExistDeductee = null;
        // Every step sits inside this try. An exception from a facade, a bulk insert or a LINQ
        // projection ends in the catch below. Steps that completed before the exception are not
        // undone by this method.
        try
        {
            // The delete runs first, for the selected branch, and passes the caller's DeleteAll
            // flag through unchanged. Because it runs first, every table fetched afterwards
            // reflects the state after the delete.
            failed = !new ImportExportFacade().DeleteExistingSalaryDetails(SessionHelper.Current.SelectedBranchID, DeleteAll);

            if (failed)
            {
                return failed;
            }

            #region UPDATE EMPLOYEE DETAILS

            // Rows whose DeducteeID is above -1 count as already stored, and only their employee
            // fields are updated. For example, DeducteeID 12 lands here and -1 lands in the
            // new-deductee query below. A value such as -2 lands in neither query, so that row is
            // neither updated nor inserted as a deductee.
            var UpdateEmployees = (from sal in salaryDetails.Where(sal => sal.employee.DeducteeID > -1)
                                   select new
                                   {
                                       // Gender is cast to int, so the row carries a plain number
                                       // rather than a value of Gender's own type. The branch ID
                                       // is not part of these rows; it is passed to
                                       // UpdateEmployeeDetail as a separate argument.
                                       DeducteeID = sal.employee.DeducteeID,
                                       Designation = sal.employee.Designation,
                                       Gender = (int)sal.employee.Gender,
                                       SeniorCitizen = sal.employee.SeniorCitizen,
                                       EmploymentFrom = sal.employee.EmploymentFrom,
                                       EmploymentTo = sal.employee.EmploymentTo,
                                       Address1 = sal.employee.Address1,
                                       Address2 = sal.employee.Address2,
                                       Address3 = sal.employee.Address3,
                                       Address4 = sal.employee.Address4,
                                       Address5 = sal.employee.Address5,
                                       State = sal.employee.StateID,
                                       PinCode = sal.employee.PinCode,
                                       Phone = sal.employee.PhoneNumber,
                                       Email = sal.employee.EmailAddress
                                   }).ToList();
            if (UpdateEmployees.Count > 0)
            {
                // The update is skipped entirely when the list is empty. failed then keeps the
                // false value left by the delete step.
                failed = !new ImportExportFacade().UpdateEmployeeDetail(ToNullDataTable(UpdateEmployees), SessionHelper.Current.SelectedBranchID, false);
            }

            // Setting these variables to null here and after later steps only drops references
            // early. Nothing afterwards reads them before they are assigned again.
            UpdateEmployees = null;

            if (failed)
            {
                return failed;
            }
            #endregion UPDATE EMPLOYEE DETAILS

            #region INSERT NEW DEDUCTEE DETAILS

            // panRef is reset before building new deductees so that GetMaxPanReference continues
            // numbering from the branch maximum fetched just below. Without the reset it would
            // continue from whatever an earlier import left behind. Each new employee takes the
            // reference its deductee gets, so that the join on name, PAN and PAN reference further
            // down finds that deductee and no other of the same name and PAN.
            panRef = "";
            // The branch maximum is fetched once, before the query below runs. The same value is
            // passed to every GetMaxPanReference call that the query makes.
            string pan = new DeducteeFacade().GetMaxPanReference(SessionHelper.Current.SelectedBranchID, true);


            // New deductees are the rows whose DeducteeID is exactly -1. The query runs at ToList,
            // and that is when the PANReference assignments inside it happen. They happen once per
            // row, before the employee join further down reads sal.employee.PANReference.
            var NewDeductees = (from sal in salaryDetails.Where(sal => sal.employee.DeducteeID == -1)
                                select new
                                {
                                    // For a PAN of PANAPPLIED, PANINVALID or PANNOTAVBL, the
                                    // conditional assigns a new reference to both the deductee row
                                    // and sal.employee.PANReference. For any other PAN the
                                    // deductee row gets an empty string, and the employee's
                                    // PANReference keeps whatever value it had.
                                    // GetNullableInt(null) and GetNullableDate(null) give these
                                    // members the helpers' return types, because an anonymous type
                                    // member cannot be initialised with a bare null.
                                    DeducteeID = -1,
                                    BranchID = SessionHelper.Current.SelectedBranchID,
                                    Salutation = sal.employee.Salutation,
                                    DeducteeName = sal.employee.DeducteeName,
                                    PAN = sal.employee.PAN,
                                    PANReference = sal.employee.PAN == "PANAPPLIED" || sal.employee.PAN == "PANINVALID" || sal.employee.PAN == "PANNOTAVBL" ? (sal.employee.PANReference = GetMaxPanReference(pan)) : "",
                                    Address1 = sal.employee.Address1,
                                    Address2 = sal.employee.Address2,
                                    Address3 = sal.employee.Address3,
                                    Address4 = sal.employee.Address4,
                                    Address5 = sal.employee.Address5,
                                    State = sal.employee.StateID,
                                    PinCode = sal.employee.PinCode,
                                    ReferenceNumber = sal.employee.ReferenceNumber,
                                    Phone = sal.employee.PhoneNumber,
                                    Email = sal.employee.EmailAddress,
                                    RecUserID = 0,
                                    RecDateTime = "",
                                    Status = GetNullableInt(null),
                                    AlteredDateTime = GetNullableDate(null),
                                    AlteredUserID = 0,
                                    AlteredStatus = GetNullableInt(null)
                                }).ToList();

            if (NewDeductees.Count > 0)
            {
                // When there are no new deductees nothing is inserted and failed stays false.
                failed = !DB.BulkInsert(ToNullDataTable(NewDeductees), "DEDUCTEE");
            }

            if (failed)
            {
                return failed;
            }
            #endregion INSERT NEW DEDUCTEE DETAILS

            #region INSERT NEW EMPLOYEE DETAILS

            // Employee rows are built only when deductees were inserted, because each new employee
            // takes the DEDUCTEEID of a deductee written in the step just before. With no new
            // deductees, this block is skipped and failed keeps its false value.
            if (NewDeductees.Count > 0)
            {
                // The deductee list is read back after the insert so that the rows just written
                // are present with their database-assigned DEDUCTEEID. Without this read, the
                // joins below could not find the new deductees.
                dtExistDeductee = new ImportFVUFacade().GetDeducteeDetail(SessionHelper.Current.SelectedBranchID, false, false);

                // Each salary row for a new deductee is matched to a stored deductee on name, PAN
                // and PAN reference, all trimmed and upper-cased. For example, an imported name "
                // Abc " with PAN "panapplied" matches a stored "ABC" with "PANAPPLIED" when the
                // references also agree. This is an inner join: an unmatched row yields no
                // employee, and a row that matches two stored deductees yields two.
                var insertNewEmployeeDetails = (from sal in salaryDetails.Where(item => item.employee.DeducteeID == -1)
                                                join emp in dtExistDeductee.AsEnumerable() on
                                                new
                                                {
                                                    // A null PANReference on the imported side becomes
                                                    // an empty string. That matches the empty string
                                                    // written into the deductee row for an ordinary PAN.
                                                    Name = sal.employee.DeducteeName.Trim().ToUpper(),
                                                    PAN = sal.employee.PAN.Trim().ToUpper(),
                                                    PANReference = (sal.employee.PANReference == null) ? "" : sal.employee.PANReference.Trim().ToUpper()
                                                }
                                                equals new
                                                {
                                                    // The stored NAME, PAN and PANREFERENCE columns are
                                                    // normalised in the same way, so letter case and
                                                    // surrounding spaces never decide a match.
                                                    Name = emp.Field<string>("NAME").Trim().ToUpper(),
                                                    PAN = emp.Field<string>("PAN").Trim().ToUpper(),
                                                    PANReference = emp.Field<string>("PANREFERENCE").Trim().ToUpper()
                                                }
                                                select new
                                                {
                                                    // EmployeeID is -1 for each new row, and DeducteeID
                                                    // comes from the matched stored deductee, which ties
                                                    // the employee to the row inserted above.
                                                    // Designation, employment dates, gender and senior
                                                    // citizen flag come from the import.
                                                    SerialNumber = sal.employee.SerialNumber,	// Added code for EmpSerialNo on 01-DEC-2010
                                                    EmployeeID = -1,
                                                    DeducteeID = emp.Field<int>("DEDUCTEEID"),
                                                    Designation = sal.employee.Designation,
                                                    From = sal.employee.EmploymentFrom,
                                                    To = sal.employee.EmploymentTo,
                                                    Gender = (int)sal.employee.Gender,
                                                    SeniorCitizen = sal.employee.SeniorCitizen
                                                }).ToList();

                // If the three-part join finds fewer employees than there were new deductees, the
                // join is redone on name and PAN alone, and its result replaces the first. For
                // example, with 3 new deductees and only 2 matches the second join runs. With 3 or
                // more matches the first result is kept.
                if (insertNewEmployeeDetails.Count < NewDeductees.Count)
                {
                    // Without the PAN reference in the key, a stored deductee with the same name
                    // and PAN matches an imported row whatever its reference. Each such pair
                    // produces its own employee row.
                    insertNewEmployeeDetails = (from sal in salaryDetails.Where(item => item.employee.DeducteeID == -1)
                                                join emp in dtExistDeductee.AsEnumerable() on
                                                new
                                                {
                                                    Name = sal.employee.DeducteeName.Trim().ToUpper(),
                                                    PAN = sal.employee.PAN.Trim().ToUpper()
                                                }
                                                equals new
                                                {
                                                    Name = emp.Field<string>("NAME").Trim().ToUpper(),
                                                    PAN = emp.Field<string>("PAN").Trim().ToUpper()
                                                }
                                                select new
                                                {
                                                    SerialNumber = sal.employee.SerialNumber,	// Added code for EmpSerialNo on 01-DEC-2010
                                                    EmployeeID = -1,
                                                    DeducteeID = emp.Field<int>("DEDUCTEEID"),
                                                    Designation = sal.employee.Designation,
                                                    From = sal.employee.EmploymentFrom,
                                                    To = sal.employee.EmploymentTo,
                                                    Gender = (int)sal.employee.Gender,
                                                    SeniorCitizen = sal.employee.SeniorCitizen
                                                }).ToList();
                }

                // The employee insert has no count check of its own. It runs whenever deductees
                // were inserted, even if neither join matched anything, and its result replaces
                // failed.
                failed = !DB.BulkInsert(ToNullDataTable(insertNewEmployeeDetails), "EMPLOYEE");

                NewDeductees = null;
                insertNewEmployeeDetails = null;
                dtExistDeductee = null;

                if (failed)
                {
                    return failed;
                }
            }
            #endregion INSERT NEW EMPLOYEE DETAILS

            #region UPDATE/INSERT SALARY DETAILS

            // The stored salary details are read once, before any salary row is updated or
            // inserted. This table alone decides which imported rows count as existing and which
            // count as new.
            dtExistDeductee = new ImportExportFacade().GetSalaryDetailsForImport(SessionHelper.Current.SelectedBranchID);

            // When the box is checked, imported rows are matched to stored salary rows by
            // reference number; when it is unchecked, they are matched by serial number. Both
            // branches run the same steps in the same order and differ only in that key.
            if (chkCustID.Checked)
            {

                // These two queries reduce each side to ImportSalary items that carry only the
                // reference number. They are deferred, but their sources are fixed when the
                // queries are built. They therefore keep reading the table fetched above even
                // after dtExistDeductee is set to null and reassigned.
                var importedSalaryDetail = from sal in salaryDetails
                                        select new ImportSalary
                                        {
                                            ReferenceNo = sal.employee.ReferenceNumber
                                        };

                var existingSalaryDetail = from tbl in dtExistDeductee.AsEnumerable()
                                           select new ImportSalary
                                           {
                                               ReferenceNo = tbl.Field<string>("REFERENCENO")
                                           };

                // Intersect and Except compare ImportSalary items using that type's own equality,
                // and each returns distinct items. Joining the result back to salaryDetails on
                // reference number returns every salary row whose number survives. So two imported
                // rows sharing one stored number both go to the update set.
                var updateSalaryDetails = from sal in salaryDetails
                                          join ex in importedSalaryDetail.Intersect(existingSalaryDetail)
                                            on new { ReferenceNo = sal.employee.ReferenceNumber } equals new { ReferenceNo = ex.ReferenceNo }
                                          select new ImportExportSalary
                                          {
                                              employee = sal.employee,
                                              salaryDetails = sal.salaryDetails
                                          };

                // The insert set holds the imported rows whose number Except leaves over, meaning
                // numbers not found among the stored salary details. Like the update set, it stays
                // deferred until it is enumerated further down.
                var insertSalaryDetails = from sal in salaryDetails
                                          join ex in importedSalaryDetail.Except(existingSalaryDetail)
                                            on new { ReferenceNo = sal.employee.ReferenceNumber } equals new { ReferenceNo = ex.ReferenceNo }
                                          select new ImportExportSalary
                                          {
                                              employee = sal.employee,
                                              salaryDetails = sal.salaryDetails
                                          };


                // Each row to update is joined to the stored salary table on reference number. It
                // takes SALARYDETAILID and DEDUCTEEID from the stored row, so the update addresses
                // the existing record instead of creating a new one.
                var oSalaryDetails = (from d in updateSalaryDetails
                                      join ded in dtExistDeductee.AsEnumerable()
                                        on new { ReferenceNo = d.employee.ReferenceNumber } equals new { ReferenceNo = ded.Field<string>("REFERENCENO") }
                                      select new
                                      {
                                          // SAF dates that Common.ConvertToDateTime turns into
                                          // Common.DefaultDate are stored as null; other dates are
                                          // stored as the converted value. SAF amounts of exactly
                                          // 0 also become null. For example, AmtRePaid 0 gives a
                                          // null SAFAmtRePaid, while 2500 is kept as 2500. Columns
                                          // the import does not supply, such as Exemption87A,
                                          // NatureID and the audit flags, are filled through the
                                          // nullable helpers.
                                          SalaryDetailID = ded.Field<int>("SALARYDETAILID"),
                                          DeducteeID = ded.Field<int>("DEDUCTEEID"),
                                          BranchID = SessionHelper.Current.SelectedBranchID,
                                          BasicSalary = d.salaryDetails.BasicSalary,
                                          TaxableAllowance = d.salaryDetails.TaxableAllowance,
                                          PerkWhereAccIsUnfurnished = d.salaryDetails.PerkWhereAccIsUnfurnished,
                                          PerkFurnishedValue = d.salaryDetails.PerkFurnishedValue,
                                          CostOfFurniture = d.salaryDetails.CostOfFurniture,
                                          FurnitureRentals = d.salaryDetails.FurnitureRentals,
                                          PerquisiteValueOfFurniture = d.salaryDetails.PerquisiteValueOfFurniture,
                                          PerkFurnishedTotal = d.salaryDetails.PerkFurnishedTotal,
                                          RentPaidByEmployee = d.salaryDetails.RentPaidByEmployee,
                                          ValueOfPerquisites = d.salaryDetails.ValueOfPerquisites,
                                          Conveyance = d.salaryDetails.Conveyance,
                                          Remuneration = d.salaryDetails.Remuneration,
                                          TaxableLTC = d.salaryDetails.TaxableLTC,
                                          OtherBenefits = d.salaryDetails.OtherBenefits,
                                          PFInExcessOf12Perc = d.salaryDetails.PFInExcessOf12Perc,
                                          ExcessInterestCredited = d.salaryDetails.ExcessInterestCredited,
                                          TaxablePerquisites = d.salaryDetails.TaxablePerquisites,
                                          TotalPerquisites = d.salaryDetails.TaxablePerquisites,
                                          ExemptedAllowances = d.salaryDetails.ExemptedAllowances,
                                          GrossSalary = d.salaryDetails.GrossSalary,
                                          DeductionUnderSection16 = d.salaryDetails.DeductionUnderSection16,
                                          IncomeFromSalaries = d.salaryDetails.IncomeFromSalaries,
                                          OtherIncomeOpted = d.salaryDetails.IsOtherIncomeDetailsOpted,
                                          SalaryFromPrevEmployment = d.salaryDetails.SalaryFromPrevEmployment,
                                          IncomeFromHouseProperty = d.salaryDetails.IncomeFromHouseProperty,
                                          IncomeFromBusiness = d.salaryDetails.IncomeFromBusiness,
                                          CapitalGains = d.salaryDetails.CapitalGains,
                                          IncomeFormOtherSources = d.salaryDetails.IncomeFormOtherSources,
                                          OtherIncome = d.salaryDetails.OtherIncome,
                                          GrossTotalIncome = d.salaryDetails.GrossTotalIncome,
                                          TotalDedUnderChapter6A = d.salaryDetails.TotalDedUnderChapter6A,
                                          TotalTaxableIncome = d.salaryDetails.TotalTaxableIncome,
                                          TaxOnTotalIncome = d.salaryDetails.TaxOnTotalIncome,
                                          Surcharge = d.salaryDetails.Surcharge,
                                          EducationCess = d.salaryDetails.EducationCess,
                                          TotalITPayable = d.salaryDetails.TotalITPayable,
                                          ReliefUnderSection89 = d.salaryDetails.ReliefUnderSection89,
                                          NetTaxPayable = d.salaryDetails.NetTaxPayable,
                                          IncomeTaxDeducted = d.salaryDetails.IncomeTaxDeducted,
                                          SurchargeDeducted = d.salaryDetails.SurchargeDeducted,
                                          EducationCessDeducted = d.salaryDetails.EducationCessDeducted,
                                          PrevEmpIncomeTax = d.salaryDetails.PrevEmpIncomeTax,
                                          PrevEmpSurcharge = d.salaryDetails.PrevEmpSurcharge,
                                          PrevEmpCess = d.salaryDetails.PrevEmpCess,
                                          ManualIncomeTax = d.salaryDetails.ManualIncomeTax,
                                          ManualSurcharge = d.salaryDetails.ManualSurcharge,
                                          ManualCess = d.salaryDetails.ManualCess,
                                          TotalTDS = d.salaryDetails.TotalTDS,
                                          TaxPayable = d.salaryDetails.TaxPayable,
                                          Exemption87A = GetNullableInt(null),
                                          CreditUS87A = d.salaryDetails.CreditUS87A,
                                          NatureID = GetNullableInt(null),
                                          NatureID1 = GetNullableInt(null),
                                          PANLL1 = d.salaryDetails.PANLL1,
                                          NameLL1 = d.salaryDetails.NameLL1,
                                          PANLL2 = d.salaryDetails.PANLL2,
                                          NameLL2 = d.salaryDetails.NameLL2,
                                          PANLL3 = d.salaryDetails.PANLL3,
                                          NameLL3 = d.salaryDetails.NameLL3,
                                          PANLL4 = d.salaryDetails.PANLL4,
                                          NameLL4 = d.salaryDetails.NameLL4,
                                          IsAuditRequired = GetNullableInt(null),
                                          RecUserID = GetNullableInt(null),
                                          PANLend1 = d.salaryDetails.PANLend1,
                                          NameLend1 = d.salaryDetails.NameLend1,
                                          PANLend2 = d.salaryDetails.PANLend2,
                                          NameLend2 = d.salaryDetails.NameLend2,
                                          PANLend3 = d.salaryDetails.PANLend3,
                                          NameLend3 = d.salaryDetails.NameLend3,
                                          PANLend4 = d.salaryDetails.PANLend4,
                                          NameLend4 = d.salaryDetails.NameLend4,
                                          IsSalaryAuditRequired = GetNullableInt(null),
                                          SAFName = d.salaryDetails.SAFName,
                                          SAFFromDate = Common.ConvertToDateTime(d.salaryDetails.SAFFromDate) == Common.DefaultDate ? GetNullableDate(null) : GetNullableDate(Convert.ToDateTime(d.salaryDetails.SAFFromDate)),
                                          SAFToDate = Common.ConvertToDateTime(d.salaryDetails.SAFToDate) == Common.DefaultDate ? GetNullableDate(null) : GetNullableDate(Convert.ToDateTime(d.salaryDetails.SAFToDate)),
                                          SAFAmtRePaid = d.salaryDetails.AmtRePaid == 0 ? GetNullableDouble(null) : d.salaryDetails.AmtRePaid,
                                          SAFTaxRate = d.salaryDetails.SAFTaxRate == 0 ? GetNullableDouble(null) : d.salaryDetails.SAFTaxRate,
                                          SAFTaxAmtDeposited = d.salaryDetails.SAFTaxDeducted == 0 ? GetNullableDouble(null) : d.salaryDetails.SAFTaxDeducted
                                      }).ToList();


                // The update runs only when at least one row matched. With no matches, failed
                // keeps the false value it had when this branch was reached, because every earlier
                // true value has already returned.
                if (oSalaryDetails.Count > 0)
                {
                    failed = !new ImportExportFacade().UpdateSalaryDetail(ToNullDataTable(oSalaryDetails), SessionHelper.Current.SelectedBranchID, null);
                }

                oSalaryDetails = null;
                dtExistDeductee = null;
                updateSalaryDetails = null;

                if (failed)
                {
                    return failed;
                }

                //INSERT NEW SALARY DETAILS
                dtExistDeductee = new ImportFVUFacade().GetDeducteeDetail(SessionHelper.Current.SelectedBranchID, false, true);
                // Enumerating insertSalaryDetails here still compares against the salary table
                // fetched before the updates, because that set was built at that point. The other
                // side of this join is the deductee list read just above, which supplies
                // DEDUCTEEID by reference number. An imported row whose number is missing from
                // that list gets no salary row.
                var oNewSalaryDetails = (from d in insertSalaryDetails
                                         join ded in dtExistDeductee.AsEnumerable()
                                           on new { ReferenceNo = d.employee.ReferenceNumber } equals new { ReferenceNo = ded.Field<string>("REFERENCENO") }
                                         select new
                                         {
                                             // SalaryDetailID is -1 for every inserted row. The
                                             // remaining columns are built exactly as in the
                                             // update rows, including the null handling of the SAF
                                             // fields. A change to one of the four salary
                                             // projections in this method usually belongs in all
                                             // of them.
                                             SalaryDetailID = -1,
                                             DeducteeID = ded.Field<int>("DEDUCTEEID"),
                                             BranchID = SessionHelper.Current.SelectedBranchID,
                                             BasicSalary = d.salaryDetails.BasicSalary,
                                             TaxableAllowance = d.salaryDetails.TaxableAllowance,
                                             PerkWhereAccIsUnfurnished = d.salaryDetails.PerkWhereAccIsUnfurnished,
                                             PerkFurnishedValue = d.salaryDetails.PerkFurnishedValue,
                                             CostOfFurniture = d.salaryDetails.CostOfFurniture,
                                             FurnitureRentals = d.salaryDetails.FurnitureRentals,
                                             PerquisiteValueOfFurniture = d.salaryDetails.PerquisiteValueOfFurniture,
                                             PerkFurnishedTotal = d.salaryDetails.PerkFurnishedTotal,
                                             RentPaidByEmployee = d.salaryDetails.RentPaidByEmployee,
                                             ValueOfPerquisites = d.salaryDetails.ValueOfPerquisites,
                                             Conveyance = d.salaryDetails.Conveyance,
                                             Remuneration = d.salaryDetails.Remuneration,
                                             TaxableLTC = d.salaryDetails.TaxableLTC,
                                             OtherBenefits = d.salaryDetails.OtherBenefits,
                                             PFInExcessOf12Perc = d.salaryDetails.PFInExcessOf12Perc,
                                             ExcessInterestCredited = d.salaryDetails.ExcessInterestCredited,
                                             TaxablePerquisites = d.salaryDetails.TaxablePerquisites,
                                             TotalPerquisites = d.salaryDetails.TaxablePerquisites,
                                             ExemptedAllowances = d.salaryDetails.ExemptedAllowances,
                                             GrossSalary = d.salaryDetails.GrossSalary,
                                             DeductionUnderSection16 = d.salaryDetails.DeductionUnderSection16,
                                             IncomeFromSalaries = d.salaryDetails.IncomeFromSalaries,
                                             OtherIncomeOpted = d.salaryDetails.IsOtherIncomeDetailsOpted,
                                             SalaryFromPrevEmployment = d.salaryDetails.SalaryFromPrevEmployment,
                                             IncomeFromHouseProperty = d.salaryDetails.IncomeFromHouseProperty,
                                             IncomeFromBusiness = d.salaryDetails.IncomeFromBusiness,
                                             CapitalGains = d.salaryDetails.CapitalGains,
                                             IncomeFormOtherSources = d.salaryDetails.IncomeFormOtherSources,
                                             OtherIncome = d.salaryDetails.OtherIncome,
                                             GrossTotalIncome = d.salaryDetails.GrossTotalIncome,
                                             TotalDedUnderChapter6A = d.salaryDetails.TotalDedUnderChapter6A,
                                             TotalTaxableIncome = d.salaryDetails.TotalTaxableIncome,
                                             TaxOnTotalIncome = d.salaryDetails.TaxOnTotalIncome,
                                             Surcharge = d.salaryDetails.Surcharge,
                                             EducationCess = d.salaryDetails.EducationCess,
                                             TotalITPayable = d.salaryDetails.TotalITPayable,
                                             ReliefUnderSection89 = d.salaryDetails.ReliefUnderSection89,
                                             NetTaxPayable = d.salaryDetails.NetTaxPayable,
                                             IncomeTaxDeducted = d.salaryDetails.IncomeTaxDeducted,
                                             SurchargeDeducted = d.salaryDetails.SurchargeDeducted,
                                             EducationCessDeducted = d.salaryDetails.EducationCessDeducted,
                                             PrevEmpIncomeTax = d.salaryDetails.PrevEmpIncomeTax,
                                             PrevEmpSurcharge = d.salaryDetails.PrevEmpSurcharge,
                                             PrevEmpCess = d.salaryDetails.PrevEmpCess,
                                             ManualIncomeTax = d.salaryDetails.ManualIncomeTax,
                                             ManualSurcharge = d.salaryDetails.ManualSurcharge,
                                             ManualCess = d.salaryDetails.ManualCess,
                                             TotalTDS = d.salaryDetails.TotalTDS,
                                             TaxPayable = d.salaryDetails.TaxPayable,
                                             Exemption87A = GetNullableInt(null),
                                             CreditUS87A = d.salaryDetails.CreditUS87A,
                                             NatureID = GetNullableInt(null),
                                             NatureID1 = GetNullableInt(null),
                                             PANLL1 = d.salaryDetails.PANLL1,
                                             NameLL1 = d.salaryDetails.NameLL1,
                                             PANLL2 = d.salaryDetails.PANLL2,
                                             NameLL2 = d.salaryDetails.NameLL2,
                                             PANLL3 = d.salaryDetails.PANLL3,
                                             NameLL3 = d.salaryDetails.NameLL3,
                                             PANLL4 = d.salaryDetails.PANLL4,
                                             NameLL4 = d.salaryDetails.NameLL4,
                                             IsAuditRequired = GetNullableInt(null),
                                             RecUserID = GetNullableInt(null),
                                             PANLend1 = d.salaryDetails.PANLend1,
                                             NameLend1 = d.salaryDetails.NameLend1,
                                             PANLend2 = d.salaryDetails.PANLend2,
                                             NameLend2 = d.salaryDetails.NameLend2,
                                             PANLend3 = d.salaryDetails.PANLend3,
                                             NameLend3 = d.salaryDetails.NameLend3,
                                             PANLend4 = d.salaryDetails.PANLend4,
                                             NameLend4 = d.salaryDetails.NameLend4,
                                             IsSalaryAuditRequired = GetNullableInt(null),
                                             SAFName = d.salaryDetails.SAFName,
                                             SAFFromDate = Common.ConvertToDateTime(d.salaryDetails.SAFFromDate) == Common.DefaultDate ? GetNullableDate(null) : GetNullableDate(Convert.ToDateTime(d.salaryDetails.SAFFromDate)),
                                             SAFToDate = Common.ConvertToDateTime(d.salaryDetails.SAFToDate) == Common.DefaultDate ? GetNullableDate(null) : GetNullableDate(Convert.ToDateTime(d.salaryDetails.SAFToDate)),
                                             SAFAmtRePaid = d.salaryDetails.AmtRePaid == 0 ? GetNullableDouble(null) : d.salaryDetails.AmtRePaid,
                                             SAFTaxRate = d.salaryDetails.SAFTaxRate == 0 ? GetNullableDouble(null) : d.salaryDetails.SAFTaxRate,
                                             SAFTaxAmtDeposited = d.salaryDetails.SAFTaxDeducted == 0 ? GetNullableDouble(null) : d.salaryDetails.SAFTaxDeducted
                                         }).ToList();

                // The SALARYDETAIL insert runs even when no row qualified, in which case
                // BulkInsert receives an empty list. Its result replaces failed.
                failed = !DB.BulkInsert(ToNullDataTable(oNewSalaryDetails), "SALARYDETAIL");

                oNewSalaryDetails = null;
                dtExistDeductee = null;
                insertSalaryDetails = null;

                if (failed)
                {
                    return failed;
                }

                #region CHAPTER Vi A DETAILS

                // The salary details are read again so that rows inserted just now come back with
                // their SALARYDETAILID. The child rows below take that ID from this table. Without
                // the re-read, the inner joins would drop the Chapter VIA, section 16 and section
                // 10 rows of newly inserted salaries.
                dtExistDeductee = new ImportExportFacade().GetSalaryDetailsForImport(SessionHelper.Current.SelectedBranchID);

                // Every Chapter VIA entry of every imported salary is flattened into one list,
                // keyed by that salary's reference number. For example, 2 salaries with 3 and 2
                // entries give 5 items before filtering.
                List<ImportChapterVIA> _ChapterVIA = new List<ImportChapterVIA>();

                foreach (ImportExportSalary salary in salaryDetails)
                {
                    foreach (ChapterVIADetails VIA in salary.salaryDetails.ChapterVIADetails)
                    {
                        _ChapterVIA.Add(new ImportChapterVIA
                        {
                            ReferenceNo = salary.employee.ReferenceNumber,
                            SalarySectionID = VIA.SalarySectionID,
                            GrossAmount = VIA.GrossAmount,
                            QualifyingAmount = VIA.QualifyingAmount,
                            DeductibleAmount = VIA.DeductibleAmount
                        });
                    }
                }

                // Only entries with a GrossAmount above 0 are kept. Each one is joined to the
                // freshly read table on reference number to get its SALARYDETAILID. An entry whose
                // number is absent is dropped, and an entry matching two stored rows is inserted
                // twice.
                var existsChapterVIADetails = (from VIA in _ChapterVIA.Where(item => item.GrossAmount > 0)
                                               join tbl in dtExistDeductee.AsEnumerable()
                                                on new { ReferenceNo = VIA.ReferenceNo } equals new { ReferenceNo = tbl.Field<string>("REFERENCENO") }
                                               select new
                                               {
                                                   // ChapterVIADetailId is written as -1 for every row,
                                                   // as with the other new rows in this method.
                                                   ChapterVIADetailId = -1,
                                                   SalaryDetailID = tbl.Field<int>("SALARYDETAILID"),
                                                   SalarySectionID = VIA.SalarySectionID,
                                                   GrossAmount = VIA.GrossAmount,
                                                   QualifyingAmount = VIA.QualifyingAmount,
                                                   DeductibleAmount = VIA.DeductibleAmount
                                               }).ToList();

                // The Chapter VIA rows go to CHAPTERVIADETAIL with no count check, so an empty
                // list still reaches BulkInsert.
                failed = !DB.BulkInsert(ToNullDataTable(existsChapterVIADetails), "CHAPTERVIADETAIL");

                existsChapterVIADetails = null;
                _ChapterVIA = null;

                if (failed)
                {
                    return failed;
                }
                #endregion CHAPTER Vi A DETAILS

                #region SECTION16 DETAILS

                // Section 16 entries are flattened the same way, keyed by reference number. This
                // step reuses the salary table read before the Chapter VIA insert, which already
                // holds the SALARYDETAILID values needed here.
                List<ImportSection16> _Section16 = new List<ImportSection16>();
                foreach (ImportExportSalary salary in salaryDetails)
                {
                    foreach (Section16Details sec16 in salary.salaryDetails.Section16Details)
                    {
                        _Section16.Add(new ImportSection16
                        {
                            SalarySectionID = sec16.SalarySectionID,
                            ReferenceNumber = salary.employee.ReferenceNumber,
                            Amount = sec16.Amount
                        });
                    }
                }

                // Only amounts above 0 are kept, so an entry with Amount 0 or below is never
                // inserted. The inner join drops entries whose reference number is missing from
                // the salary table.
                var existsSection16Details = (from sec16 in _Section16.Where(item => item.Amount > 0)
                                              join tbl in dtExistDeductee.AsEnumerable()
                                                on new { ReferenceNo = sec16.ReferenceNumber } equals new { ReferenceNo = tbl.Field<string>("REFERENCENO") }
                                              select new
                                              {
                                                  Section16DetailId = -1,
                                                  SalaryDetailID = tbl.Field<int>("SALARYDETAILID"),
                                                  SalarySectionId = sec16.SalarySectionID,
                                                  Amount = sec16.Amount
                                              }).ToList();

                // The section 16 rows go to SECTION16DETAIL. A failure here returns before the
                // section 10 step starts.
                failed = !DB.BulkInsert(ToNullDataTable(existsSection16Details), "SECTION16DETAIL");

                if (failed)
                {
                    return failed;
                }

                #endregion SECTION16 DETAILS

                #region SECTION10 DETAILS

                // Section 10 entries are flattened like the section 16 entries, with Remarks
                // carried as well. They take their SALARYDETAILID from the same salary table.
                List<ImportSection10> _Section10 = new List<ImportSection10>();
                foreach (ImportExportSalary salary in salaryDetails)
                {
                    foreach (Section10Details sec10 in salary.salaryDetails.Section10Details)
                    {
                        _Section10.Add(new ImportSection10
                        {
                            SalarySectionID = sec10.SalarySectionID,
                            ReferenceNumber = salary.employee.ReferenceNumber,
                            Amount = sec10.Amount,
                            Remarks = sec10.Remarks
                        });
                    }
                }

                // This uses the same filter and join as section 16: Amount must be above 0, and
                // the reference number must be present in the salary table.
                var existsSection10Details = (from sec10 in _Section10.Where(item => item.Amount > 0)
                                              join tbl in dtExistDeductee.AsEnumerable()
                                                on new { ReferenceNo = sec10.ReferenceNumber } equals new { ReferenceNo = tbl.Field<string>("REFERENCENO") }
                                              select new
                                              {
                                                  Section10DetailId = -1,
                                                  SalaryDetailID = tbl.Field<int>("SALARYDETAILID"),
                                                  SalarySectionId = sec10.SalarySectionID,
                                                  Amount = sec10.Amount,
                                                  Remarks = sec10.Remarks
                                              }).ToList();

                // The section 10 rows go to SECTION10DETAIL. This is the last insert before the
                // serial number renumbering below.
                failed = !DB.BulkInsert(ToNullDataTable(existsSection10Details), "SECTION10DETAIL");

                existsSection16Details = null;
                _Section16 = null;
                existsSection10Details = null;
                _Section10 = null;
                dtExistDeductee = null;

                if (failed)
                {
                    return failed;
                }
                #endregion SECTION10 DETAILS

                // Renumbering the employee serial numbers runs after all inserts have succeeded,
                // and its string result becomes failed.
                failed = Common.ConvertToBoolean(new ImportExportFacade().UpdateEmpSerialNoBranchwise());
            }
            else
            {
                // This is the serial-number branch. It runs the same sequence as above, but every
                // match uses the employee's SerialNumber against the integer SERIALNO column
                // instead of reference numbers.
                var importedSalaryDetail = from sal in salaryDetails
                                        select new ImportSalary
                                        {
                                            SerialNo = sal.employee.SerialNumber
                                        };

                // SERIALNO is read with Field<int>, so the comparison is between integers. The
                // query is deferred and keeps reading the table fetched before the branch, as in
                // the reference-number branch.
                var existingSalaryDetail = from tbl in dtExistDeductee.AsEnumerable()
                                           select new ImportSalary
                                           {
                                               SerialNo = tbl.Field<int>("SERIALNO")
                                           };

                // When ImportSalary items compare equal by serial number, this set holds the
                // imported rows whose number is already stored. For example, if serial numbers 1,
                // 2 and 5 are imported and 1 and 2 are stored, rows 1 and 2 are updated and row 5
                // goes to the insert set below.
                var updateSalaryDetails = from sal in salaryDetails
                                          join ex in importedSalaryDetail.Intersect(existingSalaryDetail)
                                            on sal.employee.SerialNumber equals ex.SerialNo
                                          select new ImportExportSalary
                                          {
                                              employee = sal.employee,
                                              salaryDetails = sal.salaryDetails
                                          };

                // Rows whose serial number Except leaves over go to the insert set. The query
                // stays deferred until the insert below enumerates it.
                var insertSalaryDetails = from sal in salaryDetails
                                          join ex in importedSalaryDetail.Except(existingSalaryDetail)
                                            on sal.employee.SerialNumber equals ex.SerialNo
                                          select new ImportExportSalary
                                          {
                                              employee = sal.employee,
                                              salaryDetails = sal.salaryDetails
                                          };


                // Each update row takes SALARYDETAILID and DEDUCTEEID from the stored row with the
                // same SERIALNO.
                var oSalaryDetails = (from d in updateSalaryDetails
                                      join ded in dtExistDeductee.AsEnumerable()
                                        on d.employee.SerialNumber equals ded.Field<int>("SERIALNO")
                                      select new
                                      {
                                          // The columns and the SAF null handling match the update
                                          // rows of the reference-number branch.
                                          SalaryDetailID = ded.Field<int>("SALARYDETAILID"),
                                          DeducteeID = ded.Field<int>("DEDUCTEEID"),
                                          BranchID = SessionHelper.Current.SelectedBranchID,
                                          BasicSalary = d.salaryDetails.BasicSalary,
                                          TaxableAllowance = d.salaryDetails.TaxableAllowance,
                                          PerkWhereAccIsUnfurnished = d.salaryDetails.PerkWhereAccIsUnfurnished,
                                          PerkFurnishedValue = d.salaryDetails.PerkFurnishedValue,
                                          CostOfFurniture = d.salaryDetails.CostOfFurniture,
                                          FurnitureRentals = d.salaryDetails.FurnitureRentals,
                                          PerquisiteValueOfFurniture = d.salaryDetails.PerquisiteValueOfFurniture,
                                          PerkFurnishedTotal = d.salaryDetails.PerkFurnishedTotal,
                                          RentPaidByEmployee = d.salaryDetails.RentPaidByEmployee,
                                          ValueOfPerquisites = d.salaryDetails.ValueOfPerquisites,
                                          Conveyance = d.salaryDetails.Conveyance,
                                          Remuneration = d.salaryDetails.Remuneration,
                                          TaxableLTC = d.salaryDetails.TaxableLTC,
                                          OtherBenefits = d.salaryDetails.OtherBenefits,
                                          PFInExcessOf12Perc = d.salaryDetails.PFInExcessOf12Perc,
                                          ExcessInterestCredited = d.salaryDetails.ExcessInterestCredited,
                                          TaxablePerquisites = d.salaryDetails.TaxablePerquisites,
                                          TotalPerquisites = d.salaryDetails.TaxablePerquisites,
                                          ExemptedAllowances = d.salaryDetails.ExemptedAllowances,
                                          GrossSalary = d.salaryDetails.GrossSalary,
                                          DeductionUnderSection16 = d.salaryDetails.DeductionUnderSection16,
                                          IncomeFromSalaries = d.salaryDetails.IncomeFromSalaries,
                                          OtherIncomeOpted = d.salaryDetails.IsOtherIncomeDetailsOpted,
                                          SalaryFromPrevEmployment = d.salaryDetails.SalaryFromPrevEmployment,
                                          IncomeFromHouseProperty = d.salaryDetails.IncomeFromHouseProperty,
                                          IncomeFromBusiness = d.salaryDetails.IncomeFromBusiness,
                                          CapitalGains = d.salaryDetails.CapitalGains,
                                          IncomeFormOtherSources = d.salaryDetails.IncomeFormOtherSources,
                                          OtherIncome = d.salaryDetails.OtherIncome,
                                          GrossTotalIncome = d.salaryDetails.GrossTotalIncome,
                                          TotalDedUnderChapter6A = d.salaryDetails.TotalDedUnderChapter6A,
                                          TotalTaxableIncome = d.salaryDetails.TotalTaxableIncome,
                                          TaxOnTotalIncome = d.salaryDetails.TaxOnTotalIncome,
                                          Surcharge = d.salaryDetails.Surcharge,
                                          EducationCess = d.salaryDetails.EducationCess,
                                          TotalITPayable = d.salaryDetails.TotalITPayable,
                                          ReliefUnderSection89 = d.salaryDetails.ReliefUnderSection89,
                                          NetTaxPayable = d.salaryDetails.NetTaxPayable,
                                          IncomeTaxDeducted = d.salaryDetails.IncomeTaxDeducted,
                                          SurchargeDeducted = d.salaryDetails.SurchargeDeducted,
                                          EducationCessDeducted = d.salaryDetails.EducationCessDeducted,
                                          PrevEmpIncomeTax = d.salaryDetails.PrevEmpIncomeTax,
                                          PrevEmpSurcharge = d.salaryDetails.PrevEmpSurcharge,
                                          PrevEmpCess = d.salaryDetails.PrevEmpCess,
                                          ManualIncomeTax = d.salaryDetails.ManualIncomeTax,
                                          ManualSurcharge = d.salaryDetails.ManualSurcharge,
                                          ManualCess = d.salaryDetails.ManualCess,
                                          TotalTDS = d.salaryDetails.TotalTDS,
                                          TaxPayable = d.salaryDetails.TaxPayable,
                                          Exemption87A = GetNullableInt(null),
                                          CreditUS87A = d.salaryDetails.CreditUS87A,
                                          NatureID = GetNullableInt(null),
                                          NatureID1 = GetNullableInt(null),
                                          PANLL1 = d.salaryDetails.PANLL1,
                                          NameLL1 = d.salaryDetails.NameLL1,
                                          PANLL2 = d.salaryDetails.PANLL2,
                                          NameLL2 = d.salaryDetails.NameLL2,
                                          PANLL3 = d.salaryDetails.PANLL3,
                                          NameLL3 = d.salaryDetails.NameLL3,
                                          PANLL4 = d.salaryDetails.PANLL4,
                                          NameLL4 = d.salaryDetails.NameLL4,
                                          IsAuditRequired = GetNullableInt(null),
                                          RecUserID = GetNullableInt(null),
                                          PANLend1 = d.salaryDetails.PANLend1,
                                          NameLend1 = d.salaryDetails.NameLend1,
                                          PANLend2 = d.salaryDetails.PANLend2,
                                          NameLend2 = d.salaryDetails.NameLend2,
                                          PANLend3 = d.salaryDetails.PANLend3,
                                          NameLend3 = d.salaryDetails.NameLend3,
                                          PANLend4 = d.salaryDetails.PANLend4,
                                          NameLend4 = d.salaryDetails.NameLend4,
                                          IsSalaryAuditRequired = GetNullableInt(null),
                                          SAFName = d.salaryDetails.SAFName,
                                          SAFFromDate = Common.ConvertToDateTime(d.salaryDetails.SAFFromDate) == Common.DefaultDate ? GetNullableDate(null) : GetNullableDate(Convert.ToDateTime(d.salaryDetails.SAFFromDate)),
                                          SAFToDate = Common.ConvertToDateTime(d.salaryDetails.SAFToDate) == Common.DefaultDate ? GetNullableDate(null) : GetNullableDate(Convert.ToDateTime(d.salaryDetails.SAFToDate)),
                                          SAFAmtRePaid = d.salaryDetails.AmtRePaid == 0 ? GetNullableDouble(null) : d.salaryDetails.AmtRePaid,
                                          SAFTaxRate = d.salaryDetails.SAFTaxRate == 0 ? GetNullableDouble(null) : d.salaryDetails.SAFTaxRate,
                                          SAFTaxAmtDeposited = d.salaryDetails.SAFTaxDeducted == 0 ? GetNullableDouble(null) : d.salaryDetails.SAFTaxDeducted
                                      }).ToList();


                // The update runs only when at least one stored serial number matched. Otherwise
                // failed stays false.
                if (oSalaryDetails.Count > 0)
                {
                    failed = !new ImportExportFacade().UpdateSalaryDetail(ToNullDataTable(oSalaryDetails), SessionHelper.Current.SelectedBranchID, null);
                }

                oSalaryDetails = null;
                dtExistDeductee = null;
                updateSalaryDetails = null;

                if (failed)
                {
                    return failed;
                }

                //INSERT NEW SALARY DETAILS
                dtExistDeductee = new ImportFVUFacade().GetDeducteeDetail(SessionHelper.Current.SelectedBranchID, false, true);
                // New salary rows get DEDUCTEEID from the deductee list by serial number. An
                // imported row whose serial number is not in that list gets no salary row.
                var oNewSalaryDetails = (from d in insertSalaryDetails
                                         join ded in dtExistDeductee.AsEnumerable()
                                           on d.employee.SerialNumber equals ded.Field<int>("SERIALNO")
                                         select new
                                         {
                                             SalaryDetailID = -1,
                                             DeducteeID = ded.Field<int>("DEDUCTEEID"),
                                             BranchID = SessionHelper.Current.SelectedBranchID,
                                             BasicSalary = d.salaryDetails.BasicSalary,
                                             TaxableAllowance = d.salaryDetails.TaxableAllowance,
                                             PerkWhereAccIsUnfurnished = d.salaryDetails.PerkWhereAccIsUnfurnished,
                                             PerkFurnishedValue = d.salaryDetails.PerkFurnishedValue,
                                             CostOfFurniture = d.salaryDetails.CostOfFurniture,
                                             FurnitureRentals = d.salaryDetails.FurnitureRentals,
                                             PerquisiteValueOfFurniture = d.salaryDetails.PerquisiteValueOfFurniture,
                                             PerkFurnishedTotal = d.salaryDetails.PerkFurnishedTotal,
                                             RentPaidByEmployee = d.salaryDetails.RentPaidByEmployee,
                                             ValueOfPerquisites = d.salaryDetails.ValueOfPerquisites,
                                             Conveyance = d.salaryDetails.Conveyance,
                                             Remuneration = d.salaryDetails.Remuneration,
                                             TaxableLTC = d.salaryDetails.TaxableLTC,
                                             OtherBenefits = d.salaryDetails.OtherBenefits,
                                             PFInExcessOf12Perc = d.salaryDetails.PFInExcessOf12Perc,
                                             ExcessInterestCredited = d.salaryDetails.ExcessInterestCredited,
                                             TaxablePerquisites = d.salaryDetails.TaxablePerquisites,
                                             TotalPerquisites = d.salaryDetails.TaxablePerquisites,
                                             ExemptedAllowances = d.salaryDetails.ExemptedAllowances,
                                             GrossSalary = d.salaryDetails.GrossSalary,
                                             DeductionUnderSection16 = d.salaryDetails.DeductionUnderSection16,
                                             IncomeFromSalaries = d.salaryDetails.IncomeFromSalaries,
                                             OtherIncomeOpted = d.salaryDetails.IsOtherIncomeDetailsOpted,
                                             SalaryFromPrevEmployment = d.salaryDetails.SalaryFromPrevEmployment,
                                             IncomeFromHouseProperty = d.salaryDetails.IncomeFromHouseProperty,
                                             IncomeFromBusiness = d.salaryDetails.IncomeFromBusiness,
                                             CapitalGains = d.salaryDetails.CapitalGains,
                                             IncomeFormOtherSources = d.salaryDetails.IncomeFormOtherSources,
                                             OtherIncome = d.salaryDetails.OtherIncome,
                                             GrossTotalIncome = d.salaryDetails.GrossTotalIncome,
                                             TotalDedUnderChapter6A = d.salaryDetails.TotalDedUnderChapter6A,
                                             TotalTaxableIncome = d.salaryDetails.TotalTaxableIncome,
                                             TaxOnTotalIncome = d.salaryDetails.TaxOnTotalIncome,
                                             Surcharge = d.salaryDetails.Surcharge,
                                             EducationCess = d.salaryDetails.EducationCess,
                                             TotalITPayable = d.salaryDetails.TotalITPayable,
                                             ReliefUnderSection89 = d.salaryDetails.ReliefUnderSection89,
                                             NetTaxPayable = d.salaryDetails.NetTaxPayable,
                                             IncomeTaxDeducted = d.salaryDetails.IncomeTaxDeducted,
                                             SurchargeDeducted = d.salaryDetails.SurchargeDeducted,
                                             EducationCessDeducted = d.salaryDetails.EducationCessDeducted,
                                             PrevEmpIncomeTax = d.salaryDetails.PrevEmpIncomeTax,
                                             PrevEmpSurcharge = d.salaryDetails.PrevEmpSurcharge,
                                             PrevEmpCess = d.salaryDetails.PrevEmpCess,
                                             ManualIncomeTax = d.salaryDetails.ManualIncomeTax,
                                             ManualSurcharge = d.salaryDetails.ManualSurcharge,
                                             ManualCess = d.salaryDetails.ManualCess,
                                             TotalTDS = d.salaryDetails.TotalTDS,
                                             TaxPayable = d.salaryDetails.TaxPayable,
                                             Exemption87A = GetNullableInt(null),
                                             CreditUS87A = d.salaryDetails.CreditUS87A,
                                             NatureID = GetNullableInt(null),
                                             NatureID1 = GetNullableInt(null),
                                             PANLL1 = d.salaryDetails.PANLL1,
                                             NameLL1 = d.salaryDetails.NameLL1,
                                             PANLL2 = d.salaryDetails.PANLL2,
                                             NameLL2 = d.salaryDetails.NameLL2,
                                             PANLL3 = d.salaryDetails.PANLL3,
                                             NameLL3 = d.salaryDetails.NameLL3,
                                             PANLL4 = d.salaryDetails.PANLL4,
                                             NameLL4 = d.salaryDetails.NameLL4,
                                             IsAuditRequired = GetNullableInt(null),
                                             RecUserID = GetNullableInt(null),
                                             PANLend1 = d.salaryDetails.PANLend1,
                                             NameLend1 = d.salaryDetails.NameLend1,
                                             PANLend2 = d.salaryDetails.PANLend2,
                                             NameLend2 = d.salaryDetails.NameLend2,
                                             PANLend3 = d.salaryDetails.PANLend3,
                                             NameLend3 = d.salaryDetails.NameLend3,
                                             PANLend4 = d.salaryDetails.PANLend4,
                                             NameLend4 = d.salaryDetails.NameLend4,
                                             IsSalaryAuditRequired = GetNullableInt(null),
                                             SAFName = d.salaryDetails.SAFName,
                                             SAFFromDate = Common.ConvertToDateTime(d.salaryDetails.SAFFromDate) == Common.DefaultDate ? GetNullableDate(null) : GetNullableDate(Convert.ToDateTime(d.salaryDetails.SAFFromDate)),
                                             SAFToDate = Common.ConvertToDateTime(d.salaryDetails.SAFToDate) == Common.DefaultDate ? GetNullableDate(null) : GetNullableDate(Convert.ToDateTime(d.salaryDetails.SAFToDate)),
                                             SAFAmtRePaid = d.salaryDetails.AmtRePaid == 0 ? GetNullableDouble(null) : d.salaryDetails.AmtRePaid,
                                             SAFTaxRate = d.salaryDetails.SAFTaxRate == 0 ? GetNullableDouble(null) : d.salaryDetails.SAFTaxRate,
                                             SAFTaxAmtDeposited = d.salaryDetails.SAFTaxDeducted == 0 ? GetNullableDouble(null) : d.salaryDetails.SAFTaxDeducted
                                         }).ToList();

                // This insert runs without a count check, as in the reference-number branch.
                failed = !DB.BulkInsert(ToNullDataTable(oNewSalaryDetails), "SALARYDETAIL");

                oNewSalaryDetails = null;
                dtExistDeductee = null;
                insertSalaryDetails = null;

                if (failed)
                {
                    return failed;
                }

                #region CHAPTER Vi A DETAILS

                // The salary details are re-read so that the salaries inserted just now supply
                // SALARYDETAILID to the child rows, which are matched here by SERIALNO.
                dtExistDeductee = new ImportExportFacade().GetSalaryDetailsForImport(SessionHelper.Current.SelectedBranchID);

                // Chapter VIA entries are flattened with the salary's serial number as the key.
                List<ImportChapterVIA> _ChapterVIA = new List<ImportChapterVIA>();

                foreach (ImportExportSalary salary in salaryDetails)
                {
                    foreach (ChapterVIADetails VIA in salary.salaryDetails.ChapterVIADetails)
                    {
                        _ChapterVIA.Add(new ImportChapterVIA
                        {
                            SerialNo = salary.employee.SerialNumber,
                            SalarySectionID = VIA.SalarySectionID,
                            GrossAmount = VIA.GrossAmount,
                            QualifyingAmount = VIA.QualifyingAmount,
                            DeductibleAmount = VIA.DeductibleAmount
                        });
                    }
                }

                // Entries with a GrossAmount above 0 are joined to the salary table by serial
                // number, and unmatched entries are dropped.
                var existsChapterVIADetails = (from VIA in _ChapterVIA.Where(item => item.GrossAmount > 0)
                                               join tbl in dtExistDeductee.AsEnumerable()
                                                on VIA.SerialNo equals tbl.Field<int>("SERIALNO")
                                               select new
                                               {
                                                   ChapterVIADetailId = -1,
                                                   SalaryDetailID = tbl.Field<int>("SALARYDETAILID"),
                                                   SalarySectionID = VIA.SalarySectionID,
                                                   GrossAmount = VIA.GrossAmount,
                                                   QualifyingAmount = VIA.QualifyingAmount,
                                                   DeductibleAmount = VIA.DeductibleAmount
                                               }).ToList();

                failed = !DB.BulkInsert(ToNullDataTable(existsChapterVIADetails), "CHAPTERVIADETAIL");

                existsChapterVIADetails = null;
                _ChapterVIA = null;

                if (failed)
                {
                    return failed;
                }
                #endregion CHAPTER Vi A DETAILS

                #region SECTION16 DETAILS

                // Section 16 entries are keyed by serial number. They reuse the salary table read
                // before the Chapter VIA insert.
                List<ImportSection16> _Section16 = new List<ImportSection16>();
                foreach (ImportExportSalary salary in salaryDetails)
                {
                    foreach (Section16Details sec16 in salary.salaryDetails.Section16Details)
                    {
                        _Section16.Add(new ImportSection16
                        {
                            SalarySectionID = sec16.SalarySectionID,
                            SerialNo = salary.employee.SerialNumber,
                            Amount = sec16.Amount
                        });
                    }
                }

                // Only amounts above 0 are kept, matched by SERIALNO, for the SECTION16DETAIL
                // insert.
                var existsSection16Details = (from sec16 in _Section16.Where(item => item.Amount > 0)
                                              join tbl in dtExistDeductee.AsEnumerable()
                                                on sec16.SerialNo equals tbl.Field<int>("SERIALNO")
                                              select new
                                              {
                                                  Section16DetailId = -1,
                                                  SalaryDetailID = tbl.Field<int>("SALARYDETAILID"),
                                                  SalarySectionId = sec16.SalarySectionID,
                                                  Amount = sec16.Amount
                                              }).ToList();

                failed = !DB.BulkInsert(ToNullDataTable(existsSection16Details), "SECTION16DETAIL");

                if (failed)
                {
                    return failed;
                }

                #endregion SECTION16 DETAILS

                #region SECTION10 DETAILS

                // Section 10 entries, with their Remarks, are keyed by serial number.
                List<ImportSection10> _Section10 = new List<ImportSection10>();
                foreach (ImportExportSalary salary in salaryDetails)
                {
                    foreach (Section10Details sec10 in salary.salaryDetails.Section10Details)
                    {
                        _Section10.Add(new ImportSection10
                        {
                            SalarySectionID = sec10.SalarySectionID,
                            SerialNo = salary.employee.SerialNumber,
                            Amount = sec10.Amount,
                            Remarks = sec10.Remarks
                        });
                    }
                }

                // Only amounts above 0 are kept, matched by SERIALNO, for the SECTION10DETAIL
                // insert.
                var existsSection10Details = (from sec10 in _Section10.Where(item => item.Amount > 0)
                                              join tbl in dtExistDeductee.AsEnumerable()
                                                on sec10.SerialNo equals tbl.Field<int>("SERIALNO")
                                              select new
                                              {
                                                  Section10DetailId = -1,
                                                  SalaryDetailID = tbl.Field<int>("SALARYDETAILID"),
                                                  SalarySectionId = sec10.SalarySectionID,
                                                  Amount = sec10.Amount,
                                                  Remarks = sec10.Remarks
                                              }).ToList();

                failed = !DB.BulkInsert(ToNullDataTable(existsSection10Details), "SECTION10DETAIL");

                existsSection16Details = null;
                _Section16 = null;
                existsSection10Details = null;
                _Section10 = null;
                dtExistDeductee = null;

                if (failed)
                {
                    return failed;
                }
                #endregion SECTION10 DETAILS

                // This renumbering runs after all inserts have succeeded and its converted result
                // becomes failed, as it does in the reference-number branch.
                failed = Common.ConvertToBoolean(new ImportExportFacade().UpdateEmpSerialNoBranchwise());
            }

            // UpdateTDSAmount runs in both branches after the renumbering and before failed is
            // checked. It therefore runs whatever the renumbering returned, and its own result is
            // not read.
            new F007_ImportFacade().UpdateTDSAmount();

            if (failed)
            {
                return failed;
            }
            #endregion UPDATE/INSERT SALARY DETAILS
        }
        catch (Exception)
        {
            // Any exception turns into a true result. The exception itself is discarded, so the
            // caller only learns that the import failed.
            failed = true;
        }
        // On the normal path this line is reached only with false, because a true value has
        // already returned at the check above. Coming from the catch, it returns true.
        return failed;
    }
    #endregion Private Members
}
