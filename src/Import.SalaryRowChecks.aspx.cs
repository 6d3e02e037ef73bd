/*
 * Reads an uploaded salary sheet into a DataTable and turns each data row into an
 * ImportExportSalary that pairs an ImportEmployee with a SalaryDetails. Rows are read from index 3
 * until the first row whose columns 0, 2 and 3 are all blank. Each cell is checked in column
 * order, and every problem is collected as an ErrorList entry holding the reported row, the column
 * index and the column name, so one pass reports everything. After the per-field checks, the row's
 * totals are cross-checked against each other and against tax limits chosen by
 * SessionHelper.Current.FinYear, and the stored TDS of a matched deductee is added in. Rows are
 * returned only when the whole sheet is error-free and ValidateDuplicateRecords finds nothing;
 * otherwise an error file is generated from the collected list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Data;
using System.Data.Odbc;
using System.Globalization;
using System.Web;

using Excel;

using Jalsano.TDS.BusinessLayer.Facade;
using Jalsano.TDS.BusinessObjects;


using Jalsano.Framework;
using Jalsano.Framework.Utils;


using System.Security.Cryptography;


public partial class Import : BasePage
{
    #region Import Salary Details

    /// <summary>
    /// Returns true only when no row produced an error and the cross-row duplicate check found
    /// nothing; salaryDetails then holds one entry per data row. On false, errorMessage gives the
    /// reason: invalid data (after GenerateErrorFile has been called with the error list and
    /// filepath), no records, or the message of an exception caught anywhere in the body.
    /// salaryDetails is assigned before the try block, so callers always receive a list. After an
    /// exception that list may hold rows accepted before the failure.
    /// </summary>
    private bool ImportSalaryDetails(string filepath, out List<ImportExportSalary> salaryDetails, out String errorMessage)
    {
        // The progress log sits in the application root as Import_Log_Errors.txt. Every later
        // WriteLogFile call appends a numbered marker to it, so after a crash the last marker
        // written shows which step or field was being processed.
        string path =  (Server.MapPath("~"));
        path = path + "\\Import_Log_Errors.txt";
        // Marks the start of a run. The matching END marker is written only on the successful
        // path, so a log section without it ended in a return false or in the catch block.
        WriteLogFile("==== START ====", path);
        salaryDetails = new List<ImportExportSalary>();
        // Gathers every validation failure from every row. Any entry at all makes the method
        // return false, whether or not isError was set along with it.
        List<ErrorList> Errorlist = new List<ErrorList>();
        // en-GB makes DateTime.Parse read the superannuation contribution dates day first. This
        // matches the dd/MM/yyyy text produced from numeric date cells. The true argument lets
        // user overrides of that culture apply.
        IFormatProvider FormatDate = new CultureInfo("en-GB", true);
        String EmployeePANError = String.Empty;
        String Errormsg = String.Empty;
        String value = String.Empty;
        // DataTable rows before index 3 are never read as data. Row 1 is still probed for the 'Tax
        // Deducted' caption that picks the column layout.
        int iRowIndex = 3;
        // This is added to iRowIndex in every error entry, so the reported row is one higher than
        // the DataTable index. For example, the first data row, index 3, is reported as row 4.
        int Toexceldwn = 1;
        // Decides whether the current row is appended to salaryDetails. It is declared once for
        // the whole sheet and never reset per row, so after the first flagged row no later row is
        // appended. Any error also fails the import, so this does not change the returned result.
        bool isError = false;
        try
        {
          WriteLogFile("1", path);
          // Every later read indexes this table by fixed column numbers up to 213. A sheet with
          // fewer columns therefore throws IndexOutOfRangeException, and the import ends in the
          // catch block with that exception's message.
          DataTable dtimport = ConvertToDataTable(filepath, 1);
          WriteLogFile("2", path);
          // Existing deductees of the selected branch are loaded once. They are searched in memory
          // for every row, first by serial or reference number to match the row, and at the end by
          // DeducteeID to fetch stored TDS.
          List<Employee> DeducteeEmp = new DeducteeFacade().GetEmployeesDetail(SessionHelper.Current.SelectedBranchID, null);
          WriteLogFile("3", path);
          // Maps state names to IDs for the column 14 lookup. Dictionary lookups are exact and
          // case-sensitive. ToDictionary throws on a repeated state name, which would end the
          // import in the catch block before any row is read.
          Dictionary<string, int> StateDictionary = new StateFacade().GetStates().ToDictionary(n => n.StateName, n => n.StateID);
          WriteLogFile("4", path);
          // Section names map to IDs for both the Section 10 triples and the Chapter VIA triples.
          // A cell must match a stored SectionName character for character. A repeated section
          // name makes ToDictionary throw before any row is read.
          Dictionary<string, int> SalarySectionDictionary = new SalaryDetailsFacade().GetSalarySections().ToDictionary(sec => sec.SectionName, sec => sec.SectionID);
          WriteLogFile("5", path);
  
          // These three objects are declared outside the loop but created fresh for every row.
          // Nothing built for one row carries over into the next.
          Deduction TDSDetails = null;
          ImportExportSalary ExportSalaryDetails = null;
          ImportEmployee employee = null;
  
          // panRef, a field of the page, is cleared before any row is read. panReferenceNo,
          // fetched once for the branch, is then passed to GetMaxPanReference for every row that
          // carries a placeholder PAN.
          panRef = "";
          string panReferenceNo = new DeducteeFacade().GetMaxPanReference(SessionHelper.Current.SelectedBranchID, true);
          WriteLogFile("6", path);

          // A row is processed while the index is inside the table and at least one of column 0
          // (serial or reference number), column 2 (name) or column 3 (PAN) is non-blank. The
          // first row with all three blank stops the import. For example, rows 3 and 4 filled, row
          // 5 blank and row 6 filled yields two rows.
          while (iRowIndex < dtimport.Rows.Count && (((Convert.ToString(dtimport.Rows[iRowIndex][0]).Trim() != "")) || (Convert.ToString(dtimport.Rows[iRowIndex][2]).Trim() != "") || (Convert.ToString(dtimport.Rows[iRowIndex][3]).Trim() != "")))
          {
            WriteLogFile("7", path);
            ExportSalaryDetails = new ImportExportSalary();
            employee = new ImportEmployee();
            // RowNo keeps the DataTable index itself, one less than the row number reported in
            // error entries.
            employee.RowNo = iRowIndex;
            // DeducteeID -1 means the row is not tied to an existing deductee. It stays -1 for a
            // new employee and for a row whose number matched but whose name or PAN did not. The
            // TDS lookup at the end then finds no deductee for such a row.
            employee.DeducteeID = -1;
            int Sectionvalue = 0;
            // Chooses the column layout. When header row 1 holds 'Tax Deducted' at column 94,
            // every column read through Sectionvalue shifts 5 places left; otherwise it shifts 1
            // place left. For example, the first Chapter VIA section cell, 94 + Sectionvalue, is
            // column 89 or column 93. The header cell is the same for every row, so all rows share
            // one layout.
            if (dtimport.Rows[1][94].ToString() == "Tax Deducted")
            {
                Sectionvalue = -5;
            }
            else
            {
                Sectionvalue = -1;
            }
            WriteLogFile("8", path);
            // Column 0 holds a serial number, or a reference number when chkCustID is checked.
            value = Convert.ToString(dtimport.Rows[iRowIndex][0]).Trim();
            WriteLogFile("9", path);
            // In serial-number mode, column 0 must pass ValidateNumber. In reference-number mode
            // any content is accepted, including an empty reference, because the row may have been
            // kept alive only by a name or PAN.
            if (ValidateNumber(value) || chkCustID.Checked)
            {
              {
                int sNo = 0;
                string sRefNo = string.Empty;
                // Exactly one key is filled: the trimmed text in reference-number mode, or the
                // integer in serial-number mode. Convert.ToInt32 rounds a numeric cell to the
                // nearest integer, so 12.0 becomes 12.
                if (chkCustID.Checked)
                {
                    sRefNo = dtimport.Rows[iRowIndex][0].ToString().Trim();
                }
                else
                {
                    sNo = Convert.ToInt32(dtimport.Rows[iRowIndex][0]);
                }
                WriteLogFile("10", path);
                string dName = Convert.ToString(dtimport.Rows[iRowIndex][2]).Trim();
                // The name is trimmed and the PAN is trimmed and upper-cased before matching, so
                // lower-case PAN text in the sheet compares equal to an upper-case stored PAN.
                string dPan = Convert.ToString(dtimport.Rows[iRowIndex][3]).Trim().ToUpper();
                WriteLogFile("11", path);
                if (chkCustID.Checked)
                {
                    // Reference-number mode: an existing deductee with this reference is reused
                    // only when its stored name and PAN equal the sheet's, ignoring case and
                    // surrounding spaces. Otherwise the row is flagged at column 0 and keeps
                    // DeducteeID -1.
                    if (DeducteeEmp.Any(emp => emp.ReferenceNumber == sRefNo)) // check if employee available in the database
                    {
                        // Only the first deductee with this reference is compared. The list is
                        // scanned once for the name and once more for the PAN.
                        string DedName = DeducteeEmp.Where(emp => emp.ReferenceNumber == sRefNo).Select(emp => emp.DeducteeName).First().ToString();
                        string DedPan = DeducteeEmp.Where(emp => emp.ReferenceNumber == sRefNo).Select(emp => emp.PAN).First().ToString();
                        WriteLogFile("12", path);
                        if (dName.Trim().ToUpper() == DedName.Trim().ToUpper() && dPan.Trim().ToUpper() == DedPan.Trim().ToUpper())
                        {
                            WriteLogFile("12-1", path);
                            employee.ReferenceNumber = value;
                            // DeducteeID comes from a second search that also requires the name
                            // and PAN to match. This ties the row to the existing record for the
                            // TDS lookup made at the end of the row.
                            employee.DeducteeID = DeducteeEmp.Where(emp => emp.ReferenceNumber == sRefNo && emp.DeducteeName.Trim().ToUpper() == dName.ToUpper() && emp.PAN == dPan).First().DeducteeID;
                            WriteLogFile("12-2", path);
                        }
                        else
                        {
                            // No isError is set alongside this entry, so the row can still be
                            // appended to salaryDetails. The entry alone is enough to make the
                            // import return false.
                            Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 0, SalaryDetailColumnList.ColumnNames[0], "Specified Referance No doesn't match with given Name and PAN "));
                        }
                    }
                    else
                    {
                        // An unknown reference counts as a new employee only if no existing
                        // deductee already has the same name and PAN. A match means the person
                        // already exists under another number, and that is reported at the name
                        // column.
                        if (DeducteeEmp.Any(emp => emp.DeducteeName.Trim().ToUpper() == dName.Trim().ToUpper() && emp.PAN.Trim().ToUpper() == dPan.Trim().ToUpper()))
                        {
                            Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 2, SalaryDetailColumnList.ColumnNames[2], "Specified Employee with given Name and PAN exists Already "));
                        }
                        else
                        {
                            // A new employee in reference-number mode keeps the sheet's reference,
                            // gets serial number 0, and keeps DeducteeID -1.
                            employee.ReferenceNumber = value;
                            employee.SerialNumber = chkCustID.Checked ? 0 : Convert.ToInt32(value);
                        }
                    }
                }
                else
                {
                    // Serial-number mode follows the same rules keyed on SerialNumber. The
                    // existing record is reused on a full match. A name or PAN mismatch is
                    // flagged, and so is a name and PAN already held under another serial.
                    // Anything else becomes a new employee.
                    if (DeducteeEmp.Any(emp => emp.SerialNumber == sNo))// check if employee available in the database
                    {
                        // As in reference-number mode, only the first deductee with this serial
                        // number is compared.
                        string DedName = DeducteeEmp.Where(emp => emp.SerialNumber == sNo).Select(emp => emp.DeducteeName).First().ToString();
                        string DedPan = DeducteeEmp.Where(emp => emp.SerialNumber == sNo).Select(emp => emp.PAN).First().ToString();
                        if (dName.Trim().ToUpper() == DedName.Trim().ToUpper() && dPan.Trim().ToUpper() == DedPan.Trim().ToUpper())
                        {
                            employee.SerialNumber = chkCustID.Checked ? 0 : Convert.ToInt32(value);
                            employee.DeducteeID = DeducteeEmp.Where(emp => emp.SerialNumber == sNo && emp.DeducteeName.Trim().ToUpper() == dName.ToUpper() && emp.PAN == dPan).First().DeducteeID;
                        }
                        else
                        {
                            Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 0, SalaryDetailColumnList.ColumnNames[0], "Specified Serial No doesn't match with given Name and PAN "));
                        }
                    }
                    else
                    {
                        if (DeducteeEmp.Any(emp => emp.DeducteeName.Trim().ToUpper() == dName.Trim().ToUpper() && emp.PAN.Trim().ToUpper() == dPan.Trim().ToUpper()))
                        {
                            Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 2, SalaryDetailColumnList.ColumnNames[2], "Specified Employee with given Name and PAN exists Already "));
                        }
                        else
                        {
                            // A new employee in serial-number mode keeps the sheet's serial
                            // number, and DeducteeID stays -1.
                            employee.SerialNumber = chkCustID.Checked ? 0 : Convert.ToInt32(value);
                        }
                    }
                }
              }
            }
            else
            {
                if (!chkCustID.Checked)
                {
                    // Reached only in serial-number mode when column 0 fails ValidateNumber. The
                    // row is still read field by field, so all of its other problems are reported
                    // in the same pass.
                    isError = true;
                    Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 0, SalaryDetailColumnList.ColumnNames[0], "Specify only numbers and must be greater than 0"));
                }
            }

            #region Validate Employee  values

            WriteLogFile("13", path);
            value = Convert.ToString(dtimport.Rows[iRowIndex][1]).Trim();
            if (value.Length > 0)
            {
                // Title is optional, and no check is made on its content.
                employee.TitleExport = value;
            }
            else
            {
                employee.TitleExport = "";
            }

                WriteLogFile("14", path);
                value = Convert.ToString(dtimport.Rows[iRowIndex][2]).Trim();
                // The name goes through two independent checks: ValidateLength with a limit of 75,
                // then ValidateDelimiter. Both failures can be reported for the same cell, and a
                // name failing only the length check is still stored.
                if (!(ValidateLength(value, 75, true, out Errormsg)))
                {
                    isError = true;
                    Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 2, SalaryDetailColumnList.ColumnNames[2], Errormsg));
                }
                if (ValidateDelimiter(value))
                {
                  employee.DeducteeName = value;
                }
                else
                {
                  isError = true;
                  Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 2, SalaryDetailColumnList.ColumnNames[2], "Specify valid Name."));
                }
                
                WriteLogFile("15", path);
                value = Convert.ToString(dtimport.Rows[iRowIndex][3]).Trim().ToUpper();
                // Three placeholder words stand in for a real PAN and skip ValidatePAN; such rows
                // get a PAN reference from GetMaxPanReference. Any other value must pass
                // ValidatePAN, which returns an empty string when the value is valid and the
                // message to show otherwise. The placeholders also remove the rebate in the tax
                // check for financial years after 2014.
                if (value == "PANAPPLIED" || value == "PANINVALID" || value == "PANNOTAVBL")
                {
                  employee.PAN = value;
                  employee.PANReference = GetMaxPanReference(panReferenceNo);
                }
                else
                {
                  EmployeePANError = ValidatePAN(value);
                  if (EmployeePANError.Length == 0)
                  {
                    employee.PAN = value;
                    // A real PAN carries an empty PANReference, so only placeholder rows consume a
                    // reference.
                    employee.PANReference = "";
                  }
                  else
                  {
                    isError = true;
                    Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 3, SalaryDetailColumnList.ColumnNames[3], EmployeePANError));
                  }
                }

                WriteLogFile("16", path);
                value = Convert.ToString(dtimport.Rows[iRowIndex][4]).Trim();
                // Designation passes ValidateLength with a limit of 20 and ValidateAlphaNumeric
                // independently. Both checks also run on a blank designation, so whether blank is
                // allowed depends on those two helpers.
                if (!(ValidateLength(value, 20, false, out Errormsg)))
                {
                  isError = true;
                  Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 4, SalaryDetailColumnList.ColumnNames[4], Errormsg));
                }
                if (ValidateAlphaNumeric(value))
                {
                  employee.Designation = value;
                }
                else
                {
                  isError = true;
                  Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 4, SalaryDetailColumnList.ColumnNames[4], "Specify valid Designation"));
                }
                
                WriteLogFile("17", path);
                value = Convert.ToString(dtimport.Rows[iRowIndex][5]).Trim();
                // A blank gender defaults to Gender.M. Any other text goes to GenderExport without
                // validation here.
                if (value.Length > 0)
                {
                  employee.GenderExport = value;
                }
                else
                {
                  employee.Gender = Gender.M;
                }

               
                WriteLogFile("18", path);
                // The session's financial year is converted once here for the senior-citizen
                // check. The later tax checks convert SessionHelper.Current.FinYear again each
                // time they need it.
                var currentFinYear = Convert.ToInt32(SessionHelper.Current.FinYear);

                value = Convert.ToString(dtimport.Rows[iRowIndex][6]).Trim();                 
                if (value.Length > 0)
                {
                  // 'Very Senior Citizen' is refused when the financial year is before 2011. Any
                  // other text is stored in SeniorCitizenExport as typed, and a blank cell stores
                  // 0 in SeniorCitizen. Column 6 is read again, as raw text, by the 80TTA and
                  // 80TTB checks.
                  if (currentFinYear < 2011 && value == "Very Senior Citizen") 
                  {
                    isError = true;
                    Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 7, SalaryDetailColumnList.ColumnNames[6], "Very Senior Citizen Option is Not Applicable for this Fin Year"));
                  }
                  else
                  {
                     employee.SeniorCitizenExport = value;
                  }
                }
                else
                {
                  employee.SeniorCitizen = 0;
                } 


                WriteLogFile("19", path);
                value = dtimport.Rows[iRowIndex][7].ToString();
                // A cell typed as a number holds an OLE Automation date serial. It is turned into
                // dd/MM/yyyy text so ValidateDate sees the same form as a date typed as text. A
                // blank cell is DBNull rather than double, so it yields an empty string.
                if (dtimport.Rows[iRowIndex][7].GetType().ToString().ToUpper() == "SYSTEM.DOUBLE")
                {
                  value = DateTime.FromOADate(Common.ConvertToDouble(value)).ToString("dd/MM/yyyy");
                }
                else 
                {
                  value = Convert.ToString(dtimport.Rows[iRowIndex][7]).Trim();
                }
      // The employment-from date is required. It must pass ValidateDate, and Convert.ToDateTime
      // then parses it under the current thread culture. A failing or missing date leaves
      // EmploymentFrom unset and is reported at column 7.
      if (value.Length > 0)
                {
                    if (ValidateDate(value))
                    {
                        employee.EmploymentFrom = Convert.ToDateTime(value);
                    }
                    else
                    {
                isError = true;
                Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 7, SalaryDetailColumnList.ColumnNames[7], "Specify valid date"));
                    }
                }
                else
                {
                    isError = true;
            Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 7, SalaryDetailColumnList.ColumnNames[7], "Specify date"));
                }
                
                WriteLogFile("20", path);
                value = dtimport.Rows[iRowIndex][8].ToString();
                // The employment-to date cell gets the same numeric-serial handling as the
                // from-date.
                if (dtimport.Rows[iRowIndex][8].GetType().ToString().ToUpper() == "SYSTEM.DOUBLE")
                {
                  value = DateTime.FromOADate(Common.ConvertToDouble(value)).ToString("dd/MM/yyyy");
                }
                else 
                {
                  value = Convert.ToString(dtimport.Rows[iRowIndex][8]).Trim();
                }
                // The to-date passes through four stages, and each failure reports its own message
                // and stops the later stages. It must be present and valid. It must lie in the
                // current financial year according to ValidateDate(value, true). It must also be
                // later than EmploymentFrom according to the two-argument ValidateDate.
                if (value.Length > 0)
                {
                    if (ValidateDate(value))
                    {
                        if (ValidateDate(value, true))
                        {
                            // EmploymentFrom is turned back into text with ToString for this
                            // comparison, so its format comes from the current culture.
                            if (ValidateDate(employee.EmploymentFrom.ToString(), value))
                            {
                                employee.EmploymentTo = Convert.ToDateTime(value);
                            }
                            else
                            {
                                isError = true;
                                Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 8, SalaryDetailColumnList.ColumnNames[8], "To date should be greater than from date"));
                            }
                        }
                        else
                        {
                            isError = true;
                            // The financial-year range in the message is built from hdnFinYear and
                            // hdnFinYear + 1. It is not built from the session value.
                            Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 8, SalaryDetailColumnList.ColumnNames[8], "To date should be in current Financial Year i.e 01/04/" + hdnFinYear.Value + " to 31/03/" + (Common.ConvertToInt(hdnFinYear.Value) + 1)));
                        }
                    }
                    else
                    {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 8, SalaryDetailColumnList.ColumnNames[8], "Specify valid date"));
                    }
                }
                else
                {
                    isError = true;
                    Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 8, SalaryDetailColumnList.ColumnNames[8], "Specify date"));
                }
                WriteLogFile("21", path);
                value = Convert.ToString(dtimport.Rows[iRowIndex][9]).Trim();
                // Each of the five address lines, columns 9 to 13, is optional. A line that is
                // present must pass ValidateLength under the 'Address' rule, whose failure message
                // gives 25 characters, and then ValidateDelimiter, whose failure message names
                // '^'. A blank line stores an empty string.
                if (value.Length > 0)
                {
                  if (ValidateLength(value, "Address"))
                  {
                    if (ValidateDelimiter(value))
                    {
                      employee.Address1 = value;
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 9, SalaryDetailColumnList.ColumnNames[9], "Character '^' not allowed."));
                    }
                  }
                  else
                  {
                    isError = true;
                    Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 9, SalaryDetailColumnList.ColumnNames[9], "Flat/DoorNo. should be of 25 characters."));
                  }
                }
                else
                {
                  employee.Address1 = "";
                }

                WriteLogFile("22", path);
                // Column 10, the building-name line, follows the same optional length and
                // delimiter rules; only the length message differs.
                value = Convert.ToString(dtimport.Rows[iRowIndex][10]).Trim();
                if (value.Length > 0)
                {
                  if (ValidateLength(value, "Address"))
                  {
                    if (ValidateDelimiter(value))
                    {
                      employee.Address2 = value;
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 10, SalaryDetailColumnList.ColumnNames[10], "Character '^' not allowed."));
                    }
                  }
                  else
                  {
                    isError = true;
                    Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 10, SalaryDetailColumnList.ColumnNames[10], "Name of building should be of 25 characters."));
                  }
                }
                else
                {
                  employee.Address2 = "";
                }

                WriteLogFile("23", path);
                // Column 11, the street line, follows the same rules as the other address lines.
                value = Convert.ToString(dtimport.Rows[iRowIndex][11]).Trim();
                if (value.Length > 0)
                {
                  if (ValidateLength(value, "Address"))
                  {
                    if (ValidateDelimiter(value))
                    {
                      employee.Address3 = value;
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 11, SalaryDetailColumnList.ColumnNames[11], "Character '^' not allowed."));
                    }
                  }
                  else
                  {
                    isError = true;
                    Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 11, SalaryDetailColumnList.ColumnNames[11], "Street Road Name should be of 25 characters."));
                  }
                }
                else
                {
                    employee.Address3 = "";
                }

                WriteLogFile("24", path);
                // Column 12, the area line, follows the same rules; a failure here does not stop
                // the remaining address lines from being read.
                value = Convert.ToString(dtimport.Rows[iRowIndex][12]).Trim();
                if (value.Length > 0)
                {
                  if (ValidateLength(value, "Address"))
                  {
                    if (ValidateDelimiter(value))
                    {
                      employee.Address4 = value;
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 12, SalaryDetailColumnList.ColumnNames[12], "Character '^' not allowed."));
                    }
                  }
                  else
                  {
                    isError = true;
                    Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 12, SalaryDetailColumnList.ColumnNames[12], "Area should be of 25 characters."));
                  }
                }
                else
                {
                  employee.Address4 = "";
                }

                WriteLogFile("25", path);
                // Column 13, the city line, is the last of the five address lines read under the
                // 'Address' rule.
                value = Convert.ToString(dtimport.Rows[iRowIndex][13]).Trim();
                if (value.Length > 0)
                {
                  if (ValidateLength(value, "Address"))
                  {
                    if (ValidateDelimiter(value))
                    {
                      employee.Address5 = value;
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 13, SalaryDetailColumnList.ColumnNames[13], "Character '^' not allowed."));
                    }
                  }
                  else
                  {
                    isError = true;
                    Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 13, SalaryDetailColumnList.ColumnNames[13], "City should be of 25 characters."));
                  }
                }
                else
                {
                  employee.Address5 = "";
                }

                WriteLogFile("26", path);
                value = Convert.ToString(dtimport.Rows[iRowIndex][14]).Trim();
                // A state is required and must match a key of StateDictionary exactly. The typed
                // name is stored even when the lookup fails, and StateID is then left unset. Blank
                // and unknown values give the same message.
                if (value.Length > 0)
                {
                  employee.StateName = value;
                  int stateValue;
                  if (StateDictionary.TryGetValue(employee.StateName, out stateValue))
                  {
                      employee.StateID = stateValue;
                  }
                  else
                  {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 14, SalaryDetailColumnList.ColumnNames[14], "Specify State from list"));
                  }
                }
                else
                {
                  isError = true;
                  Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 14, SalaryDetailColumnList.ColumnNames[14], "Specify State from list"));
                }

                WriteLogFile("27", path);
                value = Convert.ToString(dtimport.Rows[iRowIndex][15]).Trim();
                // The pincode is optional. A value must pass ValidateNumber, then ValidateLength
                // with 7, and then be exactly 6 characters long. For example, '56001' passes the
                // first two checks and fails with 'Pincode should have 6 digits'.
                if (value.Length > 0)
                {
                  if (ValidateNumber(value))
                  {
                    if (ValidateLength(value, 7, false, out Errormsg))
                    {
                      if (value.Length == 6)
                      {
                          employee.PinCode = value;
                      }
                      else 
                      {
                          isError = true;
                          Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 15, SalaryDetailColumnList.ColumnNames[15], "Pincode should have 6 digits"));
                      }
                    }
                    else 
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 15, SalaryDetailColumnList.ColumnNames[15], "Specify Only Numbers"));
                    }
                  }
                  else 
                  {
                    isError = true;
                    Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 15, SalaryDetailColumnList.ColumnNames[15], "Specify Valid Pincode."));
                  }
                }
                else
                {
                  employee.PinCode = "";
                }

                WriteLogFile("28", path);
                value = Convert.ToString(dtimport.Rows[iRowIndex][16]).Trim();
                // The phone number is optional. ValidatePhoneNumber decides which characters are
                // allowed, and ValidateLength with a limit of 11 supplies its own failure message.
                if (value.Length > 0)
                {
                  if (ValidatePhoneNumber(value))
                  {
                    if (ValidateLength(value, 11, false, out Errormsg))
                    {
                      employee.PhoneNumber = value;
                    }
                    else 
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 16, SalaryDetailColumnList.ColumnNames[16], Errormsg));
                    }
                  }
                  else
                  {
                    isError = true;
                    Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 16, SalaryDetailColumnList.ColumnNames[16], "Specify Only Numbers"));
                  }
                }
                else 
                {
                  employee.PhoneNumber = "";
                }

                WriteLogFile("29", path);
                value = Convert.ToString(dtimport.Rows[iRowIndex][17]).Trim();
                // The email is optional. A non-blank value must pass ValidateEmail, and a rejected
                // value is not stored.
                if (value.Length > 0)
                {
                    if (ValidateEmail(value))
                    {
                        employee.EmailAddress = value;
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 17, SalaryDetailColumnList.ColumnNames[17], "Specify Valid Email"));
                    }
                }
                else
                {
                    employee.EmailAddress = "";
                }

                WriteLogFile("30", path);
                employee.BranchID = SessionHelper.Current.SelectedBranchID;
                // The employee half of the export row is attached even when some of its fields
                // failed. isError decides later whether the whole row is kept.
                ExportSalaryDetails.employee = employee;

            #endregion

            #region Validate Salary values

         
                // One SalaryDetails per row collects the amounts. CreditUS87A starts at 0 and is
                // set again only by the rebate logic for financial years after 2012.
                SalaryDetails BranSalary = new SalaryDetails();
          
                BranSalary.CreditUS87A = 0.0;
          
                WriteLogFile("31", path);
                value = Convert.ToString(dtimport.Rows[iRowIndex][18]).Trim();          
                // Pattern used by most amount columns: a blank cell is read as '0', the text goes
                // through Convert.ToDecimal, and only a positive value is validated and stored.
                // Zero and negative values store 0.0 without any error. Text that is not a number
                // makes Convert.ToDecimal throw FormatException, which ends the whole import in
                // the catch block. For example, '-500' stores 0.0 and 'abc' aborts the import.
                if (((Convert.ToDecimal((value.Length > 0 ? value : "0")) > 0)))
                {
                    if (ValidateDecimalNumber(value))
                    {
                        BranSalary.BasicSalary = Convert.ToDouble(value);
                    }
                    else
                    {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 18, SalaryDetailColumnList.ColumnNames[18], "Specify Valid Amount"));
                    }
                }
                else
                {
                    BranSalary.BasicSalary = 0.0;
                }
                
                WriteLogFile("32", path);
                value = Convert.ToString(dtimport.Rows[iRowIndex][19]).Trim();
                // Taxable allowance, column 19, follows the positive-only pattern. It is added to
                // basic salary for both the gross-salary check and the standard-deduction check.
                if (((Convert.ToDecimal((value.Length > 0 ? value : "0")) > 0)))
                {
                    if (ValidateDecimalNumber(value))
                    {
                        BranSalary.TaxableAllowance = Convert.ToDouble(value);
                    }
                    else 
                    {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 19, SalaryDetailColumnList.ColumnNames[19], "Specify Valid Amount"));
                    }
                }
                else
                {
                    BranSalary.TaxableAllowance = 0.0;
                }
                
                WriteLogFile("33", path);
                value = Convert.ToString(dtimport.Rows[iRowIndex][20]).Trim();
                // Taxable perquisites, column 20, must later equal the rounded sum of the seven
                // perquisite columns read further on.
                if (((Convert.ToDecimal((value.Length > 0 ? value : "0")) > 0)))
                {
                    if (ValidateDecimalNumber(value))
                    {
                        BranSalary.TaxablePerquisites = Convert.ToDouble(value);
                    }
                    else
                    {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 20, SalaryDetailColumnList.ColumnNames[20], "Specify Valid Amount"));
                    }
                }
                else
                {
                    BranSalary.TaxablePerquisites = 0.0;
                }

                WriteLogFile("34", path);
                           
                // Receives section IDs from SalarySectionDictionary.TryGetValue. A failed lookup
                // sets it to 0, so after an unknown section it cannot equal 18 or 25 in the
                // Chapter VIA checks.
                int SalarySectionValue = 0;
                int Counter10 = 0;

                // Section 10 exemptions are 20 triples of section, amount and remarks, starting at
                // column 21. Section10Column moves by 3 per triple, so the last triple covers
                // columns 78 to 80.
                int Section10Column = 21;
                double Section10Amount = 0.0;
                string Remarks = string.Empty;

                // Section10Details is rebuilt for every row and ends with one entry per processed
                // triple.
                BranSalary.Section10Details = new List<Section10Details>();
                Counter10 = 0;
                while (Counter10 < 20)
                {
                  value = Convert.ToString(dtimport.Rows[iRowIndex][Section10Column]).Trim();
                  Section10Amount = dtimport.Rows[iRowIndex][Section10Column + 1].ToString().Trim() == "" ? 0.0 : Convert.ToDouble(dtimport.Rows[iRowIndex][Section10Column + 1].ToString());
                  Remarks = Convert.ToString(dtimport.Rows[iRowIndex][Section10Column + 2]).Trim();

                  // Only a triple with a non-zero amount is examined. A blank or zero amount skips
                  // the triple entirely, whatever its section and remarks cells hold.
                  if (Section10Amount != 0 && (Section10Amount != 0 || value.Trim() != "" || Remarks.Trim() != ""))
                  {
                    // A blank section that has an amount defaults to '10OTHERS'. That name must
                    // then exist as a section in SalarySectionDictionary, or the triple is
                    // reported as an invalid section.
                    if ((value.Trim() == "" || value.Trim() == string.Empty))//if Section is Blank
                    {
                      if (Section10Amount.ToString().Trim() != "")
                      {
                        value = "10OTHERS";
                      }
                    }
                    if (value.Length > 0)
                    {
                      if (Section10Amount.ToString().Length > 0)
                      {
                        Section10Details SR = new Section10Details();

                        // An unknown section is reported, but the entry is still built and added,
                        // carrying its amount and remarks without a section ID.
                        if (SalarySectionDictionary.TryGetValue(value, out SalarySectionValue)) // Validate section number
                        {
                          SR.SalarySectionName = value;
                          SR.SalarySectionID = SalarySectionValue;
                        }
                        else
                        {
                          isError = true;
                          Errorlist.Add(CreateError(iRowIndex + Toexceldwn, Section10Column + 1, "Section 10 Section " + Counter10, "Select valid section"));
                        }

                        if (ValidateDecimalNumber(Section10Amount.ToString()))
                        {
                          // The amount must be positive and at most 10 characters long as
                          // formatted by ToString. For example, 12345678.5 (10 characters) is
                          // accepted and 123456789.25 (12 characters) is rejected.
                          if (Section10Amount <= 0 || Section10Amount.ToString().Length > 10)
                          {
                            isError = true;
                            Errorlist.Add(CreateError(iRowIndex + Toexceldwn, Section10Column + 2, "Section 10 Amount " + (Counter10 + 1), "Specify Valid Amount"));
                          }
                          else
                          {
                            SR.Amount = Section10Amount;
                          }
                        }
                        else
                        {
                          isError = true;
                          Errorlist.Add(CreateError(iRowIndex + Toexceldwn, Section10Column + 2, "Section 10 Amount " + (Counter10 + 1), "Specify Valid Amount"));
                        }

                        // Remarks are required for every processed triple and limited to 255
                        // characters. A rejected or missing remark leaves Remarks null on the
                        // entry.
                        if (Remarks.Length > 0)
                        {
                          if (!ValidateLength(Remarks, 255, true, out Errormsg))
                          {
                            isError = true;
                            Errorlist.Add(CreateError(iRowIndex + Toexceldwn, Section10Column + 3, "Section 10 Remarks " + (Counter10 + 1), "Section 10 Remarks cannot be more than 255 characters length"));
                            SR.Remarks = null;
                          }
                          else
                          {
                            SR.Remarks = Remarks;
                          }
                        }
                        else
                        {
                          isError = true;
                          Errorlist.Add(CreateError(iRowIndex + Toexceldwn, Counter10 + 3, "Section 10 Remarks " + (Counter10 + 1), "Remarks cannot be blank"));
                          SR.Remarks = null;
                        }

                        // The entry is added whether or not its section, amount and remarks
                        // passed, so a failed field still appears in Section10Details.
                        BranSalary.Section10Details.Add(SR);
                      }
                      else if ((value.Trim() == "" || value.Trim() == string.Empty))
                      {
                          isError = true;
                          Errorlist.Add(CreateError(iRowIndex + Toexceldwn, Counter10 + 1, "Section 10 Section " + Counter10, "Section cannot be blank"));
                      }
                      else if (Section10Amount.ToString().Trim() == "" || Section10Amount.ToString().Trim() == string.Empty)
                      {
                          isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, Counter10 + 2, "Section 10 Amount " + (Counter10 + 1), "Amount cannot be blank"));
                      }
                      else if (Remarks.Trim() == "" || Remarks.Trim() == string.Empty) {
                          isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, Counter10 + 3, "Section 10 Remarks " + (Counter10 + 1), "Remarks cannot be blank"));                
                      }
                    }
                    else if (Remarks.Trim().Length > 0) 
                    {
                        if ((value.Trim() == "" || value.Trim() == string.Empty))
                        {
                            isError = true;
                            Errorlist.Add(CreateError(iRowIndex + Toexceldwn, Counter10 + 1, "Section 10 Section " + Counter10, "Section cannot be blank"));
                        }
                        else if (Section10Amount.ToString().Trim() == "" || Section10Amount.ToString().Trim() == string.Empty)
                        {
                            isError = true;
                            Errorlist.Add(CreateError(iRowIndex + Toexceldwn, Counter10 + 2, "Section 10 Amount " + (Counter10 + 1), "Amount cannot be blank"));
                        }

                      }
                  }
                  // Moves to the next triple. After 20 passes Section10Column has reached 81, the
                  // gross-salary column read next.
                  Section10Column = Section10Column + 3;
                  Counter10++; 
                }

                WriteLogFile("35", path);
                // Gross salary, column 81, follows the positive-only pattern. It is later compared
                // with basic salary plus allowance plus perquisites.
                value = Convert.ToString(dtimport.Rows[iRowIndex][81]).Trim();
                if (((Convert.ToDecimal((value.Length > 0 ? value : "0")) > 0)))
                {
                    if (ValidateDecimalNumber(value))
                    {
                        BranSalary.GrossSalary = Convert.ToDouble(value);
                    }
                    else
                    {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 81, SalaryDetailColumnList.ColumnNames[81], "Specify Valid Amount"));
                    }
                }
                else
                {
                    BranSalary.GrossSalary = 0.0;
                }

                WriteLogFile("36", path);
                // Section16Details is rebuilt for each row from columns 82 to 84. Each positive
                // column adds one entry with a fixed section ID, and the entries are later summed
                // and compared with column 85.
                BranSalary.Section16Details = new List<Section16Details>();
                value = Convert.ToString(dtimport.Rows[iRowIndex][82]).Trim();
                if (((Convert.ToDecimal((value.Length > 0 ? value : "0")) > 0)))
                {
                    Section16Details SR = new Section16Details();
                    if (ValidateDecimalNumber(value))
                    {
                        // In serial-number mode the standard deduction may not exceed basic salary
                        // plus taxable allowance. For example, basic 30000, allowance 5000 and a
                        // deduction of 40000 is flagged. The year caps below apply in both modes.
                        if (!chkCustID.Checked && BranSalary.BasicSalary + BranSalary.TaxableAllowance < Common.ConvertToDouble(value))
                        {
                            isError = true;
                            Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 82, SalaryDetailColumnList.ColumnNames[82], "'Standard Deduction' cannot be more than 'Basic Salary' + 'Taxable Allownace'"));
                        }

                        // Year caps: financial year 2018 allows up to 40000, 2019 and later allow
                        // up to 50000, and years before 2018 allow none. A value exactly at the
                        // cap passes. For example, 50000 in year 2019 passes and 50001 is flagged.
                        if (Convert.ToInt32(SessionHelper.Current.FinYear) == 2018 && Common.ConvertToDouble(value) > 40000) {
                            isError = true;
                            Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 82, SalaryDetailColumnList.ColumnNames[82], "'Standard Deduction' cannot be more than Rs. 40000"));
                        }
                        if (Convert.ToInt32(SessionHelper.Current.FinYear) >= 2019 && Common.ConvertToDouble(value) > 50000)
                        {
                            isError = true;
                            Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 82, SalaryDetailColumnList.ColumnNames[82], "'Standard Deduction' cannot be more than Rs. 50000"));
                        }
                        else if (Convert.ToInt32(SessionHelper.Current.FinYear) < 2018 && Common.ConvertToDouble(value) > 0)
                        {
                            isError = true;
                            Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 82, SalaryDetailColumnList.ColumnNames[82], "'Standard Deduction' is applicable from FY 2018-19"));
                        }

                        // The section ID is fixed at 24 rather than looked up by name.
                        SR.SalarySectionID = 24;
                        SR.Amount = Convert.ToDouble(value);
                    }
                    else
                    {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 82, SalaryDetailColumnList.ColumnNames[82], "Specify Valid Amount"));
                    }
                    // The entry is added even when the amount was rejected; its Amount is then
                    // left unset but still enters the Section 16 sum.
                    BranSalary.Section16Details.Add(SR);
                }

                WriteLogFile("37", path);
                value = Convert.ToString(dtimport.Rows[iRowIndex][83]).Trim();
                if (((Convert.ToDecimal((value.Length > 0 ? value : "0")) > 0)))
                {
                    Section16Details SR = new Section16Details();
                    if (ValidateDecimalNumber(value))
                    {
                        // Column 83 is stored under fixed section ID 1 when its amount is valid.
                        SR.SalarySectionID = 1;
                        SR.Amount = Convert.ToDouble(value);
                    }
                    else
                    {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 83, SalaryDetailColumnList.ColumnNames[83], "Specify Valid Amount"));
                    }
                    BranSalary.Section16Details.Add(SR);
                }
                
                WriteLogFile("38", path);
                value = Convert.ToString(dtimport.Rows[iRowIndex][84]).Trim();
                if (((Convert.ToDecimal((value.Length > 0 ? value : "0")) > 0)))
                {
                    Section16Details SR = new Section16Details();
                    if (ValidateDecimalNumber(value))
                    {
                        // Column 84 is stored under fixed section ID 2 when its amount is valid.
                        SR.SalarySectionID = 2;
                        SR.Amount = Convert.ToDouble(value);
                    }
                    else
                    {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 84, SalaryDetailColumnList.ColumnNames[84], "Specify Valid Amount"));
                    }
                    BranSalary.Section16Details.Add(SR);
                }

                WriteLogFile("39", path);
                value = Convert.ToString(dtimport.Rows[iRowIndex][85]).Trim();
                // Column 85 must equal the sum of the Section 16 entries read above. For example,
                // 50000 in column 82 and 2500 in column 83 require 52500 here.
                if (((Convert.ToDecimal((value.Length > 0 ? value : "0")) > 0)))
                {
                    if (ValidateDecimalNumber(value))
                    {
                        BranSalary.DeductionUnderSection16 = Convert.ToDouble(value);
                    }
                    else
                    {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 85, SalaryDetailColumnList.ColumnNames[85], "Specify Valid Amount"));
                    }
                }
                else
                {
                    BranSalary.DeductionUnderSection16 = 0.0;
                }

                WriteLogFile("40", path);
                value = Convert.ToString(dtimport.Rows[iRowIndex][86]).Trim();
                // Column 86 must later equal gross salary minus the Section 16 total, rounded to 2
                // decimals. For example, 600000 - 52500 requires 547500.
                if (((Convert.ToDecimal((value.Length > 0 ? value : "0")) > 0)))
                {
                    if (ValidateDecimalNumber(value))
                    {
                        BranSalary.IncomeFromSalaries = Convert.ToDouble(value);
                    }
                    else
                    {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 86, SalaryDetailColumnList.ColumnNames[86], "Specify Valid Amount"));
                    }
                }
                else
                {
                    BranSalary.IncomeFromSalaries = 0.0;
                }
               
                WriteLogFile("41", path);
                // This layout has five separate income heads and is chosen when header row 1 holds
                // 'Tax Deducted' at column 213. These columns use ValidateDecimalNumber with true
                // and have no positive-only pre-check, so any non-blank value, including zero or a
                // negative figure, reaches the validator. A blank cell stores 0.0.
                if (dtimport.Rows[1][213].ToString() == "Tax Deducted")
                {
                  WriteLogFile("42", path);
                  // Column 87 is the first of the five income heads read in this layout.
                  value = Convert.ToString(dtimport.Rows[iRowIndex][87]).Trim();
                  if (value.Length > 0)
                  {
                    if (ValidateDecimalNumber(value, true))
                    {
                      BranSalary.SalaryFromPrevEmployment = Convert.ToDouble(value);
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 87, SalaryDetailColumnList.ColumnNames[87], "Specify Valid Amount"));
                    }
                  }
                  else
                  {
                    BranSalary.SalaryFromPrevEmployment = 0.0;
                  }

                  WriteLogFile("43", path);
                  // Column 88 gives IncomeFromHouseProperty. In this layout it enters OtherIncome
                  // through the sum of the five heads.
                  value = Convert.ToString(dtimport.Rows[iRowIndex][88]).Trim();
                  if (value.Length > 0)
                  {
                    if (ValidateDecimalNumber(value, true))
                    {
                      BranSalary.IncomeFromHouseProperty = Convert.ToDouble(value);
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 88, SalaryDetailColumnList.ColumnNames[88], "Specify Valid Amount"));
                    }
                  }
                  else
                  {
                    BranSalary.IncomeFromHouseProperty = 0.0;
                  }
                 
                  WriteLogFile("44", path);
                  value = Convert.ToString(dtimport.Rows[iRowIndex][89]).Trim();
                  if (value.Length > 0)
                  {
                    if (ValidateDecimalNumber(value, true))
                    {
                      BranSalary.IncomeFromBusiness = Convert.ToDouble(value);
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 89, SalaryDetailColumnList.ColumnNames[89], "Specify Valid Amount"));
                    }
                  }
                  else
                  {
                    BranSalary.IncomeFromBusiness = 0.0;
                  }
                
                  WriteLogFile("45", path);
                  value = Convert.ToString(dtimport.Rows[iRowIndex][90]).Trim();
                  if (value.Length > 0)
                  {
                    if (ValidateDecimalNumber(value, true))
                    {
                        BranSalary.CapitalGains = Convert.ToDouble(value);
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 90, SalaryDetailColumnList.ColumnNames[90], "Specify Valid Amount"));
                    }
                  }
                  else
                  {
                    BranSalary.CapitalGains = 0.0;
                  }

                  WriteLogFile("46", path);
                  // Column 91 is the last of the five heads. All five are summed later, together
                  // with SectionAmt, into OtherIncome.
                  value = Convert.ToString(dtimport.Rows[iRowIndex][91]).Trim();
                  if (value.Length > 0)
                  {
                    if (ValidateDecimalNumber(value, true))
                    {
                      BranSalary.IncomeFormOtherSources = Convert.ToDouble(value);
                      
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 91, SalaryDetailColumnList.ColumnNames[91], "Specify Valid Amount"));
                    }
                  }
                  else
                  {
                    BranSalary.IncomeFormOtherSources = 0.0;
                  }

                  WriteLogFile("47", path);
                
                }
                else
                {
                  // The other layout has a single other-income column, 92 + Sectionvalue. A
                  // positive value is stored as both OtherIncome and IncomeFormOtherSources. Zero
                  // or a negative value goes to IncomeFromHouseProperty and OtherIncome instead.
                  // For example, -150000 sets both to -150000. A blank cell sets only OtherIncome,
                  // to 0.0.
                  value = Convert.ToString(dtimport.Rows[iRowIndex][(92 + Sectionvalue)]).Trim();
                  if (value.Length > 0)
                  {
                    if (ValidateDecimalNumber(value, true))
                    {
                      if (Convert.ToDouble(value) > 0)
                      {
                        BranSalary.OtherIncome = Convert.ToDouble(value);
                        BranSalary.IncomeFormOtherSources = Convert.ToDouble(value);
                      }
                      else
                      {
                        BranSalary.IncomeFromHouseProperty = Convert.ToDouble(value); ;
                        BranSalary.OtherIncome = Convert.ToDouble(value);
                      }
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 92, SalaryDetailColumnList.ColumnNames[92], "Specify Valid Amount"));
                    }
                  }
                  else
                  {
                    BranSalary.OtherIncome = 0.0;
                  }
                }
                
                WriteLogFile("48", path);
                // Gross total income, 93 + Sectionvalue, follows the positive-only pattern. It is
                // later compared with income from salaries plus other income, rounded to whole
                // units.
                value = Convert.ToString(dtimport.Rows[iRowIndex][(93 + Sectionvalue)]).Trim();
                if (((Convert.ToDecimal((value.Length > 0 ? value : "0")) > 0)))
                {
                    if (ValidateDecimalNumber(value))
                    {
                        BranSalary.GrossTotalIncome = Convert.ToDouble(value);
                    }
                    else
                    {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 93, SalaryDetailColumnList.ColumnNames[93], "Specify Valid Amount"));
                    }
                }
                else
                {
                    BranSalary.GrossTotalIncome = 0.0;
                }
                
                // ChapterVIAList and BranSalary.ChapterVIADetails are the same list object.
                // Entries added through one are seen by the duplicate check and by the caps loop
                // through the other.
                List<ChapterVIADetails> ChapterVIAList = new List<ChapterVIADetails>();
                BranSalary.ChapterVIADetails = ChapterVIAList;
                // Holds the gross amount of a Chapter VIA entry whose section ID is 18 or 25. Each
                // such entry overwrites it, so only the last one is kept. In the 'Tax Deducted'
                // layout it is added to OtherIncome.
                double SectionAmt =  0.0;
                string grossValue = string.Empty, deductibleValue = string.Empty;
                SectionAmt = 0.0;
                WriteLogFile("49", path);
                WriteLogFile("50", path);
                // Chapter VIA triple 1 of 24: section name, gross amount and deductible amount at
                // 94, 95 and 96 plus Sectionvalue, that is columns 89 to 91 or 93 to 95. Each
                // later triple sits three columns further right, up to 163 to 165 plus
                // Sectionvalue.
                value = Convert.ToString(dtimport.Rows[iRowIndex][(94 + Sectionvalue)]).Trim();  
                grossValue = Convert.ToString(dtimport.Rows[iRowIndex][(95 + Sectionvalue)]).Trim();
                deductibleValue = Convert.ToString(dtimport.Rows[iRowIndex][(96 + Sectionvalue)]).Trim();

                // A triple is taken up only when its section cell is non-blank and its deductible
                // amount converts to more than 0. A section without a deductible amount, or a
                // deductible amount without a section, is skipped without any error.
                if ((((value.Length > 0) && (Common.ConvertToDouble(deductibleValue) > 0))))
                {
                  // Once the deductible amount is positive, this can only fail when the gross cell
                  // is blank. That case is reported as details not in proper format.
                  if ((grossValue.Length > 0 && deductibleValue.Length > 0))
                  {
                    ChapterVIADetails CHA16 = new ChapterVIADetails();
                    // An unknown section is reported, SalarySectionValue becomes 0, and the entry
                    // is still added without a section name or ID.
                    if (SalarySectionDictionary.TryGetValue(value, out SalarySectionValue))
                    {
                      CHA16.SalarySectionName = value;
                      CHA16.SalarySectionID = SalarySectionValue;
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 94, SalaryDetailColumnList.ColumnNames[94], "Select valid section"));
                    }
                    
                    // value is reloaded from the gross cell. grossValue already holds the same
                    // text and served only the format check.
                    value = Convert.ToString(dtimport.Rows[iRowIndex][(95 + Sectionvalue)]).Trim();
                    if (value.Length > 0)
                    {
                      if (ValidateDecimalNumber(value))
                      {
                        // IDs 18 and 25 are the ones the caps loop pairs with 80TTA and 80TTB.
                        // Their gross amount is remembered in SectionAmt.
                        if (SalarySectionValue == 18 || SalarySectionValue == 25)
                        {
                          SectionAmt = Convert.ToDouble(value);
                        }
                        CHA16.GrossAmount = Convert.ToDouble(value);
                      }
                      else
                      {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 95, SalaryDetailColumnList.ColumnNames[95], "Specify Valid Amount"));
                      }
                    }
                    else
                    {
                      CHA16.GrossAmount = 0.0;
                    }
                   
                    // The deductible cell is parsed again here. The earlier conversion was used
                    // only to decide whether to take up the triple.
                    value = Convert.ToString(dtimport.Rows[iRowIndex][(96 + Sectionvalue)]).Trim();
                    if (value.Length > 0)
                    {
                      if (ValidateDecimalNumber(value))
                      {
                        CHA16.DeductibleAmount = Convert.ToDouble(value);
                      }
                      else
                      {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 96, SalaryDetailColumnList.ColumnNames[96], "Specify Valid Amount"));
                      }
                    }
                    else
                    {
                      CHA16.DeductibleAmount = 0.0;
                    }
                    // QualifyingAmount copies the deductible amount. The 80CCD(1B) check reads
                    // QualifyingAmount, while the Chapter VIA total reads DeductibleAmount.
                    CHA16.QualifyingAmount = CHA16.DeductibleAmount;
                    BranSalary.ChapterVIADetails.Add(CHA16);
                  }
                  else
                  {
                    isError = true;
                    Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 94, "ChapterVAI particulars 1", "Details are not in proper format"));
                  }
                }
                
                // Triple 2: columns 97 to 99 plus Sectionvalue, that is 92 to 94 or 96 to 98. The
                // rules are the same as for triple 1.
                value = Convert.ToString(dtimport.Rows[iRowIndex][(97 + Sectionvalue)]).Trim();
                grossValue = Convert.ToString(dtimport.Rows[iRowIndex][(98 + Sectionvalue)]).Trim();
                deductibleValue = Convert.ToString(dtimport.Rows[iRowIndex][(99 + Sectionvalue)]).Trim();
                if ((((value.Length > 0) && (Common.ConvertToDouble(deductibleValue) > 0))))
                {
                  if ((grossValue.Length > 0 && deductibleValue.Length > 0))
                  {
                    ChapterVIADetails CHA16 = new ChapterVIADetails();
                    if (SalarySectionDictionary.TryGetValue(value, out SalarySectionValue))
                    {
                      CHA16.SalarySectionName = value;
                      CHA16.SalarySectionID = SalarySectionValue;
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 97, SalaryDetailColumnList.ColumnNames[97], "Select valid section"));
                    }
                    
                    value = Convert.ToString(dtimport.Rows[iRowIndex][(98 + Sectionvalue)]).Trim();
                    if (value.Length > 0)
                    {
                      if (ValidateDecimalNumber(value))
                      {
                        if (SalarySectionValue == 18 || SalarySectionValue == 25)
                        {
                          SectionAmt = Convert.ToDouble(value);
                        }
                        CHA16.GrossAmount = Convert.ToDouble(value);
                      }
                      else 
                      {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 98, SalaryDetailColumnList.ColumnNames[98], "Specify Valid Amount"));
                      }
                    }
                    else
                    {
                      CHA16.GrossAmount = 0.0;
                    }
                   
                    value = Convert.ToString(dtimport.Rows[iRowIndex][(99 + Sectionvalue)]).Trim();
                    if (value.Length > 0)
                    {
                      if (ValidateDecimalNumber(value))
                      {
                        CHA16.DeductibleAmount = Convert.ToDouble(value);
                      }
                      else
                      {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 99, SalaryDetailColumnList.ColumnNames[99], "Specify Valid Amount"));
                      }
                    }
                    else
                    {
                      CHA16.DeductibleAmount = 0.0;
                    }
                    CHA16.QualifyingAmount = CHA16.DeductibleAmount;
                    BranSalary.ChapterVIADetails.Add(CHA16);
                  }
                  else
                  {
                    isError = true;
                    Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 97, "ChapterVAI particulars 2", "Details are not in proper format"));
                  }
                }
                
                // Triple 3: columns 100 to 102 plus Sectionvalue, that is 95 to 97 or 99 to 101.
                // Errors for this triple are reported at the unshifted column numbers from 100 to
                // 102.
                value = Convert.ToString(dtimport.Rows[iRowIndex][(100 + Sectionvalue)]).Trim();
                grossValue = Convert.ToString(dtimport.Rows[iRowIndex][(101 + Sectionvalue)]).Trim();
                deductibleValue = Convert.ToString(dtimport.Rows[iRowIndex][(102 + Sectionvalue)]).Trim();

                if ((((value.Length > 0) && ((Common.ConvertToDouble(deductibleValue) > 0)))))
                {
                  if ((grossValue.Length > 0 && deductibleValue.Length > 0))
                  {
                    ChapterVIADetails CHA16 = new ChapterVIADetails();
                    if (SalarySectionDictionary.TryGetValue(value, out SalarySectionValue))
                    {
                      CHA16.SalarySectionName = value;
                      CHA16.SalarySectionID = SalarySectionValue;
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 100, SalaryDetailColumnList.ColumnNames[100], "Select valid section"));
                    }
                   
                    value = Convert.ToString(dtimport.Rows[iRowIndex][(101 + Sectionvalue)]).Trim();
                    if (value.Length > 0)
                    {
                      if (ValidateDecimalNumber(value))
                      {
                        if (SalarySectionValue == 18 || SalarySectionValue == 25)
                        {
                          SectionAmt = Convert.ToDouble(value);
                        }
                        CHA16.GrossAmount = Convert.ToDouble(value);
                      }
                      else
                      {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 101, SalaryDetailColumnList.ColumnNames[101], "Specify Valid Amount"));
                      }
                    }
                    else
                    {
                      CHA16.GrossAmount = 0.0;
                    }
                 
                    value = Convert.ToString(dtimport.Rows[iRowIndex][(102 + Sectionvalue)]).Trim();
                    if (value.Length > 0)
                    {
                      if (ValidateDecimalNumber(value))
                      {
                        CHA16.DeductibleAmount = Convert.ToDouble(value);
                      }
                      else
                      {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 102, SalaryDetailColumnList.ColumnNames[102], "Specify Valid Amount"));
                      }
                    }
                    else
                    {
                      CHA16.DeductibleAmount = 0.0;
                    }
                    CHA16.QualifyingAmount = CHA16.DeductibleAmount;
                    BranSalary.ChapterVIADetails.Add(CHA16);
                  }
                  else
                  {
                    isError = true;
                    Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 100, "ChapterVAI particulars 3", "Details are not in proper format"));
                  }
                }

                // Triple 4: columns 103 to 105 plus Sectionvalue, that is 98 to 100 or 102 to 104.
                // A blank section here with a deductible amount filled in is skipped without an
                // error.
                value = Convert.ToString(dtimport.Rows[iRowIndex][(103 + Sectionvalue)]).Trim();
                grossValue = Convert.ToString(dtimport.Rows[iRowIndex][(104 + Sectionvalue)]).Trim();
                deductibleValue = Convert.ToString(dtimport.Rows[iRowIndex][(105 + Sectionvalue)]).Trim();
                if ((((value.Length > 0) && (Common.ConvertToDouble(deductibleValue) > 0))))
                {
                  if ((grossValue.Length > 0 && deductibleValue.Length > 0))
                  {
                    ChapterVIADetails CHA16 = new ChapterVIADetails();
                    if (SalarySectionDictionary.TryGetValue(value, out SalarySectionValue))
                    {
                      CHA16.SalarySectionName = value;
                      CHA16.SalarySectionID = SalarySectionValue;
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 103, SalaryDetailColumnList.ColumnNames[103], "Select valid section"));
                    }
                    
                    value = Convert.ToString(dtimport.Rows[iRowIndex][(104 + Sectionvalue)]).Trim();
                    if (value.Length > 0)
                    {
                      if (ValidateDecimalNumber(value))
                      {
                        if (SalarySectionValue == 18 || SalarySectionValue == 25)
                        {
                          SectionAmt = Convert.ToDouble(value);
                        }
                        CHA16.GrossAmount = Convert.ToDouble(value);
                      }
                      else
                      {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 104, SalaryDetailColumnList.ColumnNames[104], "Specify Valid Amount"));
                      }
                    }
                    else
                    {
                      CHA16.GrossAmount = 0.0;
                    }
                   
                    value = Convert.ToString(dtimport.Rows[iRowIndex][(105 + Sectionvalue)]).Trim();
                    if (value.Length > 0)
                    {
                      if (ValidateDecimalNumber(value))
                      {
                        CHA16.DeductibleAmount = Convert.ToDouble(value);
                      }
                      else
                      {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 105, SalaryDetailColumnList.ColumnNames[105], "Specify Valid Amount"));
                      }
                    }
                    else
                    {
                      CHA16.DeductibleAmount = 0.0;
                    }
                    CHA16.QualifyingAmount = CHA16.DeductibleAmount;
                    BranSalary.ChapterVIADetails.Add(CHA16);
                  }
                  else
                  {
                    isError = true;
                    Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 103, "ChapterVAI particulars 4", "Details are not in proper format"));
                  }
                }

                // Triple 5: columns 106 to 108 plus Sectionvalue, that is 101 to 103 or 105 to
                // 107. An entry added here becomes the next item in ChapterVIADetails, after any
                // accepted earlier triples.
                value = Convert.ToString(dtimport.Rows[iRowIndex][(106 + Sectionvalue)]).Trim();
                grossValue = Convert.ToString(dtimport.Rows[iRowIndex][(107 + Sectionvalue)]).Trim();
                deductibleValue = Convert.ToString(dtimport.Rows[iRowIndex][(108 + Sectionvalue)]).Trim();
                if ((((value.Length > 0) && ((Common.ConvertToDouble(deductibleValue) > 0)))))
                {
                  if ((grossValue.Length > 0 && deductibleValue.Length > 0)) 
                  {
                    ChapterVIADetails CHA16 = new ChapterVIADetails();
                    if (SalarySectionDictionary.TryGetValue(value, out SalarySectionValue))
                    {
                      CHA16.SalarySectionName = value;
                      CHA16.SalarySectionID = SalarySectionValue;
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 106, SalaryDetailColumnList.ColumnNames[106], "Select valid section"));
                    }
                   
                    value = Convert.ToString(dtimport.Rows[iRowIndex][(107 + Sectionvalue)]).Trim();
                    if (value.Length > 0)
                    {
                      if (ValidateDecimalNumber(value))
                      {
                        if (SalarySectionValue == 18 || SalarySectionValue == 25)
                        {
                          SectionAmt = Convert.ToDouble(value);
                        }
                        CHA16.GrossAmount = Convert.ToDouble(value);
                      }
                      else
                      {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 107, SalaryDetailColumnList.ColumnNames[107], "Specify Valid Amount"));
                      }
                    }
                    else
                    {
                      CHA16.GrossAmount = 0.0;
                    }
                   
                    value = Convert.ToString(dtimport.Rows[iRowIndex][(108 + Sectionvalue)]).Trim();
                    if (value.Length > 0)
                    {
                      if (ValidateDecimalNumber(value))
                      {
                        CHA16.DeductibleAmount = Convert.ToDouble(value);
                      }
                      else
                      {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 108, SalaryDetailColumnList.ColumnNames[108], "Specify Valid Amount"));
                      }
                    }
                    else
                    {
                      CHA16.DeductibleAmount = 0.0;
                    }
                    CHA16.QualifyingAmount = CHA16.DeductibleAmount;
                    BranSalary.ChapterVIADetails.Add(CHA16);
                  }
                  else
                  {
                    isError = true;
                    Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 106, "ChapterVAI particulars 5", "Details are not in proper format"));
                  }
                }
                
                // Triple 6: columns 109 to 111 plus Sectionvalue, that is 104 to 106 or 108 to
                // 110. A section ID 18 or 25 here replaces any SectionAmt recorded by triples 1 to
                // 5.
                value = Convert.ToString(dtimport.Rows[iRowIndex][(109 + Sectionvalue)]).Trim();
                grossValue = Convert.ToString(dtimport.Rows[iRowIndex][(110 + Sectionvalue)]).Trim();
                deductibleValue = Convert.ToString(dtimport.Rows[iRowIndex][(111 + Sectionvalue)]).Trim();
                if ((((value.Length > 0) && ((Common.ConvertToDouble(deductibleValue) > 0)))))
                {
                  if ((grossValue.Length > 0 && deductibleValue.Length > 0))
                  {
                    ChapterVIADetails CHA16 = new ChapterVIADetails();
                    if (SalarySectionDictionary.TryGetValue(value, out SalarySectionValue))
                    {
                      CHA16.SalarySectionName = value;
                      CHA16.SalarySectionID = SalarySectionValue;
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 109, SalaryDetailColumnList.ColumnNames[109], "Select valid section"));
                    }
                   
                    value = Convert.ToString(dtimport.Rows[iRowIndex][(110 + Sectionvalue)]).Trim();
                    if (value.Length > 0)
                    {
                      if (ValidateDecimalNumber(value))
                      {
                        if (SalarySectionValue == 18 || SalarySectionValue == 25)
                        {
                          SectionAmt = Convert.ToDouble(value);
                        }
                        CHA16.GrossAmount = Convert.ToDouble(value);
                      }
                      else
                      {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 110, SalaryDetailColumnList.ColumnNames[110], "Specify Valid Amount"));
                      }
                    }
                    else
                    {
                      CHA16.GrossAmount = 0.0;
                    }
                   
                    value = Convert.ToString(dtimport.Rows[iRowIndex][(111 + Sectionvalue)]).Trim();
                    if (value.Length > 0)
                    {
                      if (ValidateDecimalNumber(value))
                      {
                        CHA16.DeductibleAmount = Convert.ToDouble(value);
                      }
                      else
                      {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 111, SalaryDetailColumnList.ColumnNames[111], "Specify Valid Amount"));
                      }
                    }
                    else
                    {
                      CHA16.DeductibleAmount = 0.0;
                    }
                    CHA16.QualifyingAmount = CHA16.DeductibleAmount;
                    BranSalary.ChapterVIADetails.Add(CHA16);
                  }
                  else
                  {
                    isError = true;
                    Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 109, "ChapterVAI particulars 6", "Details are not in proper format"));
                  }
                }

                // Triple 7: columns 112 to 114 plus Sectionvalue, that is 107 to 109 or 111 to
                // 113. A blank gross cell with a positive deductible amount gives the 'not in
                // proper format' error, and no entry is added.
                value = Convert.ToString(dtimport.Rows[iRowIndex][(112 + Sectionvalue)]).Trim();
                grossValue = Convert.ToString(dtimport.Rows[iRowIndex][(113 + Sectionvalue)]).Trim();
                deductibleValue = Convert.ToString(dtimport.Rows[iRowIndex][(114 + Sectionvalue)]).Trim();

                if ((((value.Length > 0) && ((Common.ConvertToDouble(deductibleValue) > 0)))))
                {
                  if ((grossValue.Length > 0 && deductibleValue.Length > 0))
                  {
                    ChapterVIADetails CHA16 = new ChapterVIADetails();
                    if (SalarySectionDictionary.TryGetValue(value, out SalarySectionValue))
                    {
                      CHA16.SalarySectionName = value;
                      CHA16.SalarySectionID = SalarySectionValue;
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 112, SalaryDetailColumnList.ColumnNames[112], "Select valid section"));
                    }
                    
                    value = Convert.ToString(dtimport.Rows[iRowIndex][(113 + Sectionvalue)]).Trim();
                    if (value.Length > 0)
                    {
                      if (ValidateDecimalNumber(value))
                      {
                        if (SalarySectionValue == 18 || SalarySectionValue == 25)
                        {
                          SectionAmt = Convert.ToDouble(value);
                        }
                        CHA16.GrossAmount = Convert.ToDouble(value);
                      }
                      else
                      {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 113, SalaryDetailColumnList.ColumnNames[113], "Specify Valid Amount"));
                      }
                    }
                    else
                    {
                      CHA16.GrossAmount = 0.0;
                    }
                   
                    value = Convert.ToString(dtimport.Rows[iRowIndex][(114 + Sectionvalue)]).Trim();
                    if (value.Length > 0)
                    {
                      if (ValidateDecimalNumber(value))
                      {
                        CHA16.DeductibleAmount = Convert.ToDouble(value);
                      }
                      else
                      {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 114, SalaryDetailColumnList.ColumnNames[114], "Specify Valid Amount"));
                      }
                    }
                    else
                    {
                      CHA16.DeductibleAmount = 0.0;
                    }
                    CHA16.QualifyingAmount = CHA16.DeductibleAmount;
                    BranSalary.ChapterVIADetails.Add(CHA16);
                  }
                  else
                  {
                    isError = true;
                    Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 112, "ChapterVAI particulars 7", "Details are not in proper format"));
                  }
                }
                // Triple 8: columns 115 to 117 plus Sectionvalue, that is 110 to 112 or 114 to
                // 116. The same section name appearing in another triple is caught later by the
                // duplicate check.
                value = Convert.ToString(dtimport.Rows[iRowIndex][(115 + Sectionvalue)]).Trim();
                grossValue = Convert.ToString(dtimport.Rows[iRowIndex][(116 + Sectionvalue)]).Trim();
                deductibleValue = Convert.ToString(dtimport.Rows[iRowIndex][(117 + Sectionvalue)]).Trim();

                if ((((value.Length > 0) && ((Common.ConvertToDouble(deductibleValue) > 0)))))
                {
                  if ((grossValue.Length > 0 && deductibleValue.Length > 0))
                  {
                    ChapterVIADetails CHA16 = new ChapterVIADetails();
                    if (SalarySectionDictionary.TryGetValue(value, out SalarySectionValue))
                    {
                      CHA16.SalarySectionName = value;
                      CHA16.SalarySectionID = SalarySectionValue;
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 115, SalaryDetailColumnList.ColumnNames[115], "Select valid section"));
                    }
                    
                    value = Convert.ToString(dtimport.Rows[iRowIndex][(116 + Sectionvalue)]).Trim();
                    if (value.Length > 0)
                    {
                      if (ValidateDecimalNumber(value))
                      {
                        if (SalarySectionValue == 18 || SalarySectionValue == 25)
                        {
                          SectionAmt = Convert.ToDouble(value);
                        }
                        CHA16.GrossAmount = Convert.ToDouble(value);
                      }
                      else
                      {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 116, SalaryDetailColumnList.ColumnNames[116], "Specify Valid Amount"));
                      }
                    }
                    else
                    {
                      CHA16.GrossAmount = 0.0;
                    }
                    
                    value = Convert.ToString(dtimport.Rows[iRowIndex][(117 + Sectionvalue)]).Trim();
                    if (value.Length > 0)
                    {
                      if (ValidateDecimalNumber(value))
                      {
                        CHA16.DeductibleAmount = Convert.ToDouble(value);
                      }
                      else
                      {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 117, SalaryDetailColumnList.ColumnNames[117], "Specify Valid Amount"));
                      }
                    }
                    else
                    {
                      CHA16.DeductibleAmount = 0.0;
                    }
                    CHA16.QualifyingAmount = CHA16.DeductibleAmount;
                    BranSalary.ChapterVIADetails.Add(CHA16);
                  }
                  else
                  {
                    isError = true;
                    Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 115, "ChapterVAI particulars 8", "Details are not in proper format"));
                  }
                }
                                
                // Triple 9: columns 118 to 120 plus Sectionvalue, that is 113 to 115 or 117 to
                // 119.
                value = Convert.ToString(dtimport.Rows[iRowIndex][(118 + Sectionvalue)]).Trim();
                grossValue = Convert.ToString(dtimport.Rows[iRowIndex][(119 + Sectionvalue)]).Trim();
                deductibleValue = Convert.ToString(dtimport.Rows[iRowIndex][(120 + Sectionvalue)]).Trim();
                if ((((value.Length > 0) && ((Common.ConvertToDouble(deductibleValue) > 0)))))
                {
                  if ((grossValue.Length > 0 && deductibleValue.Length > 0))
                  {
                    ChapterVIADetails CHA16 = new ChapterVIADetails();
                    if (SalarySectionDictionary.TryGetValue(value, out SalarySectionValue))
                    {
                      CHA16.SalarySectionName = value;
                      CHA16.SalarySectionID = SalarySectionValue;
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 118, SalaryDetailColumnList.ColumnNames[118], "Select valid section"));
                    }
                    
                    value = Convert.ToString(dtimport.Rows[iRowIndex][(119 + Sectionvalue)]).Trim();
                    if (value.Length > 0)
                    {
                      if (ValidateDecimalNumber(value))
                      {
                        if (SalarySectionValue == 18 || SalarySectionValue == 25)
                        {
                          SectionAmt = Convert.ToDouble(value);
                        }
                        CHA16.GrossAmount = Convert.ToDouble(value);
                      }
                      else
                      {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 119, SalaryDetailColumnList.ColumnNames[119], "Specify Valid Amount"));
                      }
                    }
                    else
                    {
                      CHA16.GrossAmount = 0.0;
                    }
                    
                    value = Convert.ToString(dtimport.Rows[iRowIndex][(120 + Sectionvalue)]).Trim();
                    if (value.Length > 0)
                    {
                      if (ValidateDecimalNumber(value))
                      {
                        CHA16.DeductibleAmount = Convert.ToDouble(value);
                      }
                      else
                      {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 120, SalaryDetailColumnList.ColumnNames[120], "Specify Valid Amount"));
                      }
                    }
                    else
                    {
                      CHA16.DeductibleAmount = 0.0;
                    }
                    CHA16.QualifyingAmount = CHA16.DeductibleAmount;
                    BranSalary.ChapterVIADetails.Add(CHA16);
                  }
                  else
                  {
                    isError = true;
                    Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 118, "ChapterVAI particulars 9", "Details are not in proper format"));
                  }
                }
                
                // Triple 10: columns 121 to 123 plus Sectionvalue, that is 116 to 118 or 120 to
                // 122. Its deductible amount joins the running total compared with column 166 +
                // Sectionvalue.
                value = Convert.ToString(dtimport.Rows[iRowIndex][(121 + Sectionvalue)]).Trim();
                grossValue = Convert.ToString(dtimport.Rows[iRowIndex][(122 + Sectionvalue)]).Trim();
                deductibleValue = Convert.ToString(dtimport.Rows[iRowIndex][(123 + Sectionvalue)]).Trim();
                if ((((value.Length > 0) && ((Common.ConvertToDouble(deductibleValue) > 0)))))
                {
                  if ((grossValue.Length > 0 && deductibleValue.Length > 0))
                  {
                    ChapterVIADetails CHA16 = new ChapterVIADetails();
                    if (SalarySectionDictionary.TryGetValue(value, out SalarySectionValue))
                    {
                      CHA16.SalarySectionName = value;
                      CHA16.SalarySectionID = SalarySectionValue;
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 121, SalaryDetailColumnList.ColumnNames[121], "Select valid section"));
                    }
                    
                    value = Convert.ToString(dtimport.Rows[iRowIndex][(122 + Sectionvalue)]).Trim();
                    if (value.Length > 0)
                    {
                      if (ValidateDecimalNumber(value))
                      {
                        if (SalarySectionValue == 18 || SalarySectionValue == 25)
                        {
                          SectionAmt = Convert.ToDouble(value);
                        }
                        CHA16.GrossAmount = Convert.ToDouble(value);
                      }
                      else
                      {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 122, SalaryDetailColumnList.ColumnNames[122], "Specify Valid Amount"));
                      }
                    }
                    else
                    {
                      CHA16.GrossAmount = 0.0;
                    }

                    value = Convert.ToString(dtimport.Rows[iRowIndex][(123 + Sectionvalue)]).Trim();
                    if (value.Length > 0)
                    {
                      if (ValidateDecimalNumber(value))
                      {
                        CHA16.DeductibleAmount = Convert.ToDouble(value);
                      }
                      else
                      {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 123, SalaryDetailColumnList.ColumnNames[123], "Specify Valid Amount"));
                      }
                    }
                    else
                    {
                      CHA16.DeductibleAmount = 0.0;
                    }
                    CHA16.QualifyingAmount = CHA16.DeductibleAmount;
                    BranSalary.ChapterVIADetails.Add(CHA16);
                  }
                  else
                  {
                    isError = true;
                    Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 121, "ChapterVAI particulars 10", "Details are not in proper format"));
                  }
                }
                
                // Triple 11: columns 124 to 126 plus Sectionvalue, that is 119 to 121 or 123 to
                // 125.
                value = Convert.ToString(dtimport.Rows[iRowIndex][(124 + Sectionvalue)]).Trim();
                grossValue = Convert.ToString(dtimport.Rows[iRowIndex][(125 + Sectionvalue)]).Trim();
                deductibleValue = Convert.ToString(dtimport.Rows[iRowIndex][(126 + Sectionvalue)]).Trim();
                if ((((value.Length > 0) && ((Common.ConvertToDouble(deductibleValue) > 0)))))
                {
                  if ((grossValue.Length > 0 && deductibleValue.Length > 0))
                  {
                    ChapterVIADetails CHA16 = new ChapterVIADetails();
                    if (SalarySectionDictionary.TryGetValue(value, out SalarySectionValue))
                    {
                      CHA16.SalarySectionName = value;
                      CHA16.SalarySectionID = SalarySectionValue;
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 124, SalaryDetailColumnList.ColumnNames[124], "Select valid section"));
                    }
                    
                    value = Convert.ToString(dtimport.Rows[iRowIndex][(125 + Sectionvalue)]).Trim();
                    if (value.Length > 0)
                    {
                      if (ValidateDecimalNumber(value))
                      {
                        if (SalarySectionValue == 18 || SalarySectionValue == 25)
                        {
                          SectionAmt = Convert.ToDouble(value);
                        }
                        CHA16.GrossAmount = Convert.ToDouble(value);
                      }
                      else
                      {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 125, SalaryDetailColumnList.ColumnNames[125], "Specify Valid Amount"));
                      }
                    }
                    else
                    {
                      CHA16.GrossAmount = 0.0;
                    }
                    
                    value = Convert.ToString(dtimport.Rows[iRowIndex][(126 + Sectionvalue)]).Trim();
                    if (value.Length > 0)
                    {
                      if (ValidateDecimalNumber(value))
                      {
                        CHA16.DeductibleAmount = Convert.ToDouble(value);
                      }
                      else
                      {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 126, SalaryDetailColumnList.ColumnNames[126], "Specify Valid Amount"));
                      }
                    }
                    else
                    {
                      CHA16.DeductibleAmount = 0.0;
                    }
                    CHA16.QualifyingAmount = CHA16.DeductibleAmount;
                    BranSalary.ChapterVIADetails.Add(CHA16);
                  }
                  else
                  {
                    isError = true;
                    Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 124, "ChapterVAI particulars 11", "Details are not in proper format"));
                  }
                }
                
                // Triple 12: columns 127 to 129 plus Sectionvalue, that is 122 to 124 or 126 to
                // 128. A zero deductible amount skips the triple even when its gross amount is
                // filled in.
                value = Convert.ToString(dtimport.Rows[iRowIndex][(127 + Sectionvalue)]).Trim();
                grossValue = Convert.ToString(dtimport.Rows[iRowIndex][(128 + Sectionvalue)]).Trim();
                deductibleValue = Convert.ToString(dtimport.Rows[iRowIndex][(129 + Sectionvalue)]).Trim();
                if ((((value.Length > 0) && ((Common.ConvertToDouble(deductibleValue) > 0)))))
                {
                  if ((grossValue.Length > 0 && deductibleValue.Length > 0))
                  {
                    ChapterVIADetails CHA16 = new ChapterVIADetails();
                    if (SalarySectionDictionary.TryGetValue(value, out SalarySectionValue))
                    {
                      CHA16.SalarySectionName = value;
                      CHA16.SalarySectionID = SalarySectionValue;
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 127, SalaryDetailColumnList.ColumnNames[127], "Select valid section"));
                    }
                   
                    value = Convert.ToString(dtimport.Rows[iRowIndex][(128 + Sectionvalue)]).Trim();
                    if (value.Length > 0)
                    {
                      if (ValidateDecimalNumber(value))
                      {
                        if (SalarySectionValue == 18 || SalarySectionValue == 25)
                        {
                          SectionAmt = Convert.ToDouble(value);
                        }
                        CHA16.GrossAmount = Convert.ToDouble(value);
                      }
                      else
                      {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 128, SalaryDetailColumnList.ColumnNames[128], "Specify Valid Amount"));
                      }
                    }
                    else
                    {
                      CHA16.GrossAmount = 0.0;
                    }
                   
                    value = Convert.ToString(dtimport.Rows[iRowIndex][(129 + Sectionvalue)]).Trim();
                    if (value.Length > 0)
                    {
                      if (ValidateDecimalNumber(value))
                      {
                        CHA16.DeductibleAmount = Convert.ToDouble(value);
                      }
                      else
                      {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 129, SalaryDetailColumnList.ColumnNames[129], "Specify Valid Amount"));
                      }
                    }
                    else
                    {
                      CHA16.DeductibleAmount = 0.0;
                    }
                    CHA16.QualifyingAmount = CHA16.DeductibleAmount;
                    BranSalary.ChapterVIADetails.Add(CHA16);
                  }
                  else
                  {
                    isError = true;
                    Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 127, "ChapterVAI particulars 12", "Details are not in proper format"));
                  }
                }
                
                // Triple 13: columns 130 to 132 plus Sectionvalue, that is 125 to 127 or 129 to
                // 131.
                value = Convert.ToString(dtimport.Rows[iRowIndex][(130 + Sectionvalue)]).Trim();
                grossValue = Convert.ToString(dtimport.Rows[iRowIndex][(131 + Sectionvalue)]).Trim();
                deductibleValue = Convert.ToString(dtimport.Rows[iRowIndex][(132 + Sectionvalue)]).Trim();

                if ((((value.Length > 0) && ((Common.ConvertToDouble(deductibleValue) > 0)))))
                {
                  if ((grossValue.Length > 0 && deductibleValue.Length > 0))
                  {
                    ChapterVIADetails CHA16 = new ChapterVIADetails();
                    if (SalarySectionDictionary.TryGetValue(value, out SalarySectionValue))
                    {
                      CHA16.SalarySectionName = value;
                      CHA16.SalarySectionID = SalarySectionValue;
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 130, SalaryDetailColumnList.ColumnNames[130], "Select valid section"));
                    }
                    
                    value = Convert.ToString(dtimport.Rows[iRowIndex][(131 + Sectionvalue)]).Trim();
                    if (value.Length > 0)
                    {
                      if (ValidateDecimalNumber(value))
                      {
                        if (SalarySectionValue == 18 || SalarySectionValue == 25)
                        {
                          SectionAmt = Convert.ToDouble(value);
                        }
                        CHA16.GrossAmount = Convert.ToDouble(value);
                      }
                      else
                      {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 131, SalaryDetailColumnList.ColumnNames[131], "Specify Valid Amount"));
                      }
                    }
                    else
                    {
                      CHA16.GrossAmount = 0.0;
                    }
                  
                    value = Convert.ToString(dtimport.Rows[iRowIndex][(132 + Sectionvalue)]).Trim();
                    if (value.Length > 0)
                    {
                      if (ValidateDecimalNumber(value))
                      {
                        CHA16.DeductibleAmount = Convert.ToDouble(value);
                      }
                      else
                      {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 132, SalaryDetailColumnList.ColumnNames[132], "Specify Valid Amount"));
                      }
                    }
                    else
                    {
                      CHA16.DeductibleAmount = 0.0;
                    }
                    CHA16.QualifyingAmount = CHA16.DeductibleAmount;
                    BranSalary.ChapterVIADetails.Add(CHA16);
                  }
                  else
                  {
                    isError = true;
                    Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 130, "ChapterVAI particulars 13", "Details are not in proper format"));
                  }
                }
                
                // Triple 14: columns 133 to 135 plus Sectionvalue, that is 128 to 130 or 132 to
                // 134. The section ID found here decides whether its deductible amount counts
                // toward the 80C group total.
                value = Convert.ToString(dtimport.Rows[iRowIndex][(133 + Sectionvalue)]).Trim();
                grossValue = Convert.ToString(dtimport.Rows[iRowIndex][(134 + Sectionvalue)]).Trim();
                deductibleValue = Convert.ToString(dtimport.Rows[iRowIndex][(135 + Sectionvalue)]).Trim();
                if ((((value.Length > 0) && ((Common.ConvertToDouble(deductibleValue) > 0)))))
                {
                  if ((grossValue.Length > 0 && deductibleValue.Length > 0))
                  {
                    ChapterVIADetails CHA16 = new ChapterVIADetails();
                    if (SalarySectionDictionary.TryGetValue(value, out SalarySectionValue))
                    {
                      CHA16.SalarySectionName = value;
                      CHA16.SalarySectionID = SalarySectionValue;
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 133, SalaryDetailColumnList.ColumnNames[133], "Select valid section"));
                    }
                    
                    value = Convert.ToString(dtimport.Rows[iRowIndex][(134 + Sectionvalue)]).Trim();
                    if (value.Length > 0)
                    {
                      if (ValidateDecimalNumber(value))
                      {
                        if (SalarySectionValue == 18 || SalarySectionValue == 25)
                        {
                          SectionAmt = Convert.ToDouble(value);
                        }
                        CHA16.GrossAmount = Convert.ToDouble(value);
                      }
                      else
                      {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 134, SalaryDetailColumnList.ColumnNames[134], "Specify Valid Amount"));
                      }
                    }
                    else
                    {
                      CHA16.GrossAmount = 0.0;
                    }
                   
                    value = Convert.ToString(dtimport.Rows[iRowIndex][(135 + Sectionvalue)]).Trim();
                    if (value.Length > 0)
                    {
                      if (ValidateDecimalNumber(value))
                      {
                        CHA16.DeductibleAmount = Convert.ToDouble(value);
                      }
                      else
                      {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 135, SalaryDetailColumnList.ColumnNames[135], "Specify Valid Amount"));
                      }
                    }
                    else
                    {
                      CHA16.DeductibleAmount = 0.0;
                    }
                    CHA16.QualifyingAmount = CHA16.DeductibleAmount;
                    BranSalary.ChapterVIADetails.Add(CHA16);
                  }
                  else
                  {
                    isError = true;
                    Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 133, "ChapterVAI particulars 14", "Details are not in proper format"));
                  }
                }

                // Triple 15: columns 136 to 138 plus Sectionvalue, that is 131 to 133 or 135 to
                // 137.
                value = Convert.ToString(dtimport.Rows[iRowIndex][(136 + Sectionvalue)]).Trim();
                grossValue = Convert.ToString(dtimport.Rows[iRowIndex][(137 + Sectionvalue)]).Trim();
                deductibleValue = Convert.ToString(dtimport.Rows[iRowIndex][(138 + Sectionvalue)]).Trim();
                if ((((value.Length > 0) && ((Common.ConvertToDouble(deductibleValue) > 0)))))
                {
                  if ((grossValue.Length > 0 && deductibleValue.Length > 0))
                  {
                    ChapterVIADetails CHA16 = new ChapterVIADetails();
                    if (SalarySectionDictionary.TryGetValue(value, out SalarySectionValue))
                    {
                      CHA16.SalarySectionName = value;
                      CHA16.SalarySectionID = SalarySectionValue;
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 136, SalaryDetailColumnList.ColumnNames[136], "Select valid section"));
                    }
                   
                    value = Convert.ToString(dtimport.Rows[iRowIndex][(137 + Sectionvalue)]).Trim();
                    if (value.Length > 0)
                    {
                      if (ValidateDecimalNumber(value))
                      {
                        if (SalarySectionValue == 18 || SalarySectionValue == 25)
                        {
                          SectionAmt = Convert.ToDouble(value);
                        }
                        CHA16.GrossAmount = Convert.ToDouble(value);
                      }
                      else
                      {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 137, SalaryDetailColumnList.ColumnNames[137], "Specify Valid Amount"));
                      }
                    }
                    else
                    {
                      CHA16.GrossAmount = 0.0;
                    }
                   
                    value = Convert.ToString(dtimport.Rows[iRowIndex][(138 + Sectionvalue)]).Trim();
                    if (value.Length > 0)
                    {
                      if (ValidateDecimalNumber(value))
                      {
                        CHA16.DeductibleAmount = Convert.ToDouble(value);
                      }
                      else 
                      {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 138, SalaryDetailColumnList.ColumnNames[138], "Specify Valid Amount"));
                      }
                    }
                    else
                    {
                      CHA16.DeductibleAmount = 0.0;
                    }
                    CHA16.QualifyingAmount = CHA16.DeductibleAmount;
                    BranSalary.ChapterVIADetails.Add(CHA16);
                  }
                  else
                  {
                    isError = true;
                    Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 136, "ChapterVAI particulars 15", "Details are not in proper format"));
                  }
                }
                
                // Triple 16: columns 139 to 141 plus Sectionvalue, that is 134 to 136 or 138 to
                // 140. The section name stored for an entry is the trimmed cell text that matched
                // the dictionary key.
                value = Convert.ToString(dtimport.Rows[iRowIndex][(139 + Sectionvalue)]).Trim();
                grossValue = Convert.ToString(dtimport.Rows[iRowIndex][(140 + Sectionvalue)]).Trim();
                deductibleValue = Convert.ToString(dtimport.Rows[iRowIndex][(141 + Sectionvalue)]).Trim();
                if ((((value.Length > 0) && ((Common.ConvertToDouble(deductibleValue) > 0)))))
                {
                  if ((grossValue.Length > 0 && deductibleValue.Length > 0))
                  {
                    ChapterVIADetails CHA16 = new ChapterVIADetails();
                    if (SalarySectionDictionary.TryGetValue(value, out SalarySectionValue))
                    {
                      CHA16.SalarySectionName = value;
                      CHA16.SalarySectionID = SalarySectionValue;
                    }
                    else 
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 139, SalaryDetailColumnList.ColumnNames[139], "Select valid section"));
                    }
                   
                    value = Convert.ToString(dtimport.Rows[iRowIndex][(140 + Sectionvalue)]).Trim();
                    if (value.Length > 0)
                    {
                      if (ValidateDecimalNumber(value))
                      {
                        if (SalarySectionValue == 18 || SalarySectionValue == 25)
                        {
                          SectionAmt = Convert.ToDouble(value);
                        }
                        CHA16.GrossAmount = Convert.ToDouble(value);
                      }
                      else
                      {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 140, SalaryDetailColumnList.ColumnNames[140], "Specify Valid Amount"));
                      }
                    }
                    else
                    {
                      CHA16.GrossAmount = 0.0;
                    }
                   
                    value = Convert.ToString(dtimport.Rows[iRowIndex][(141 + Sectionvalue)]).Trim();
                    if (value.Length > 0)
                    {
                      if (ValidateDecimalNumber(value))
                      {
                        CHA16.DeductibleAmount = Convert.ToDouble(value);
                      }
                      else
                      {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 141, SalaryDetailColumnList.ColumnNames[141], "Specify Valid Amount"));
                      }
                    }
                    else
                    {
                      CHA16.DeductibleAmount = 0.0;
                    }
                    CHA16.QualifyingAmount = CHA16.DeductibleAmount;
                    BranSalary.ChapterVIADetails.Add(CHA16);
                  }
                  else
                  {
                    isError = true;
                    Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 139, "ChapterVAI particulars 16", "Details are not in proper format"));
                  }
                }
                // Triple 17: columns 142 to 144 plus Sectionvalue, that is 137 to 139 or 141 to
                // 143.
                value = Convert.ToString(dtimport.Rows[iRowIndex][(142 + Sectionvalue)]).Trim();
                grossValue = Convert.ToString(dtimport.Rows[iRowIndex][(143 + Sectionvalue)]).Trim();
                deductibleValue = Convert.ToString(dtimport.Rows[iRowIndex][(144 + Sectionvalue)]).Trim();
                if ((((value.Length > 0) && ((Common.ConvertToDouble(deductibleValue) > 0)))))
                {
                  if ((grossValue.Length > 0 && deductibleValue.Length > 0))
                  {
                    ChapterVIADetails CHA16 = new ChapterVIADetails();
                    if (SalarySectionDictionary.TryGetValue(value, out SalarySectionValue))
                    {
                      CHA16.SalarySectionName = value;
                      CHA16.SalarySectionID = SalarySectionValue;
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 142, SalaryDetailColumnList.ColumnNames[142], "Select valid section"));
                    }
                    
                    value = Convert.ToString(dtimport.Rows[iRowIndex][(143 + Sectionvalue)]).Trim();
                    if (value.Length > 0)
                    {
                      if (ValidateDecimalNumber(value))
                      {
                        if (SalarySectionValue == 18 || SalarySectionValue == 25)
                        {
                          SectionAmt = Convert.ToDouble(value);
                        }
                        CHA16.GrossAmount = Convert.ToDouble(value);
                      }
                      else
                      {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 143, SalaryDetailColumnList.ColumnNames[143], "Specify Valid Amount"));
                      }
                    }
                    else
                    {
                      CHA16.GrossAmount = 0.0;
                    }
                   
                    value = Convert.ToString(dtimport.Rows[iRowIndex][(144 + Sectionvalue)]).Trim();
                    if (value.Length > 0)
                    {
                      if (ValidateDecimalNumber(value))
                      {
                        CHA16.DeductibleAmount = Convert.ToDouble(value);
                      }
                      else
                      {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 144, SalaryDetailColumnList.ColumnNames[144], "Specify Valid Amount"));
                      }
                    }
                    else
                    {
                      CHA16.DeductibleAmount = 0.0;
                    }
                    CHA16.QualifyingAmount = CHA16.DeductibleAmount;
                    BranSalary.ChapterVIADetails.Add(CHA16);
                  }
                  else
                  {
                    isError = true;
                    Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 142, "ChapterVAI particulars 17", "Details are not in proper format"));
                  }
                }

                // Triple 18: columns 145 to 147 plus Sectionvalue, that is 140 to 142 or 144 to
                // 146. A gross amount below the deductible amount passes here and is flagged later
                // in the caps loop.
                value = Convert.ToString(dtimport.Rows[iRowIndex][(145 + Sectionvalue)]).Trim();
                grossValue = Convert.ToString(dtimport.Rows[iRowIndex][(146 + Sectionvalue)]).Trim();
                deductibleValue = Convert.ToString(dtimport.Rows[iRowIndex][(147 + Sectionvalue)]).Trim();
                if ((((value.Length > 0) && ((Common.ConvertToDouble(deductibleValue) > 0)))))
                {
                  if ((grossValue.Length > 0 && deductibleValue.Length > 0))
                  {
                    ChapterVIADetails CHA16 = new ChapterVIADetails();
                    if (SalarySectionDictionary.TryGetValue(value, out SalarySectionValue))
                    {
                      CHA16.SalarySectionName = value;
                      CHA16.SalarySectionID = SalarySectionValue;
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 145, SalaryDetailColumnList.ColumnNames[145], "Select valid section"));
                    }
                   
                    value = Convert.ToString(dtimport.Rows[iRowIndex][(146 + Sectionvalue)]).Trim();
                    if (value.Length > 0)
                    {
                      if (ValidateDecimalNumber(value))
                      {
                        if (SalarySectionValue == 18 || SalarySectionValue == 25)
                        {
                          SectionAmt = Convert.ToDouble(value);
                        }
                        CHA16.GrossAmount = Convert.ToDouble(value);
                      }
                      else
                      {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 146, SalaryDetailColumnList.ColumnNames[146], "Specify Valid Amount"));
                      }
                    }
                    else
                    {
                      CHA16.GrossAmount = 0.0;
                    }
                    
                    value = Convert.ToString(dtimport.Rows[iRowIndex][(147 + Sectionvalue)]).Trim();
                    if (value.Length > 0)
                    {
                      if (ValidateDecimalNumber(value))
                      {
                        CHA16.DeductibleAmount = Convert.ToDouble(value);
                      }
                      else
                      {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 147, SalaryDetailColumnList.ColumnNames[147], "Specify Valid Amount"));
                      }
                    }
                    else
                    {
                      CHA16.DeductibleAmount = 0.0;
                    }
                    CHA16.QualifyingAmount = CHA16.DeductibleAmount;
                    BranSalary.ChapterVIADetails.Add(CHA16);
                  }
                  else
                  {
                    isError = true;
                    Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 145, "ChapterVAI particulars 18", "Details are not in proper format"));
                  }
                }
                
                // Triple 19: columns 148 to 150 plus Sectionvalue, that is 143 to 145 or 147 to
                // 149.
                value = Convert.ToString(dtimport.Rows[iRowIndex][(148 + Sectionvalue)]).Trim();
                grossValue = Convert.ToString(dtimport.Rows[iRowIndex][(149 + Sectionvalue)]).Trim();
                deductibleValue = Convert.ToString(dtimport.Rows[iRowIndex][(150 + Sectionvalue)]).Trim();
                if ((((value.Length > 0) && ((Common.ConvertToDouble(deductibleValue) > 0)))))
                {
                  if ((grossValue.Length > 0 && deductibleValue.Length > 0))
                  {
                    ChapterVIADetails CHA16 = new ChapterVIADetails();
                    if (SalarySectionDictionary.TryGetValue(value, out SalarySectionValue))
                    {
                      CHA16.SalarySectionName = value;
                      CHA16.SalarySectionID = SalarySectionValue;
                    }
                    else 
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 148, SalaryDetailColumnList.ColumnNames[148], "Select valid section"));
                    }
                    
                    value = Convert.ToString(dtimport.Rows[iRowIndex][(149 + Sectionvalue)]).Trim();
                    if (value.Length > 0)
                    {
                      if (ValidateDecimalNumber(value))
                      {
                        if (SalarySectionValue == 18 || SalarySectionValue == 25)
                        {
                          SectionAmt = Convert.ToDouble(value);
                        }
                        CHA16.GrossAmount = Convert.ToDouble(value);
                      }
                      else
                      {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 149, SalaryDetailColumnList.ColumnNames[149], "Specify Valid Amount"));
                      }
                    }
                    else
                    {
                      CHA16.GrossAmount = 0.0;
                    }
                   
                    value = Convert.ToString(dtimport.Rows[iRowIndex][(150 + Sectionvalue)]).Trim();
                    if (value.Length > 0)
                    {
                      if (ValidateDecimalNumber(value))
                      {
                        CHA16.DeductibleAmount = Convert.ToDouble(value);
                      }
                      else
                      {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 150, SalaryDetailColumnList.ColumnNames[150], "Specify Valid Amount"));
                      }
                    }
                    else 
                    {
                      CHA16.DeductibleAmount = 0.0;
                    }
                    CHA16.QualifyingAmount = CHA16.DeductibleAmount;
                    BranSalary.ChapterVIADetails.Add(CHA16);
                  }
                  else
                  {
                    isError = true;
                    Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 148, "ChapterVAI particulars 19", "Details are not in proper format"));
                  }
                }
               
              // Triple 20: columns 151 to 153 plus Sectionvalue, that is 146 to 148 or 150 to 152.
              value = Convert.ToString(dtimport.Rows[iRowIndex][(151 + Sectionvalue)]).Trim();
              grossValue = Convert.ToString(dtimport.Rows[iRowIndex][(152 + Sectionvalue)]).Trim();
              deductibleValue = Convert.ToString(dtimport.Rows[iRowIndex][(153 + Sectionvalue)]).Trim();
              if ((((value.Length > 0) && ((Common.ConvertToDouble(deductibleValue) > 0)))))
              {
                if ((grossValue.Length > 0 && deductibleValue.Length > 0))
                {
                  ChapterVIADetails CHA16 = new ChapterVIADetails();
                  if (SalarySectionDictionary.TryGetValue(value, out SalarySectionValue))
                  {
                    CHA16.SalarySectionName = value;
                    CHA16.SalarySectionID = SalarySectionValue;
                  }
                  else
                  {
                    isError = true;
                    Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 151, SalaryDetailColumnList.ColumnNames[151], "Select valid section"));
                  }
                  
                  value = Convert.ToString(dtimport.Rows[iRowIndex][(152 + Sectionvalue)]).Trim();
                  if (value.Length > 0)
                  {
                    if (ValidateDecimalNumber(value))
                    {
                      if (SalarySectionValue == 18 || SalarySectionValue == 25)
                      {
                        SectionAmt = Convert.ToDouble(value);
                      }
                      CHA16.GrossAmount = Convert.ToDouble(value);
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 152, SalaryDetailColumnList.ColumnNames[152], "Specify Valid Amount"));
                    }
                  }
                  else
                  {
                    CHA16.GrossAmount = 0.0;
                  }
                  
                  value = Convert.ToString(dtimport.Rows[iRowIndex][(153 + Sectionvalue)]).Trim();
                  if (value.Length > 0)
                  {
                    if (ValidateDecimalNumber(value))
                    {
                      CHA16.DeductibleAmount = Convert.ToDouble(value);
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 153, SalaryDetailColumnList.ColumnNames[153], "Specify Valid Amount"));
                    }
                  }
                  else
                  {
                    CHA16.DeductibleAmount = 0.0;
                  }
                  CHA16.QualifyingAmount = CHA16.DeductibleAmount;
                  BranSalary.ChapterVIADetails.Add(CHA16);
                }
                else
                {
                  isError = true;
                  Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 151, "ChapterVAI particulars 20", "Details are not in proper format"));
                }
              }
              // Triple 21: columns 154 to 156 plus Sectionvalue, that is 149 to 151 or 153 to 155.
              // Text in the gross or deductible cell that fails ValidateDecimalNumber is reported,
              // and the entry keeps that amount unset.
              value = Convert.ToString(dtimport.Rows[iRowIndex][(154 + Sectionvalue)]).Trim();
              grossValue = Convert.ToString(dtimport.Rows[iRowIndex][(155 + Sectionvalue)]).Trim();
              deductibleValue = Convert.ToString(dtimport.Rows[iRowIndex][(156 + Sectionvalue)]).Trim();
              if ((((value.Length > 0) && ((Common.ConvertToDouble(deductibleValue) > 0)))))
              {
                if ((grossValue.Length > 0 && deductibleValue.Length > 0))
                {
                  ChapterVIADetails CHA16 = new ChapterVIADetails();
                  if (SalarySectionDictionary.TryGetValue(value, out SalarySectionValue))
                  {
                    CHA16.SalarySectionName = value;
                    CHA16.SalarySectionID = SalarySectionValue;
                  }
                  else
                  {
                    isError = true;
                    Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 154, SalaryDetailColumnList.ColumnNames[154], "Select valid section"));
                  }
                  
                  value = Convert.ToString(dtimport.Rows[iRowIndex][(155 + Sectionvalue)]).Trim();
                  if (value.Length > 0)
                  {
                    if (ValidateDecimalNumber(value))
                    {
                      if (SalarySectionValue == 18 || SalarySectionValue == 25)
                      {
                        SectionAmt = Convert.ToDouble(value);
                      }
                      CHA16.GrossAmount = Convert.ToDouble(value);
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 155, SalaryDetailColumnList.ColumnNames[155], "Specify Valid Amount"));
                    }
                  }
                  else
                  {
                    CHA16.GrossAmount = 0.0;
                  }
                  
                  value = Convert.ToString(dtimport.Rows[iRowIndex][(156 + Sectionvalue)]).Trim();
                  if (value.Length > 0)
                  {
                    if (ValidateDecimalNumber(value))
                    {
                      CHA16.DeductibleAmount = Convert.ToDouble(value);
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 156, SalaryDetailColumnList.ColumnNames[156], "Specify Valid Amount"));
                    }
                  }
                  else
                  {
                    CHA16.DeductibleAmount = 0.0;
                  }
                  CHA16.QualifyingAmount = CHA16.DeductibleAmount;
                  BranSalary.ChapterVIADetails.Add(CHA16);
                }
                else
                {
                  isError = true;
                  Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 154, "ChapterVAI particulars 21", "Details are not in proper format"));
                }
              }
           
              // Triple 22: columns 157 to 159 plus Sectionvalue, that is 152 to 154 or 156 to 158.
              value = Convert.ToString(dtimport.Rows[iRowIndex][(157 + Sectionvalue)]).Trim();
              grossValue = Convert.ToString(dtimport.Rows[iRowIndex][(158 + Sectionvalue)]).Trim();
              deductibleValue = Convert.ToString(dtimport.Rows[iRowIndex][(159 + Sectionvalue)]).Trim();
              if ((((value.Length > 0) && ((Common.ConvertToDouble(deductibleValue) > 0)))))
              {
                if ((grossValue.Length > 0 && deductibleValue.Length > 0))
                {
                  ChapterVIADetails CHA16 = new ChapterVIADetails();
                  if (SalarySectionDictionary.TryGetValue(value, out SalarySectionValue))
                  {
                    CHA16.SalarySectionName = value;
                    CHA16.SalarySectionID = SalarySectionValue;
                  }
                  else
                  {
                    isError = true;
                    Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 157, SalaryDetailColumnList.ColumnNames[157], "Select valid section"));
                  }
                  
                  value = Convert.ToString(dtimport.Rows[iRowIndex][(158 + Sectionvalue)]).Trim();
                  if (value.Length > 0)
                  {
                    if (ValidateDecimalNumber(value))
                    {
                      if (SalarySectionValue == 18 || SalarySectionValue == 25)
                      {
                        SectionAmt = Convert.ToDouble(value);
                      }
                      CHA16.GrossAmount = Convert.ToDouble(value);
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 158, SalaryDetailColumnList.ColumnNames[158], "Specify Valid Amount"));
                    }
                  }
                  else
                  {
                    CHA16.GrossAmount = 0.0;
                  }
                  
                  value = Convert.ToString(dtimport.Rows[iRowIndex][(159 + Sectionvalue)]).Trim();
                  if (value.Length > 0)
                  {
                    if (ValidateDecimalNumber(value))
                    {
                      CHA16.DeductibleAmount = Convert.ToDouble(value);
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 159, SalaryDetailColumnList.ColumnNames[159], "Specify Valid Amount"));
                    }
                  }
                  else
                  {
                    CHA16.DeductibleAmount = 0.0;
                  }
                  CHA16.QualifyingAmount = CHA16.DeductibleAmount;
                  BranSalary.ChapterVIADetails.Add(CHA16);
                }
                else
                {
                  isError = true;
                  Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 157, "ChapterVAI particulars 22", "Details are not in proper format"));
                }
              }
             
              // Triple 23: columns 160 to 162 plus Sectionvalue, that is 155 to 157 or 159 to 161.
              value = Convert.ToString(dtimport.Rows[iRowIndex][(160 + Sectionvalue)]).Trim();
              grossValue = Convert.ToString(dtimport.Rows[iRowIndex][(161 + Sectionvalue)]).Trim();
              deductibleValue = Convert.ToString(dtimport.Rows[iRowIndex][(162 + Sectionvalue)]).Trim();
              if ((((value.Length > 0) && ((Common.ConvertToDouble(deductibleValue) > 0)))))
              {
                if ((grossValue.Length > 0 && deductibleValue.Length > 0))
                {
                  ChapterVIADetails CHA16 = new ChapterVIADetails();
                  if (SalarySectionDictionary.TryGetValue(value, out SalarySectionValue))
                  {
                    CHA16.SalarySectionName = value;
                    CHA16.SalarySectionID = SalarySectionValue;
                  }
                  else
                  {
                    isError = true;
                    Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 160, SalaryDetailColumnList.ColumnNames[160], "Select valid section"));
                  }
                  
                  value = Convert.ToString(dtimport.Rows[iRowIndex][(161 + Sectionvalue)]).Trim();
                  if (value.Length > 0)
                  {
                    if (ValidateDecimalNumber(value))
                    {
                      if (SalarySectionValue == 18 || SalarySectionValue == 25)
                      {
                        SectionAmt = Convert.ToDouble(value);
                      }
                      CHA16.GrossAmount = Convert.ToDouble(value);
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 161, SalaryDetailColumnList.ColumnNames[161], "Specify Valid Amount"));
                    }
                  }
                  else
                  {
                    CHA16.GrossAmount = 0.0;
                  }
                 
                  value = Convert.ToString(dtimport.Rows[iRowIndex][(162 + Sectionvalue)]).Trim();
                  if (value.Length > 0)
                  {
                    if (ValidateDecimalNumber(value))
                    {
                      CHA16.DeductibleAmount = Convert.ToDouble(value);
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 162, SalaryDetailColumnList.ColumnNames[162], "Specify Valid Amount"));
                    }
                  }
                  else
                  {
                    CHA16.DeductibleAmount = 0.0;
                  }
                  CHA16.QualifyingAmount = CHA16.DeductibleAmount;
                  BranSalary.ChapterVIADetails.Add(CHA16);
                }
                else
                {
                  isError = true;
                  Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 160, "ChapterVAI particulars 23", "Details are not in proper format"));
                }
              }
                
              // Triple 24, the last: columns 163 to 165 plus Sectionvalue, that is 158 to 160 or
              // 162 to 164. The column after it holds the Chapter VIA total.
              value = Convert.ToString(dtimport.Rows[iRowIndex][(163 + Sectionvalue)]).Trim();
              grossValue = Convert.ToString(dtimport.Rows[iRowIndex][(164 + Sectionvalue)]).Trim();
              deductibleValue = Convert.ToString(dtimport.Rows[iRowIndex][(165 + Sectionvalue)]).Trim();
              if ((((value.Length > 0) && ((Common.ConvertToDouble(deductibleValue) > 0)))))
              {
                if ((grossValue.Length > 0 && deductibleValue.Length > 0))
                {
                  ChapterVIADetails CHA16 = new ChapterVIADetails();
                  if (SalarySectionDictionary.TryGetValue(value, out SalarySectionValue))
                  {
                    CHA16.SalarySectionName = value;
                    CHA16.SalarySectionID = SalarySectionValue;
                  }
                  else
                  {
                    isError = true;
                    Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 163, SalaryDetailColumnList.ColumnNames[163], "Select valid section"));
                  }
                  
                  value = Convert.ToString(dtimport.Rows[iRowIndex][(164 + Sectionvalue)]).Trim();
                  if (value.Length > 0)
                  {
                    if (ValidateDecimalNumber(value))
                    {
                      if (SalarySectionValue == 18 || SalarySectionValue == 25)
                      {
                        SectionAmt = Convert.ToDouble(value);
                      }
                      CHA16.GrossAmount = Convert.ToDouble(value);
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 164, SalaryDetailColumnList.ColumnNames[164], "Specify Valid Amount"));
                    }
                  }
                  else
                  {
                    CHA16.GrossAmount = 0.0;
                  }
                  
                  value = Convert.ToString(dtimport.Rows[iRowIndex][(165 + Sectionvalue)]).Trim();
                  if (value.Length > 0)
                  {
                    if (ValidateDecimalNumber(value))
                    {
                      CHA16.DeductibleAmount = Convert.ToDouble(value);
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 165, SalaryDetailColumnList.ColumnNames[165], "Specify Valid Amount"));
                    }
                  }
                  else 
                  {
                    CHA16.DeductibleAmount = 0.0;
                  }
                  CHA16.QualifyingAmount = CHA16.DeductibleAmount;
                  BranSalary.ChapterVIADetails.Add(CHA16);
                }
                else
                {
                  isError = true;
                  Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 163, "ChapterVAI particulars 24", "Details are not in proper format"));
                }
              }
              WriteLogFile("51", path);
              if (dtimport.Rows[1][213].ToString() == "Tax Deducted")
              {
                  WriteLogFile("52", path);
                  // In the 'Tax Deducted' layout OtherIncome is built from the five income heads
                  // plus SectionAmt. For example, previous salary 100000, house property -20000,
                  // the other heads 0 and SectionAmt 8000 give 88000.
                  double OtherIncomeValue = BranSalary.SalaryFromPrevEmployment + BranSalary.IncomeFromHouseProperty + BranSalary.IncomeFromBusiness + BranSalary.CapitalGains + BranSalary.IncomeFormOtherSources;
                  if (OtherIncomeValue > 0)
                  {
                      BranSalary.OtherIncome = OtherIncomeValue + SectionAmt;
                  }
                  else
                  {
                      BranSalary.OtherIncome = OtherIncomeValue + SectionAmt;
                  }

                  WriteLogFile("53", path);
              }
              
              WriteLogFile("54", path);
              // Chapter VIA entries are grouped by section ID. One duplication error is reported
              // for the row however many sections repeat, so two triples naming the same section
              // give a single error.
              if (ChapterVIAList != null)
              {
                  bool isDuplicate = false;
                  if (ChapterVIAList.Count > 0)
                  {
                      IEnumerable<KeyCount<int, int>> counts =

                          from item in ChapterVIAList
                          group item by item.SalarySectionID
                              into itemlist
                              select new KeyCount<int, int>(itemlist.Key, itemlist.Count());

                      foreach (KeyCount<int, int> itemcount in counts)
                      {
                          if (itemcount.SectionCount > 1)
                          {
                              isDuplicate = true;
                          }
                      }

                      if (isDuplicate)
                      {
                          isError = true;
                          Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 94, "ChapterVAI particulars", "Duplication of records are not allowed in ChapterVIA details"));
                      }
                  }
              }

              WriteLogFile("55", path);
              // The Chapter VIA total, 166 + Sectionvalue, must equal the rounded sum of the
              // deductible amounts. It is also subtracted from gross total income in the
              // taxable-income check.
              value = Convert.ToString(dtimport.Rows[iRowIndex][(166 + Sectionvalue)]).Trim();
              if (((Convert.ToDecimal((value.Length > 0 ? value : "0")) > 0)))
              {
                  if (ValidateDecimalNumber(value))
                  {
                      BranSalary.TotalDedUnderChapter6A = Convert.ToDouble(value);
                  }
                  else
                  {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 166, SalaryDetailColumnList.ColumnNames[166], "Specify Valid Amount"));
                  }
              }
              else 
              {
                  BranSalary.TotalDedUnderChapter6A = 0.0;
              }
              
              WriteLogFile("56", path);
              value = Convert.ToString(dtimport.Rows[iRowIndex][(167 + Sectionvalue)]).Trim();
              // Taxable income is checked with ValidateDecimalHundredCroreNo instead of
              // ValidateDecimalNumber, and a failure is reported as reaching 100 crores.
              if (((Convert.ToDecimal((value.Length > 0 ? value : "0")) > 0)))
              {
                if (ValidateDecimalHundredCroreNo(value))
                {
                    BranSalary.TotalTaxableIncome = Convert.ToDouble(value);
                }
                else
                {
                    isError = true;
                    Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 167, SalaryDetailColumnList.ColumnNames[167], "Total Taxable Income should be less than 100 Crores"));
                }
              }
              else
              {
                  BranSalary.TotalTaxableIncome = 0.0;
              }

              WriteLogFile("57", path);
              value = Convert.ToString(dtimport.Rows[iRowIndex][(168 + Sectionvalue)]).Trim();
              // Tax on total income feeds both the total-tax check and the rebate calculation
              // further on.
              if (((Convert.ToDecimal((value.Length > 0 ? value : "0")) > 0)))
              {
                  if (ValidateDecimalNumber(value))
	                {
		                  BranSalary.TaxOnTotalIncome =  Convert.ToDouble(value);      
	                }
	                else
	                {
		                isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 168, SalaryDetailColumnList.ColumnNames[168], "Specify Valid Amount"));
	                }

              }
              else
              {
                  BranSalary.TaxOnTotalIncome = 0.0;
              }
              
              WriteLogFile("58", path);
              value = Convert.ToString(dtimport.Rows[iRowIndex][(169 + Sectionvalue)]).Trim();
              // Surcharge is added into the expected total tax in both the older-year check and
              // the rebate calculation.
              if (((Convert.ToDecimal((value.Length > 0 ? value : "0")) > 0)))
              {
                    if (ValidateDecimalNumber(value))
	                {
		                  BranSalary.Surcharge = Convert.ToDouble(value);      
	                }
	                else
	                {
		                isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 169, SalaryDetailColumnList.ColumnNames[169], "Specify Valid Amount"));
	                }

              }
              else
              {
                  BranSalary.Surcharge = 0.0;
              }

              WriteLogFile("59", path);
              value = Convert.ToString(dtimport.Rows[iRowIndex][(170 + Sectionvalue)]).Trim();
              // Education cess is read from the sheet and is used only in the check for financial
              // years up to 2012. Later years compute cess from the tax instead.
              if (((Convert.ToDecimal((value.Length > 0 ? value : "0")) > 0)))
              {
                    if (ValidateDecimalNumber(value))
	                {
		                BranSalary.EducationCess =  Convert.ToDouble(value);      
	                }
	                else
	                {
		                isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 170, SalaryDetailColumnList.ColumnNames[170], "Specify Valid Amount"));
	                }

              }
              else
              {
                  BranSalary.EducationCess = 0.0;
              }
              
              WriteLogFile("60", path);
              value = Convert.ToString(dtimport.Rows[iRowIndex][(171 + Sectionvalue)]).Trim();
              // Total tax payable must equal tax plus surcharge plus cess for years up to 2012.
              // From 2013 on, when taxable income lies in the checked band, it must be at least
              // the computed tax rounded up.
              if (((Convert.ToDecimal((value.Length > 0 ? value : "0")) > 0)))
              {  
                  if (ValidateDecimalNumber(value))
	                {
		                BranSalary.TotalITPayable =  Convert.ToDouble(value);      
	                }
	                else
	                {
		                isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 171, SalaryDetailColumnList.ColumnNames[171], "Specify Valid Amount"));
	                }

              }
              else
              {
                  BranSalary.TotalITPayable = 0.0;
              }
              WriteLogFile("61", path);
              value = Convert.ToString(dtimport.Rows[iRowIndex][(172 + Sectionvalue)]).Trim();
              // Relief under section 89 is subtracted from total tax payable in the net-tax check.
              if (((Convert.ToDecimal((value.Length > 0 ? value : "0")) > 0)))
              {
                 
                  if (ValidateDecimalNumber(value))
	                {
		                BranSalary.ReliefUnderSection89 =  Convert.ToDouble(value);      
	                }
	                else
	                {
		               isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 172, SalaryDetailColumnList.ColumnNames[172], "Specify Valid Amount"));
	                }

              }
              else
              {
                  BranSalary.ReliefUnderSection89 = 0.0;
              }

              WriteLogFile("62", path);
              // Previous-employer income tax and cess and manual income tax and cess add up to
              // TotalTDS. The deductee's stored TaxDeducted is added to that at the end of the
              // row.
              value = Convert.ToString(dtimport.Rows[iRowIndex][(173 + Sectionvalue)]).Trim();
              if (((Convert.ToDecimal((value.Length > 0 ? value : "0")) > 0)))
              {
                  if (ValidateDecimalNumber(value))
	                {
		                BranSalary.PrevEmpIncomeTax =  Convert.ToDouble(value);      
	                }
	                else
	                {
		                isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 173, SalaryDetailColumnList.ColumnNames[173], "Specify Valid Amount"));
	                }

              }
              else
              {
                  BranSalary.PrevEmpIncomeTax = 0.0;
              }
              WriteLogFile("63", path);
              value = Convert.ToString(dtimport.Rows[iRowIndex][(174 + Sectionvalue)]).Trim();
              if (((Convert.ToDecimal((value.Length > 0 ? value : "0")) > 0)))
              {
                   
                  if (ValidateDecimalNumber(value))
	                {
		                BranSalary.PrevEmpCess = Convert.ToDouble(value);
	                }
	                else
	                {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 174, SalaryDetailColumnList.ColumnNames[174], "Specify Valid Amount"));
	                }

              }
              else
              {
                  BranSalary.PrevEmpCess = 0.0;
              }

              WriteLogFile("64", path);
              value = Convert.ToString(dtimport.Rows[iRowIndex][(175 + Sectionvalue)]).Trim();
              if (((Convert.ToDecimal((value.Length > 0 ? value : "0")) > 0)))
              {
                  if (ValidateDecimalNumber(value))
	                {
		                BranSalary.ManualIncomeTax =  Convert.ToDouble(value);      
	                }
	                else
	                {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 175, SalaryDetailColumnList.ColumnNames[175], "Specify Valid Amount"));
	                }

              }
              else
              {
                  BranSalary.ManualIncomeTax = 0.0;
              }

              WriteLogFile("65", path);
              value = Convert.ToString(dtimport.Rows[iRowIndex][(176 + Sectionvalue)]).Trim();
              if (((Convert.ToDecimal((value.Length > 0 ? value : "0")) > 0)))
              {
                  if (ValidateDecimalNumber(value))
	                {
		                BranSalary.ManualCess =  Convert.ToDouble(value);      
	                }
	                else
	                {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 176, SalaryDetailColumnList.ColumnNames[176], "Specify Valid Amount"));
	                }

              }
              else
              {
                 
                  BranSalary.ManualCess = 0.0;
              }

              WriteLogFile("66", path);
              // Net tax payable must equal total tax payable minus relief, compared without
              // rounding.
              value = Convert.ToString(dtimport.Rows[iRowIndex][(177 + Sectionvalue)]).Trim();
              if (((Convert.ToDecimal((value.Length > 0 ? value : "0")) > 0)))
              {
                  if (ValidateDecimalNumber(value))
	                {
		                BranSalary.NetTaxPayable =  Convert.ToDouble(value);      
	                }
	                else
	                {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 177, SalaryDetailColumnList.ColumnNames[177], "Specify Valid Amount"));
	                }

              }
              else
              {
                  BranSalary.NetTaxPayable = 0.0;
              }

              WriteLogFile("67", path);
              value = Convert.ToString(dtimport.Rows[iRowIndex][(178 + Sectionvalue)]).Trim();
              if (value.Length > 0)
              {
                  if (ValidateDecimalNumber(value, true))
	                {
		                // The absolute value is stored after rounding to the nearest 10, with
		                // midpoints going to the even ten. For example, 1235 gives 1240, 1245 also
		                // gives 1240, and -1234 gives 1230. The value stored here is replaced at
		                // the end of the row by a figure derived from NetTaxPayable and TotalTDS.
		                BranSalary.TaxPayable = Math.Abs(Math.Round(Convert.ToDouble(value) / 10) * 10);
	                }
	                else
	                {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 178, SalaryDetailColumnList.ColumnNames[178], "Specify Valid Amount"));
	                }

              }
              else
              {
                  BranSalary.TaxPayable = 0.0;
              }
              WriteLogFile("68", path);
              value = Convert.ToString(dtimport.Rows[iRowIndex][(179 + Sectionvalue)]).Trim();
              // The unfurnished-accommodation perk excludes the furnished perk columns: a row may
              // fill one side but not both.
              if (((Convert.ToDecimal((value.Length > 0 ? value : "0")) > 0)))
              {
                  if (ValidateDecimalNumber(value))
	                {
		                BranSalary.PerkWhereAccIsUnfurnished = Convert.ToDouble(value);
	                }
	                else
	                {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 179, SalaryDetailColumnList.ColumnNames[179], "Specify Valid Amount"));
	                }

              }
              else
              {
                  BranSalary.PerkWhereAccIsUnfurnished = 0.0;
              }

              WriteLogFile("69", path);
              value = Convert.ToString(dtimport.Rows[iRowIndex][(180 + Sectionvalue)]).Trim();
              // A positive furnished value requires a positive cost of furniture, which is checked
              // after all columns are read.
              if (((Convert.ToDecimal((value.Length > 0 ? value : "0")) > 0)))
              {
                  if (ValidateDecimalNumber(value))
	                {
		                BranSalary.PerkFurnishedValue =  Convert.ToDouble(value);
	                }
	                else
	                {
		                isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 180, SalaryDetailColumnList.ColumnNames[180], "Specify Valid Amount"));
	                }

              }
              else
              {
                  BranSalary.PerkFurnishedValue = 0.0;
              }

              WriteLogFile("70", path);
              value = Convert.ToString(dtimport.Rows[iRowIndex][(181 + Sectionvalue)]).Trim();
              if (((Convert.ToDecimal((value.Length > 0 ? value : "0")) > 0)))
              {
                  if (ValidateDecimalNumber(value))
	                {
		                BranSalary.CostOfFurniture =  Convert.ToDouble(value);
	                }
	                else
	                {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 181, SalaryDetailColumnList.ColumnNames[181], "Specify Valid Amount"));
	                }

              }
              else
              {
                  BranSalary.CostOfFurniture = 0.0;
              }

              WriteLogFile("71", path);
              value = Convert.ToString(dtimport.Rows[iRowIndex][(182 + Sectionvalue)]).Trim();
              if (((Convert.ToDecimal((value.Length > 0 ? value : "0")) > 0)))
              {
                  if (ValidateDecimalNumber(value))
	                {
		                BranSalary.FurnitureRentals =  Convert.ToDouble(value);
	                }
	                else
	                {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 182, SalaryDetailColumnList.ColumnNames[182], "Specify Valid Amount"));
	                }

              }
              else
              {
                  BranSalary.FurnitureRentals = 0.0;
              }

              WriteLogFile("72", path);
              value = Convert.ToString(dtimport.Rows[iRowIndex][(183 + Sectionvalue)]).Trim();
              // This must later equal 10% of the cost of furniture plus furniture rentals, rounded
              // to 2 decimals.
              if (((Convert.ToDecimal((value.Length > 0 ? value : "0")) > 0)))
              {
                  if (ValidateDecimalNumber(value))
	                {
		                BranSalary.PerquisiteValueOfFurniture =  Convert.ToDouble(value);
	                }
	                else
	                {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 183, SalaryDetailColumnList.ColumnNames[183], "Specify Valid Amount"));
	                }

              }
              else
              {
                  BranSalary.PerquisiteValueOfFurniture = 0.0;
              }

              WriteLogFile("73", path);
              value = Convert.ToString(dtimport.Rows[iRowIndex][(184 + Sectionvalue)]).Trim();
              // The furnished total must later equal the furnished value plus the perquisite value
              // of furniture.
              if (((Convert.ToDecimal((value.Length > 0 ? value : "0")) > 0)))
              {
                  if (ValidateDecimalNumber(value))
	                {
		                BranSalary.PerkFurnishedTotal =  Convert.ToDouble(value);
	                }
	                else
	                {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 184, SalaryDetailColumnList.ColumnNames[184], "Specify Valid Amount"));
	                }

              }
              else
              {
                  BranSalary.PerkFurnishedTotal = 0.0;
              }

              WriteLogFile("74", path);
              value = Convert.ToString(dtimport.Rows[iRowIndex][(185 + Sectionvalue)]).Trim();
              // Rent paid by the employee is subtracted from the accommodation perk when the value
              // of perquisites is checked.
              if (((Convert.ToDecimal((value.Length > 0 ? value : "0")) > 0)))
              {
                  if (ValidateDecimalNumber(value))
	                {
		                BranSalary.RentPaidByEmployee =  Convert.ToDouble(value);
	                }
	                else
	                {
        	            	isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 185, SalaryDetailColumnList.ColumnNames[185], "Specify Valid Amount"));
	                }
               
              }
              else
              {
                  BranSalary.RentPaidByEmployee = 0.0;
              }

              WriteLogFile("75", path);
              value = Convert.ToString(dtimport.Rows[iRowIndex][(186 + Sectionvalue)]).Trim();
              if (((Convert.ToDecimal((value.Length > 0 ? value : "0")) > 0)))
              {
                  
                  // The value of perquisites is checked with ValidateDecimalNumber(value, false).
                  // It must later equal the accommodation perk minus rent, and it is one of the
                  // seven parts of taxable perquisites.
                  if (ValidateDecimalNumber(value, false))
	                {
		                BranSalary.ValueOfPerquisites = Convert.ToDouble(value);
	                }
	                else
	                {
        	            	isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 186, SalaryDetailColumnList.ColumnNames[186], "Specify Valid Amount"));
	                }

              }
              else
              {
                  BranSalary.ValueOfPerquisites = 0.0;
              }

              WriteLogFile("76", path);
              value = Convert.ToString(dtimport.Rows[iRowIndex][(187 + Sectionvalue)]).Trim();
              // Conveyance and the six columns after it, through excess interest credited, are the
              // seven parts summed into taxable perquisites and into TotalValueOfPerquisite.
              if (((Convert.ToDecimal((value.Length > 0 ? value : "0")) > 0)))
              {
                  if (ValidateDecimalNumber(value))
	                {
		                BranSalary.Conveyance =  Convert.ToDouble(value);
	                }
	                else
	                {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 187, SalaryDetailColumnList.ColumnNames[187], "Specify Valid Amount"));
	                }

              }
              else
              {
                  BranSalary.Conveyance = 0.0;
              }

              WriteLogFile("77", path);
              value = Convert.ToString(dtimport.Rows[iRowIndex][(188 + Sectionvalue)]).Trim();
              if (((Convert.ToDecimal((value.Length > 0 ? value : "0")) > 0)))
              {
                  if (ValidateDecimalNumber(value))
	                {
		                BranSalary.Remuneration =  Convert.ToDouble(value);
	                }
	                else
	                {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 188, SalaryDetailColumnList.ColumnNames[188], "Specify Valid Amount"));
	                }

              }
              else
              {
                  BranSalary.Remuneration = 0.0;
              }

              WriteLogFile("78", path);
              value = Convert.ToString(dtimport.Rows[iRowIndex][(189 + Sectionvalue)]).Trim();
              if (((Convert.ToDecimal((value.Length > 0 ? value : "0")) > 0)))
              {
                  if (ValidateDecimalNumber(value))
	                {
		                BranSalary.TaxableLTC =  Convert.ToDouble(value);
	                }
	                else
	                {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 189, SalaryDetailColumnList.ColumnNames[189], "Specify Valid Amount"));
	                }

              }
              else
              {
                  BranSalary.TaxableLTC = 0.0;
              }

              WriteLogFile("79", path);
              value = Convert.ToString(dtimport.Rows[iRowIndex][(190 + Sectionvalue)]).Trim();
              if (((Convert.ToDecimal((value.Length > 0 ? value : "0")) > 0)))
              {
                  if (ValidateDecimalNumber(value))
	                {
		                BranSalary.OtherBenefits =  Convert.ToDouble(value);
	                }
	                else
	                {
        	                	isError = true;
                    Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 190, SalaryDetailColumnList.ColumnNames[190], "Specify Valid Amount"));
	                }

              }
              else
              {
                  BranSalary.OtherBenefits = 0.0;
              }

              WriteLogFile("80", path);
              value = Convert.ToString(dtimport.Rows[iRowIndex][(191 + Sectionvalue)]).Trim();
              if (((Convert.ToDecimal((value.Length > 0 ? value : "0")) > 0)))
              {
                  if (ValidateDecimalNumber(value))
	                {
		                BranSalary.PFInExcessOf12Perc =  Convert.ToDouble(value);
	                }
	                else
	                {
        	                	isError = true;
                    Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 191, SalaryDetailColumnList.ColumnNames[191], "Specify Valid Amount"));
	                }

              }
              else
              {
                  BranSalary.PFInExcessOf12Perc = 0.0;
              }

              WriteLogFile("81", path);
              value = Convert.ToString(dtimport.Rows[iRowIndex][(192 + Sectionvalue)]).Trim();
              if (((Convert.ToDecimal((value.Length > 0 ? value : "0")) > 0)))
              {
                  if (ValidateDecimalNumber(value))
	                {
		                BranSalary.ExcessInterestCredited =  Convert.ToDouble(value);
	                }
	                else
	                {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 192, SalaryDetailColumnList.ColumnNames[192], "Specify Valid Amount"));
	                }
            
              }
              else
              {
                  BranSalary.ExcessInterestCredited = 0.0;
              }

              WriteLogFile("82", path);
              string PANError = string.Empty;
              value = Convert.ToString(dtimport.Rows[iRowIndex][(193 + Sectionvalue)]).Trim();
              if (value.Length > 0)
              {
                  // GOVERNMENT, NONRESDENT and OTHERVALUE are accepted as typed and compared
                  // case-sensitively. Any other value must pass ValidatePAN. A rejected PAN is not
                  // stored, and unlike the employee PAN it is not upper-cased first.
                  if (value != "GOVERNMENT" && value != "NONRESDENT" && value != "OTHERVALUE")
                  {
                      PANError = ValidatePAN(value);
                      if (PANError.Length == 0)
                      {
                          BranSalary.PANLL1 = value;
                      }
                      else
                      {
                          isError = true;
                          Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 193, SalaryDetailColumnList.ColumnNames[193], PANError));
                      }
                  }
                  else
                  {
                      BranSalary.PANLL1 = value;
                  }
              }

              value = Convert.ToString(dtimport.Rows[iRowIndex][(194 + Sectionvalue)]).Trim();
              // Name and PAN form a pair: a name needs a PAN, and a PAN needs a name. Each missing
              // half is reported at its own column. The PAN cell counts as given whenever it is
              // non-blank, even if ValidatePAN rejected it.
              if (value.Length > 0 && Convert.ToString(dtimport.Rows[iRowIndex][(193 + Sectionvalue)]).Trim().Length > 0)
              {
                  BranSalary.NameLL1 = value;
              }
              else if (Convert.ToString(dtimport.Rows[iRowIndex][(193 + Sectionvalue)]).Trim().Length > 0)
              {
                  isError = true;
                  Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 194, SalaryDetailColumnList.ColumnNames[194], "Landlord PAN is given than Name is required"));
              }
              else if (value.Length > 0)
              {
                  isError = true;
                  Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 193, SalaryDetailColumnList.ColumnNames[193], "Landlord Name is given than PAN is required"));
              }
              
              PANError = string.Empty;
              // Landlord 2, columns 195 and 196 plus Sectionvalue, follows the rules of landlord
              // 1.
              value = Convert.ToString(dtimport.Rows[iRowIndex][(195 + Sectionvalue)]).Trim();
              if (value.Length > 0)
              {
                  if (value != "GOVERNMENT" && value != "NONRESDENT" && value != "OTHERVALUE")
                  {
                      PANError = ValidatePAN(value);
                      if (PANError.Length == 0)
                      {
                          BranSalary.PANLL2 = value;
                      }
                      else
                      {
                          isError = true;
                          Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 195, SalaryDetailColumnList.ColumnNames[195], PANError));
                      }
                  }
                  else
                  {
                      BranSalary.PANLL2 = value;
                  }
              }

              value = Convert.ToString(dtimport.Rows[iRowIndex][(196 + Sectionvalue)]).Trim();
              if (value.Length > 0 && Convert.ToString(dtimport.Rows[iRowIndex][(195 + Sectionvalue)]).Trim().Length > 0)
              {
                  BranSalary.NameLL2 = value;
              }
              else if (Convert.ToString(dtimport.Rows[iRowIndex][(195 + Sectionvalue)]).Trim().Length > 0)
              {
                  isError = true;
                  Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 196, SalaryDetailColumnList.ColumnNames[196], "Landlord PAN is given than Name is required"));
              }
              else if (value.Length > 0)
              {
                  isError = true;
                  Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 195, SalaryDetailColumnList.ColumnNames[195], "Landlord Name is given than PAN is required"));
              }

              PANError = string.Empty;
              // Landlord 3, columns 197 and 198 plus Sectionvalue, follows the same rules.
              value = Convert.ToString(dtimport.Rows[iRowIndex][(197 + Sectionvalue)]).Trim();
              if (value.Length > 0)
              {
                  if (value != "GOVERNMENT" && value != "NONRESDENT" && value != "OTHERVALUE")
                  {
                    PANError = ValidatePAN(value);
                    if (PANError.Length == 0)
                    {
                      BranSalary.PANLL3 = value;
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 197, SalaryDetailColumnList.ColumnNames[197], PANError));
                    }
                  }
                  else
                  {
                    BranSalary.PANLL3 = value;
                  }
              }

              value = Convert.ToString(dtimport.Rows[iRowIndex][(198 + Sectionvalue)]).Trim();
              if (value.Length > 0 && Convert.ToString(dtimport.Rows[iRowIndex][(197 + Sectionvalue)]).Trim().Length > 0)
              {
                  BranSalary.NameLL3 = value;
              }
              else if (Convert.ToString(dtimport.Rows[iRowIndex][(197 + Sectionvalue)]).Trim().Length > 0)
              {
                  isError = true;
                  Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 198, SalaryDetailColumnList.ColumnNames[198], "Landlord PAN is given than Name is required"));
              }
              else if (value.Length > 0)
              {
                  isError = true;
                  Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 197, SalaryDetailColumnList.ColumnNames[197], "Landlord Name is given than PAN is required"));
              }
              
              PANError = string.Empty;
              // Landlord 4, columns 199 and 200 plus Sectionvalue, is the last landlord pair.
              value = Convert.ToString(dtimport.Rows[iRowIndex][(199 + Sectionvalue)]).Trim();
              if (value.Length > 0)
              {
                  if (value != "GOVERNMENT" && value != "NONRESDENT" && value != "OTHERVALUE")
                  {
                      PANError = ValidatePAN(value);
                      if (PANError.Length == 0)
                      {
                          BranSalary.PANLL4 = value;
                      }
                      else
                      {
                          isError = true;
                          Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 199, SalaryDetailColumnList.ColumnNames[199], PANError));
                      }
                  }
                  else
                  {
                      BranSalary.PANLL4 = value;
                  }
              }

              value = Convert.ToString(dtimport.Rows[iRowIndex][(200 + Sectionvalue)]).Trim();
              if (value.Length > 0 && Convert.ToString(dtimport.Rows[iRowIndex][(199 + Sectionvalue)]).Trim().Length > 0)
              {
                  BranSalary.NameLL4 = value;
              }
              else if (Convert.ToString(dtimport.Rows[iRowIndex][(199 + Sectionvalue)]).Trim().Length > 0)
              {
                  isError = true;
                  Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 200, SalaryDetailColumnList.ColumnNames[200], "Landlord PAN is given than Name is required"));
              }
              else if (value.Length > 0)
              {
                  isError = true;
                  Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 199, SalaryDetailColumnList.ColumnNames[199], "Landlord Name is given than PAN is required"));
              }

              WriteLogFile("83", path);
             PANError = string.Empty;
              // The four lender pairs, columns 201 to 208 plus Sectionvalue, use the same special
              // PAN values and the same rule that name and PAN come together.
              value = Convert.ToString(dtimport.Rows[iRowIndex][(201 + Sectionvalue)]).Trim();
              if (value.Length > 0)
              {
                  if (value != "GOVERNMENT" && value != "NONRESDENT" && value != "OTHERVALUE")
                  {
                      PANError = ValidatePAN(value);
                      if (PANError.Length == 0)
                      {
                          BranSalary.PANLend1 = value;
                      }
                      else
                      {
                          isError = true;
                          Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 201, SalaryDetailColumnList.ColumnNames[201], PANError));
                      }
                  }
                  else
                  {
                      BranSalary.PANLend1 = value;
                  }
              }

              value = Convert.ToString(dtimport.Rows[iRowIndex][(202 + Sectionvalue)]).Trim();
              if (value.Length > 0 && Convert.ToString(dtimport.Rows[iRowIndex][(201 + Sectionvalue)]).Trim().Length > 0)
              {
                  BranSalary.NameLend1 = value;
              }
              else if (Convert.ToString(dtimport.Rows[iRowIndex][(201 + Sectionvalue)]).Trim().Length > 0)
              {
                  isError = true;
                  Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 202, SalaryDetailColumnList.ColumnNames[202], "Lender PAN is given than Name is required"));
              }
              else if (value.Length > 0)
              {
                  isError = true;
                  Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 201, SalaryDetailColumnList.ColumnNames[201], "Landlord Name is given than PAN is required"));
              }
              
              PANError = string.Empty;
              value = Convert.ToString(dtimport.Rows[iRowIndex][(203 + Sectionvalue)]).Trim();
              if (value.Length > 0)
              {
                  if (value != "GOVERNMENT" && value != "NONRESDENT" && value != "OTHERVALUE")
                  {
                    PANError = ValidatePAN(value);
                    if (PANError.Length == 0)
                    {
                      BranSalary.PANLend2 = value;
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 203, SalaryDetailColumnList.ColumnNames[203], PANError));
                    }
                  }
                  else
                  {
                    BranSalary.PANLend2 = value;
                  }
              }

              value = Convert.ToString(dtimport.Rows[iRowIndex][(204 + Sectionvalue)]).Trim();
              if (value.Length > 0 && Convert.ToString(dtimport.Rows[iRowIndex][(203 + Sectionvalue)]).Trim().Length > 0)
              {
                  BranSalary.NameLend2 = value;
              }
              else if (Convert.ToString(dtimport.Rows[iRowIndex][(203 + Sectionvalue)]).Trim().Length > 0)
              {
                  isError = true;
                  Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 204, SalaryDetailColumnList.ColumnNames[204], "Lender PAN is given than Name is required"));
              }
              else if (value.Length > 0)
              {
                  isError = true;
                  Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 203, SalaryDetailColumnList.ColumnNames[203], "Landlord Name is given than PAN is required"));
              }

              PANError = string.Empty;
              value = Convert.ToString(dtimport.Rows[iRowIndex][(205 + Sectionvalue)]).Trim();
              if (value.Length > 0)
              {
                  if (value != "GOVERNMENT" && value != "NONRESDENT" && value != "OTHERVALUE")
                  {
                    PANError = ValidatePAN(value);
                    if (PANError.Length == 0)
                    {
                      BranSalary.PANLend3 = value;
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 205, SalaryDetailColumnList.ColumnNames[205], PANError));
                    }
                  }
                  else
                  {
                    BranSalary.PANLend3 = value;
                  }
              }

              value = Convert.ToString(dtimport.Rows[iRowIndex][(206 + Sectionvalue)]).Trim();
              if (value.Length > 0 && Convert.ToString(dtimport.Rows[iRowIndex][(205 + Sectionvalue)]).Trim().Length > 0)
              {
                  BranSalary.NameLend3 = value;
              }
              else if (Convert.ToString(dtimport.Rows[iRowIndex][(205 + Sectionvalue)]).Trim().Length > 0)
              {
                  isError = true;
                  Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 206, SalaryDetailColumnList.ColumnNames[206], "Lender PAN is given than Name is required"));
              }
              else if (value.Length > 0)
              {
                  isError = true;
                  Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 205, SalaryDetailColumnList.ColumnNames[205], "Landlord Name is given than PAN is required"));
              }

              PANError = string.Empty;
              value = Convert.ToString(dtimport.Rows[iRowIndex][(207 + Sectionvalue)]).Trim();
              if (value.Length > 0)
              {
                  if (value != "GOVERNMENT" && value != "NONRESDENT" && value != "OTHERVALUE")
                  {
                    PANError = ValidatePAN(value);
                    if (PANError.Length == 0)
                    {
                      BranSalary.PANLend4 = value;
                    }
                    else
                    {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 207, SalaryDetailColumnList.ColumnNames[207], PANError));
                    }
                  }
                  else
                  {
                    BranSalary.PANLend4 = value;
                  }
              }

              value = Convert.ToString(dtimport.Rows[iRowIndex][(208 + Sectionvalue)]).Trim();
              if (value.Length > 0 && Convert.ToString(dtimport.Rows[iRowIndex][(207 + Sectionvalue)]).Trim().Length > 0)
              {
                  BranSalary.NameLend4 = value;
              }
              else if (Convert.ToString(dtimport.Rows[iRowIndex][(207 + Sectionvalue)]).Trim().Length > 0)
              {
                  isError = true;
                  Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 208, SalaryDetailColumnList.ColumnNames[208], "Lender PAN is given than Name is required"));
              }
              else if (value.Length > 0)
              {
                  isError = true;
                  Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 207, SalaryDetailColumnList.ColumnNames[207], "Landlord Name is given than PAN is required"));
              }
              
              WriteLogFile("84", path);
              // FundName keeps the raw trimmed text even when validation fails. The completeness
              // check at the end of the row only asks whether it was filled in.
              string FundName = value = Convert.ToString(dtimport.Rows[iRowIndex][(209 + Sectionvalue)]).Trim();
              if (value.Length > 0)
              {
                  // The fund name may be up to 75 characters.
                  if (value.Length <= 75)
                  {
                      if (ValidateAlphaNumeric(value))
                      {
                          BranSalary.SAFName = value.Trim();
                      }
                      else
                      {
                          isError = true;
                          Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 209, SalaryDetailColumnList.ColumnNames[209], "Specify Valid  Name of Superannuation Fund"));
                      }
                  }
                  else
                  {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 209, SalaryDetailColumnList.ColumnNames[209], "Name of Superannuation Fund should be less than or equal to 75 characters"));
                  }
              }
              
              WriteLogFile("85", path);
              DateTime FromDate;
              value = Convert.ToString(dtimport.Rows[iRowIndex][(210 + Sectionvalue)]).Trim();
              // The contribution from-date cell gets the same numeric-serial handling as the
              // employment dates.
              if (dtimport.Rows[iRowIndex][(210 + Sectionvalue)].GetType().ToString().ToUpper() == "SYSTEM.DOUBLE")
              {
                value = DateTime.FromOADate(Common.ConvertToDouble(value)).ToString("dd/MM/yyyy");
              }
              else 
              {
                  value = Convert.ToString(dtimport.Rows[iRowIndex][(210 + Sectionvalue)]).Trim();
              }
              // The from-date text is kept so the to-date comparison and the completeness check
              // can use it without reading the cell again.
              string FromDateValue = value;
              if (value.Trim().Length > 0)
              {
                  // DateTime.Parse with the en-GB culture reads the day first. Unparseable text
                  // throws FormatException and ends the import in the catch block rather than
                  // producing an error entry. SAFFromDate stores the parsed date formatted by
                  // ToString under the current culture.
                  FromDate = DateTime.Parse(value, FormatDate, DateTimeStyles.NoCurrentDateDefault);
                  BranSalary.SAFFromDate = FromDate.ToString();
              }
             
              WriteLogFile("86", path);
              DateTime ToDate;
              value = Convert.ToString(dtimport.Rows[iRowIndex][(211 + Sectionvalue)]).Trim();
              if (dtimport.Rows[iRowIndex][(211 + Sectionvalue)].GetType().ToString().ToUpper() == "SYSTEM.DOUBLE")
              {
                value = DateTime.FromOADate(Common.ConvertToDouble(value)).ToString("dd/MM/yyyy");
              }
              else 
              {
                  value = Convert.ToString(dtimport.Rows[iRowIndex][(211 + Sectionvalue)]).Trim();
              }
              string ToDateValue = value;
              // The to-date is parsed and stored only when a from-date is present too, and it must
              // be strictly later, so equal dates are rejected. A to-date given without a
              // from-date is not stored here; the completeness check reports the missing
              // from-date.
              if (value.Trim().Length > 0 && FromDateValue.Length > 0)
              {
                  ToDate = DateTime.Parse(value, FormatDate, DateTimeStyles.NoCurrentDateDefault);
                  FromDate = DateTime.Parse(FromDateValue, FormatDate, DateTimeStyles.NoCurrentDateDefault);
                  if (DateTime.Compare(FromDate, ToDate) >= 0)
                  {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 211, SalaryDetailColumnList.ColumnNames[211], "Contribution From cannot be greater than or equal to Contribution To"));
                  }
                  else
                  {
                      BranSalary.SAFToDate = ToDate.ToString();
                  }
              }

              WriteLogFile("87", path);
              value = Convert.ToString(dtimport.Rows[iRowIndex][(212 + Sectionvalue)]).Trim();
              // A blank repaid amount stores 0, and a non-blank one must pass
              // ValidateDecimalNumber. No positive-only pre-check applies here.
              if (value.Length > 0)
              {
                  if (ValidateDecimalNumber(value))
                  {
                      BranSalary.AmtRePaid = Convert.ToDouble(value);
                  }
                  else
                  {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 212, SalaryDetailColumnList.ColumnNames[212], "Specify Valid Amount"));
                  }
              }
              else
              {
                  BranSalary.AmtRePaid = 0;
              }

              WriteLogFile("88", path);
              value = Convert.ToString(dtimport.Rows[iRowIndex][(213 + Sectionvalue)]).Trim();
              if (value.Length > 0)
              {
                  if (ValidateDecimalNumber(value))
                  {
                      // A rate of 100 or more is reported but still stored.
                      if (Convert.ToDouble(value) >= 100)
                      {
                          isError = true;
                          Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 213, SalaryDetailColumnList.ColumnNames[213], "Average tax rate should be below 100% and greater than zero"));
                      }
                      BranSalary.SAFTaxRate = Convert.ToDouble(value);
                  }
                  else
                  {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 213, SalaryDetailColumnList.ColumnNames[213], "Specify Valid Amount"));
                  }
              }
              else
              {
                  BranSalary.SAFTaxRate = 0;
              }
              WriteLogFile("89", path);
              value = Convert.ToString(dtimport.Rows[iRowIndex][(214 + Sectionvalue)]).Trim();
              if (value.Length > 0)
              {
                  if (ValidateDecimalNumber(value))
                  {
                      // Tax deducted may differ from repaid amount times the rate by at most 10
                      // either way, and it is stored even when it falls outside. For example,
                      // repaid 200000 at 12.5% gives 25000, so 24990 to 25010 pass.
                      var amount = BranSalary.AmtRePaid * (BranSalary.SAFTaxRate / 100);
                      if (Convert.ToDouble(value) < amount - 10 || Convert.ToDouble(value) > amount + 10)
                      {
                          isError = true;
                          Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 214, SalaryDetailColumnList.ColumnNames[214], "Based on ( Contribution Repaid * Average Tax Rate (%)) Tax Deducted is allowed a margin of error of Rs 10."));
                      }
                      BranSalary.SAFTaxDeducted = Convert.ToDouble(value);
                  }
                  else
                  {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 214, SalaryDetailColumnList.ColumnNames[214], "Specify Valid Amount"));
                  }
              }
              else
              {
                  BranSalary.SAFTaxDeducted = 0;
              }

              WriteLogFile("90", path);
              // Every imported row carries SalaryDetailID -1.
              BranSalary.SalaryDetailID = -1;
              // TotalTDS here is the sum of the four tax columns read from the sheet; the stored
              // TDS of the matched deductee is added at the end of the row.
              BranSalary.TotalTDS = BranSalary.PrevEmpIncomeTax + BranSalary.PrevEmpCess+BranSalary.ManualIncomeTax + BranSalary.ManualCess;
              // The seven perquisite parts are totalled for storage; the same sum, rounded, is
              // later compared with taxable perquisites.
              BranSalary.TotalValueOfPerquisite = BranSalary.ValueOfPerquisites + BranSalary.Conveyance + BranSalary.Remuneration + BranSalary.TaxableLTC + BranSalary.OtherBenefits + BranSalary.PFInExcessOf12Perc + BranSalary.ExcessInterestCredited;
              
              WriteLogFile("91", path);
              WriteLogFile("92", path);
              // The sum is rounded to 2 decimals and compared for exact equality with the
              // unrounded gross salary. For example, 300000 + 50000 + 12000.5 requires exactly
              // 362000.5 in column 81.
              if (BranSalary.GrossSalary != Math.Round(BranSalary.BasicSalary + BranSalary.TaxableAllowance + BranSalary.TaxablePerquisites,2))
              {
                  isError = true;
                  Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 81, SalaryDetailColumnList.ColumnNames[81], "Gross Salary is mismatching"));
              }
              
              WriteLogFile("93", path);

              // Adds up every Section 16 entry, including an entry whose amount was rejected
              // above.
              double section16Amount = 0;
              foreach (Section16Details section16 in BranSalary.Section16Details)
              {
                  section16Amount = section16Amount + section16.Amount;
              }

              // Exact comparison without rounding, reported at column 85.
              if (BranSalary.DeductionUnderSection16 != section16Amount)
              {
                  isError = true;
                  Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 85, SalaryDetailColumnList.ColumnNames[85], "Amount is mismatching"));
              }

              WriteLogFile("94", path);
              // Income from salaries must equal gross salary minus the Section 16 deduction
              // rounded to 2 decimals. For example, 600000 - 52500 requires 547500.
              if (BranSalary.IncomeFromSalaries != Math.Round(BranSalary.GrossSalary - BranSalary.DeductionUnderSection16, 2))
              {
                  isError = true;
                  Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 86, SalaryDetailColumnList.ColumnNames[86], "Amount is mismatching"));
              }
              
              WriteLogFile("95", path);
              if (chkCustID.Checked)
              {
                  // In reference-number mode, gross total income is compared with income from
                  // salaries plus OtherIncome, rounded to whole units. When OtherIncome is 0, a
                  // negative house-property income counts as 0 instead. For example, 499999.6 with
                  // no other income must be entered as 500000.
                  if (BranSalary.GrossTotalIncome != Math.Round(BranSalary.IncomeFromSalaries + (BranSalary.OtherIncome != 0 ? BranSalary.OtherIncome : (BranSalary.IncomeFromHouseProperty < 0 ? 0 : BranSalary.IncomeFromHouseProperty)), 0))
                  {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 93, SalaryDetailColumnList.ColumnNames[93], "Amount is mismatching"));
                  }
              }
              else if (BranSalary.GrossTotalIncome != Math.Round(BranSalary.IncomeFromSalaries + (BranSalary.OtherIncome != 0 ? BranSalary.OtherIncome : BranSalary.IncomeFromHouseProperty), 0))
              {
                isError = true;
                Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 93, SalaryDetailColumnList.ColumnNames[93], "Amount is mismatching"));
              }

              WriteLogFile("96", path);
              double TotalDedUnderChapter6AValue = 0;
              double TotalDedUnder80CGroup = 0;
              double DedUnder80CCD1B = 0;
              // ColumnValue advances by 3 for each Chapter VIA entry, so the first, second and
              // third entries take their column names from indexes 96, 99 and 102.
              int ColumnValue = 93;
              string ColumnName = string.Empty;
              foreach (ChapterVIADetails ChapVIA in BranSalary.ChapterVIADetails)
              {
                WriteLogFile("96-1", path);
                  ColumnValue = ColumnValue + 3;
                  ColumnName = SalaryDetailColumnList.ColumnNames[ColumnValue];
                  WriteLogFile("96-2", path);
                  // A gross amount below the deductible amount is reported for that section. The
                  // check compares only these two amounts of the same entry.
                  if (ChapVIA.GrossAmount < ChapVIA.DeductibleAmount)
                  {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 95, "GrossAmount", "Gross Amount of section " + ChapVIA.SalarySectionName + " is less than deductible amount in ChapterVIA columns"));
                  }
                  
                  WriteLogFile("96-3", path);
                  if (ChapVIA.SalarySectionName != null)
                  {
                      // The 80D cap depends on the financial year: 35000 for year 2009, 40000 for
                      // other years before 2015, 65000 for 2015 to 2017, and 100000 from 2018 on.
                      // The message picks the matching figure. For example, 70000 in year 2016 is
                      // flagged with 65000. Year 2009 is compared as the string '2009'.
                      if (ChapVIA.SalarySectionName.Equals("80D") || ChapVIA.SalarySectionID == 6)
                      {
                          if (ChapVIA.DeductibleAmount > 35000 && ((SessionHelper.Current.FinYear == "2009")) || (ChapVIA.DeductibleAmount > 40000 && ((SessionHelper.Current.FinYear != "2009")) && (Convert.ToInt32(SessionHelper.Current.FinYear) < 2015) || (ChapVIA.DeductibleAmount > 65000 && (Convert.ToInt32(SessionHelper.Current.FinYear) >= 2015 && Convert.ToInt32(SessionHelper.Current.FinYear) <= 2017) || (ChapVIA.DeductibleAmount > 100000 && Convert.ToInt32(SessionHelper.Current.FinYear) >= 2018))))
                          {
                              isError = true;
                              Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 96, ColumnName, "For Section " + ChapVIA.SalarySectionName + " maximum deductible amount is " + (Convert.ToInt32(SessionHelper.Current.FinYear) >= 2018 ? "100000" : (SessionHelper.Current.FinYear) == "2009" ? "35000" : (Convert.ToInt32(SessionHelper.Current.FinYear) >= 2015 && Convert.ToInt32(SessionHelper.Current.FinYear) <= 2017) ? "65000" : "40000"))); ;
                          }
                      }
                  }

                  WriteLogFile("96-4", path);
                  if (ChapVIA.SalarySectionName != null)
                  {
                      // The 80DD cap is 100000 before financial year 2015 and 125000 from 2015 on.
                      // The section matches by name or by ID 7.
                      if (ChapVIA.SalarySectionName.Equals("80DD") || ChapVIA.SalarySectionID == 7)
                      {
                          if (ChapVIA.DeductibleAmount > 100000 && Convert.ToInt32(SessionHelper.Current.FinYear) < 2015)
                          {
                              isError = true;
                              Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 96, ColumnName, "For Section " + ChapVIA.SalarySectionName + " maximum deductible amount is 100000"));
                          }
                          else if (ChapVIA.DeductibleAmount > 125000 && Convert.ToInt32(SessionHelper.Current.FinYear) >= 2015)
                          {
                              isError = true;
                              Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 96, ColumnName, "For Section " + ChapVIA.SalarySectionName + " maximum deductible amount is 125000"));
                          }
                      }
                  }

                  WriteLogFile("96-5", path);
                  if (ChapVIA.SalarySectionName != null)
                  {
                      // The 80DDB cap is 60000 before 2015, 80000 for 2015 to 2017 and 100000 from
                      // 2018 on. The section matches by name or by ID 8.
                      if (ChapVIA.SalarySectionName.Equals("80DDB") || ChapVIA.SalarySectionID == 8)
                      {
                          WriteLogFile("96-5-1", path);
                          if (ChapVIA.DeductibleAmount > 60000 && Convert.ToInt32(SessionHelper.Current.FinYear) < 2015)
                          {
                              isError = true;
                              Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 96, ColumnName, "For Section " + ChapVIA.SalarySectionName + " maximum deductible amount is 60000"));
                          }
                          else if (ChapVIA.DeductibleAmount > 80000 && Convert.ToInt32(SessionHelper.Current.FinYear) >= 2015 && Convert.ToInt32(SessionHelper.Current.FinYear) <= 2017)
                          {
                              isError = true;
                              Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 96, ColumnName, "For Section " + ChapVIA.SalarySectionName + " maximum deductible amount is 80000")); ;
                          }
                          else if (ChapVIA.DeductibleAmount > 100000 && Convert.ToInt32(SessionHelper.Current.FinYear) >= 2018) {
                              isError = true;
                              Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 96, ColumnName, "For Section " + ChapVIA.SalarySectionName + " maximum deductible amount is 100000")); 
                          }
                          WriteLogFile("96-5-2", path);
                      }
                  }
                  
                  WriteLogFile("96-6", path);
                  if (ChapVIA.SalarySectionName != null)
                  {
                      // The 80TTA cap evaluates to 10000 for every financial year. The deduction
                      // is also refused when column 6 reads 'Senior Citizen' or 'Very Senior
                      // Citizen' exactly.
                      if (ChapVIA.SalarySectionName.Equals("80TTA") || ChapVIA.SalarySectionID == 18)
                      {
                          WriteLogFile("96-6-1", path);
                          if (ChapVIA.DeductibleAmount > (Convert.ToInt32(SessionHelper.Current.FinYear) <= 2018 ? 10000 : 10000))
                          {
                              isError = true;
                              Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 96, ColumnName, "For Section " + ChapVIA.SalarySectionName + " maximum deductible amount is " + (Convert.ToInt32(SessionHelper.Current.FinYear) <= 2018 ? 10000 : 10000)));
                          }
                          WriteLogFile("96-6-2", path);
                          if (Convert.ToString(dtimport.Rows[iRowIndex][(6)]).Trim() == "Very Senior Citizen" || Convert.ToString(dtimport.Rows[iRowIndex][(6)]).Trim() == "Senior Citizen")
                          {
                              isError = true;
                              Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 96, ColumnName, "Deduction u/s 80TTA is not applicable for employee above 60 years. Use 80TTB to avail deduction on account of interest from Savings Deposit"));
                          }
                          WriteLogFile("96-6-3", path);
                      }
                  }
                  
                  WriteLogFile("96-7", path);
                  if (ChapVIA.SalarySectionName != null)
                  {
                      // 80TTB is capped at 50000 and is allowed only when column 6 reads 'Senior
                      // Citizen' or 'Very Senior Citizen' exactly. A blank or differently spelled
                      // category is therefore treated as not senior.
                      if (ChapVIA.SalarySectionName.Equals("80TTB") || ChapVIA.SalarySectionID == 25)
                      {
                          WriteLogFile("96-7-1", path);
                          if (ChapVIA.DeductibleAmount > 50000)
                          {
                              isError = true;
                              Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 96, ColumnName, "For Section " + ChapVIA.SalarySectionName + " maximum deductible amount is 50000"));
                          }
                          WriteLogFile("96-7-2", path);
                          if (Convert.ToString(dtimport.Rows[iRowIndex][(6)]).Trim() != "Very Senior Citizen" && Convert.ToString(dtimport.Rows[iRowIndex][(6)]).Trim() != "Senior Citizen")
                          {
                              isError = true;
                              Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 96, ColumnName, "Deduction u/s 80TTB is not applicable for employee below 60 years. Use 80TTA to avail deduction on account of interest from Savings Deposit"));
                          }
                          WriteLogFile("96-7-3", path);
                      }
                  }
                  
                      WriteLogFile("96-8", path);
                      if (ChapVIA.SalarySectionName != null)
                      {
                          // 80CCG, by name or ID 19, is capped at 25000 in every year.
                          if (ChapVIA.SalarySectionName.Equals("80CCG") || ChapVIA.SalarySectionID == 19)
                          {
                              if (ChapVIA.DeductibleAmount > 25000)
                              {
                                  isError = true;
                                  Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 96, ColumnName, "For Section " + ChapVIA.SalarySectionName + " maximum deductible amount is 25000"));
                              }
                          }
                      }
                  
                  WriteLogFile("96-9", path);
                  if (ChapVIA.SalarySectionName != null)
                  {
                      // 80U, by name or ID 14, uses the same caps as 80DD: 100000 before 2015 and
                      // 125000 from then on.
                      if (ChapVIA.SalarySectionName.Equals("80U") || ChapVIA.SalarySectionID == 14)
                      {
                          WriteLogFile("96-9-1", path);
                          if (ChapVIA.DeductibleAmount > 100000 && Convert.ToInt32(SessionHelper.Current.FinYear) < 2015)
                          {
                              isError = true;
                              Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 96, ColumnName, "For Section " + ChapVIA.SalarySectionName + " maximum deductible amount is 100000"));
                          }
                          else if (ChapVIA.DeductibleAmount > 125000 && Convert.ToInt32(SessionHelper.Current.FinYear) >= 2015)
                          {
                              isError = true;
                              Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 96, ColumnName, "For Section " + ChapVIA.SalarySectionName + " maximum deductible amount is 125000"));
                          }
                          WriteLogFile("96-9-2", path);
                      }
                  }
                  
                  WriteLogFile("96-10", path);
                  // 80CCD(1B) is matched by name only. Its qualifying amount is kept for the
                  // combined 80C-group limit, and the last such entry wins.
                  if (ChapVIA.SalarySectionName == "80CCD(1B)")
                  {
                      WriteLogFile("96-10-1", path);
                      DedUnder80CCD1B = ChapVIA.QualifyingAmount;
                      if (ChapVIA.QualifyingAmount > 50000)
                      {
                          isError = true;
                          Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 96, ColumnName, "For Section " + ChapVIA.SalarySectionName + " maximum deductible amount is 50000"));
                      }
                  }
                  
                  WriteLogFile("96-11", path);
                  // The running total is rounded to 2 decimals after every entry, so it is
                  // compared with the sheet total at that precision.
                  TotalDedUnderChapter6AValue = Math.Round(TotalDedUnderChapter6AValue + ChapVIA.DeductibleAmount, 2);
                  WriteLogFile("96-12", path);
                  // IDs 3, 4, 5 and 20 form the group whose deductible amounts share one combined
                  // limit. The limit messages name this group as 80C, 80CCC and 80CCD(1).
                  if (ChapVIA.SalarySectionID == 3 || ChapVIA.SalarySectionID == 4 || ChapVIA.SalarySectionID == 5 || ChapVIA.SalarySectionID == 20)
                  {
                      WriteLogFile("96-13", path);
                      TotalDedUnder80CGroup = TotalDedUnder80CGroup + ChapVIA.DeductibleAmount;
                  }
                  WriteLogFile("96-14", path);
              }
              WriteLogFile("96-15", path);
                // From financial year 2015, the group plus 80CCD(1B) may not exceed 200000, and
                // the group alone may not exceed 150000. Only the first exceeded limit is
                // reported. For example, a group of 160000 with 30000 under 80CCD(1B) gives
                // 190000, which passes the first test, and is flagged by the second.
                if (Common.ConvertToInt(SessionHelper.Current.FinYear) >= 2015)
                {
                    WriteLogFile("96-15-1", path);
                    if ((TotalDedUnder80CGroup + DedUnder80CCD1B) > 200000)
                    {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 166, SalaryDetailColumnList.ColumnNames[166], "Sum of amount for sections 80C,80CCC,80CCD(1) and 80CCD(1B) should not exceed 200000."));
                    }
                    else if (TotalDedUnder80CGroup > 150000)
                    {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 166, SalaryDetailColumnList.ColumnNames[166], "Sum of amount for sections 80C,80CCC and 80CCD(1) should not exceed 150000."));
                    }
                    WriteLogFile("96-15-2", path);
                }
                else
                {
                    WriteLogFile("96-15-3", path);
                    // Before 2015 the group limit is 150000 for financial year 2014 and 100000 for
                    // earlier years. The message names 80CCD(1) from 2012 on and 80CCD before
                    // that. For example, 120000 in year 2013 is flagged against 100000.
                    if (TotalDedUnder80CGroup > (Common.ConvertToInt(SessionHelper.Current.FinYear) > 2013 && Common.ConvertToInt(SessionHelper.Current.FinYear) < 2015 ? 150000 : 100000))
                    {
                        isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 166, SalaryDetailColumnList.ColumnNames[166], "Sum of amount for sections 80C,80CCC and" + ((Convert.ToInt32(SessionHelper.Current.FinYear) >= 2012 ? " 80CCD(1)" : " 80CCD")) + " should not exceed " + (Common.ConvertToInt(SessionHelper.Current.FinYear) > 2013 ? "150000." : "100000.")));
                    }
                    WriteLogFile("96-15-4", path);
                }
                
                // The sheet's Chapter VIA total must equal the rounded sum of the deductible
                // amounts, even when no triples were entered, in which case the total must be 0.
                if (TotalDedUnderChapter6AValue != BranSalary.TotalDedUnderChapter6A)
                {
                    isError = true;
                    Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 166, SalaryDetailColumnList.ColumnNames[166], "Amount is mismatching"));
                }
                WriteLogFile("96-end", path);
                WriteLogFile("97", path);

              // Taxable income must equal gross total income minus the Chapter VIA total, compared
              // without rounding.
              if (BranSalary.TotalTaxableIncome != (BranSalary.GrossTotalIncome - BranSalary.TotalDedUnderChapter6A))
              {
                  isError = true;
                  Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 167, SalaryDetailColumnList.ColumnNames[167], "Amount is mismatching"));
               }

              WriteLogFile("98", path);

              // Up to financial year 2012, total tax payable must equal tax plus surcharge plus
              // cess exactly, and no rebate is applied.
              if (Common.ConvertToInt(SessionHelper.Current.FinYear) <= 2012)
              {
                  if (BranSalary.TotalITPayable != ((BranSalary.TaxOnTotalIncome) + (BranSalary.Surcharge) + (BranSalary.EducationCess)))
                  {
	                    isError = true;
                        Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 171, SalaryDetailColumnList.ColumnNames[171], "Amount is mismatching"));
                  }
              }
              else
              {
                  // The starting rebate is 2000 before 2016, 5000 for 2016 and 2500 after that.
                  // The branches below may cap it, zero it or replace it.
                  if (Common.ConvertToInt(SessionHelper.Current.FinYear) < 2016)
                  {
                      BranSalary.CreditUS87A = 2000;
                  }
                  else if (Common.ConvertToInt(SessionHelper.Current.FinYear) == 2016)
                  {
                      BranSalary.CreditUS87A = 5000;
                  }
                  else 
                  {
                      BranSalary.CreditUS87A = 2500;
                  }

                  // Only taxable income above 200000 and up to 500000 is checked against a
                  // computed tax. Outside this band the rebate is zeroed and total tax payable is
                  // not compared.
                  if (BranSalary.TotalTaxableIncome > 200000 && BranSalary.TotalTaxableIncome <= 500000)
                  {
                      double FullTax = 0;
                      // Rows with a placeholder PAN get no rebate from financial year 2015 on. The
                      // tax is then computed either without cess or with 4% or 3% cess.
                      if ((employee.PAN == "PANAPPLIED" || employee.PAN == "PANINVALID" || employee.PAN == "PANNOTAVBL") && Common.ConvertToInt(SessionHelper.Current.FinYear) > 2014)
                      {
                          BranSalary.CreditUS87A = 0;

                          // When tax is below 20% of taxable income, no cess is added. For
                          // example, tax 7500 on income 400000 is 1.875%, so the expected tax is
                          // 7500 plus surcharge.
                          if ((BranSalary.TaxOnTotalIncome / BranSalary.TotalTaxableIncome) * 100 < 20)
                          {
                              FullTax = BranSalary.TaxOnTotalIncome - (Math.Min(BranSalary.TaxOnTotalIncome, BranSalary.CreditUS87A)) + BranSalary.Surcharge;
                          }
                          else if (Common.ConvertToInt(SessionHelper.Current.FinYear) >= 2018)
                          {
                              FullTax = BranSalary.TaxOnTotalIncome - Math.Min(BranSalary.TaxOnTotalIncome, BranSalary.CreditUS87A) + ((BranSalary.TaxOnTotalIncome - Math.Min(BranSalary.TaxOnTotalIncome, BranSalary.CreditUS87A)) * 0.04) + BranSalary.Surcharge;
                          }
                          else
                          {
                              FullTax = BranSalary.TaxOnTotalIncome - Math.Min(BranSalary.TaxOnTotalIncome, BranSalary.CreditUS87A) + ((BranSalary.TaxOnTotalIncome - Math.Min(BranSalary.TaxOnTotalIncome, BranSalary.CreditUS87A)) * 0.03) + BranSalary.Surcharge;
                          }
                      }
                          else
                          {
                              // Before 2017 the rebate is capped at the tax itself, so the tax
                              // after rebate never goes below 0, and 3% cess applies to the
                              // remainder. For example, in year 2016 a tax of 4000 takes a rebate
                              // of 4000, leaving only the surcharge.
                              if (Common.ConvertToInt(SessionHelper.Current.FinYear) < 2017)
                              {
                                  if (BranSalary.TaxOnTotalIncome < BranSalary.CreditUS87A)
                                  {
                                      BranSalary.CreditUS87A = BranSalary.TaxOnTotalIncome;
                                  }
                                  if (Common.ConvertToInt(SessionHelper.Current.FinYear) >= 2018)
                                  {
                                      FullTax = BranSalary.TaxOnTotalIncome - Math.Min(BranSalary.TaxOnTotalIncome, BranSalary.CreditUS87A) + ((BranSalary.TaxOnTotalIncome - Math.Min(BranSalary.TaxOnTotalIncome, BranSalary.CreditUS87A)) * 0.04) + BranSalary.Surcharge;
                                  }
                                  else
                                  {
                                      FullTax = BranSalary.TaxOnTotalIncome - Math.Min(BranSalary.TaxOnTotalIncome, BranSalary.CreditUS87A) + ((BranSalary.TaxOnTotalIncome - Math.Min(BranSalary.TaxOnTotalIncome, BranSalary.CreditUS87A)) * 0.03) + BranSalary.Surcharge;
                                  }
                                  
                                  
                              }
                              else if (Common.ConvertToInt(SessionHelper.Current.FinYear) >= 2017 && Common.ConvertToInt(SessionHelper.Current.FinYear) <= 2018 && BranSalary.TotalTaxableIncome <= 350000)
                              {
                                  if (BranSalary.TaxOnTotalIncome < BranSalary.CreditUS87A)
                                  {
                                      BranSalary.CreditUS87A = BranSalary.TaxOnTotalIncome;
                                  }
                                  if (Common.ConvertToInt(SessionHelper.Current.FinYear) >= 2018)
                                  {
                                      FullTax = BranSalary.TaxOnTotalIncome - Math.Min(BranSalary.TaxOnTotalIncome, BranSalary.CreditUS87A) + ((BranSalary.TaxOnTotalIncome - Math.Min(BranSalary.TaxOnTotalIncome, BranSalary.CreditUS87A)) * 0.04) + BranSalary.Surcharge;
                                  }
                                  else
                                  {
                                      FullTax = BranSalary.TaxOnTotalIncome - Math.Min(BranSalary.TaxOnTotalIncome, BranSalary.CreditUS87A) + ((BranSalary.TaxOnTotalIncome - Math.Min(BranSalary.TaxOnTotalIncome, BranSalary.CreditUS87A)) * 0.03) + BranSalary.Surcharge;
                                  }
                              }
                              else if (Common.ConvertToInt(SessionHelper.Current.FinYear) >= 2019 && BranSalary.TotalTaxableIncome <= 500000)
                              {
                                  // From 2019 the rebate is raised to 12500 for taxable income up
                                  // to 500000 and capped at the tax. For example, a tax of 11500
                                  // is fully offset, leaving only the surcharge.
                                  BranSalary.CreditUS87A = 12500;
                                  if (BranSalary.TaxOnTotalIncome < BranSalary.CreditUS87A)
                                  {
                                      BranSalary.CreditUS87A = BranSalary.TaxOnTotalIncome;
                                  }
                                  if (Common.ConvertToInt(SessionHelper.Current.FinYear) >= 2018)
                                  {
                                      FullTax = BranSalary.TaxOnTotalIncome - Math.Min(BranSalary.TaxOnTotalIncome, BranSalary.CreditUS87A) + ((BranSalary.TaxOnTotalIncome - Math.Min(BranSalary.TaxOnTotalIncome, BranSalary.CreditUS87A)) * 0.04) + BranSalary.Surcharge;
                                  }
                                  else
                                  {
                                      FullTax = BranSalary.TaxOnTotalIncome - Math.Min(BranSalary.TaxOnTotalIncome, BranSalary.CreditUS87A) + ((BranSalary.TaxOnTotalIncome - Math.Min(BranSalary.TaxOnTotalIncome, BranSalary.CreditUS87A)) * 0.03) + BranSalary.Surcharge;
                                  }
                              }
                              else
                              {
                                  // Every other case in the band gets no rebate, so the full tax
                                  // carries cess. For example, year 2018 with income 400000 and
                                  // tax 7500 expects 7500 + 300 = 7800 plus surcharge.
                                  BranSalary.CreditUS87A = 0;
                                  
                                  if (Common.ConvertToInt(SessionHelper.Current.FinYear) >= 2018)
                                  {
                                      FullTax = BranSalary.TaxOnTotalIncome - Math.Min(BranSalary.TaxOnTotalIncome, BranSalary.CreditUS87A) + ((BranSalary.TaxOnTotalIncome - Math.Min(BranSalary.TaxOnTotalIncome, BranSalary.CreditUS87A)) * 0.04) + BranSalary.Surcharge;
                                  }
                                  else
                                  {
                                      FullTax = BranSalary.TaxOnTotalIncome - Math.Min(BranSalary.TaxOnTotalIncome, BranSalary.CreditUS87A) + ((BranSalary.TaxOnTotalIncome - Math.Min(BranSalary.TaxOnTotalIncome, BranSalary.CreditUS87A)) * 0.03) + BranSalary.Surcharge;
                                  }
                              }
                          }

                      // Total tax payable may be higher than the computed tax but not lower than
                      // its value rounded up. For example, a computed 2574.3 accepts 2575 and
                      // flags 2574.
                      if (BranSalary.TotalITPayable < Math.Ceiling(FullTax))
                      {
                          isError = true;
                          Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 171, SalaryDetailColumnList.ColumnNames[171], "Amount is mismatching"));
                      }
                  }
                  else
                  {
                      // Outside the checked band the rebate is set back to 0 for storage.
                      BranSalary.CreditUS87A = 0;
                  }
              }

              WriteLogFile("99", path);

              // Net tax payable must equal total tax payable minus relief, compared exactly.
              if (BranSalary.NetTaxPayable != (BranSalary.TotalITPayable - BranSalary.ReliefUnderSection89))
              {
                  isError = true;
                  Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 177, SalaryDetailColumnList.ColumnNames[177], "Amount is mismatching"));
              }
              
              WriteLogFile("100", path);

              // If one or more from Name of Superannuation Fund, Contribution From Date, Contribution To Date, Contribution Repaid, Average Tax Rate (%), Tax Deducted are specified than remaining is required
              if (FundName.Length != 0 || FromDateValue.Length != 0 || ToDateValue.Length != 0 || Convert.ToString(dtimport.Rows[iRowIndex][(212 + Sectionvalue)]).Trim().Length != 0 || Convert.ToString(dtimport.Rows[iRowIndex][(213 + Sectionvalue)]).Trim().Length != 0 || Convert.ToString(dtimport.Rows[iRowIndex][(214 + Sectionvalue)]).Trim().Length != 0)
              {
                  if (FundName.Length == 0 || FromDateValue.Length == 0 || ToDateValue.Length == 0 || Convert.ToString(dtimport.Rows[iRowIndex][(212 + Sectionvalue)]).Trim().Length == 0 || Convert.ToString(dtimport.Rows[iRowIndex][(213 + Sectionvalue)]).Trim().Length == 0 || Convert.ToString(dtimport.Rows[iRowIndex][(214 + Sectionvalue)]).Trim().Length == 0)
                  {
                      // A missing fund name is reported only when none of the repaid, rate and
                      // tax-deducted cells holds a value of 0 or less. For example, a repaid
                      // amount of 0 suppresses the missing-name error.
                      if (FundName.Length == 0)
                      {
                          // A blank cell is read as "1" so that it counts as positive here.
                          if (Common.ConvertToDouble(Convert.ToString(dtimport.Rows[iRowIndex][(212 + Sectionvalue)]).Trim() == "" ? "1" : Convert.ToString(dtimport.Rows[iRowIndex][(212 + Sectionvalue)]).Trim()) > 0)
                          {
                              if (Common.ConvertToDouble(Convert.ToString(dtimport.Rows[iRowIndex][(213 + Sectionvalue)]).Trim() == "" ? "1" : Convert.ToString(dtimport.Rows[iRowIndex][(213 + Sectionvalue)]).Trim()) > 0)
                              {
                                  if (Common.ConvertToDouble(Convert.ToString(dtimport.Rows[iRowIndex][(214 + Sectionvalue)]).Trim() == "" ? "1" : Convert.ToString(dtimport.Rows[iRowIndex][(214 + Sectionvalue)]).Trim()) > 0)
                                  {
                                      isError = true;
                                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 209, SalaryDetailColumnList.ColumnNames[209], "Specify Name of the superannuation fund"));
                                  }
                              }
                          }
                      }
                      // A missing contribution from-date is reported under the same condition on
                      // the three amount cells.
                      if (FromDateValue.Length == 0)
                      {
                          if (Common.ConvertToDouble(Convert.ToString(dtimport.Rows[iRowIndex][(212 + Sectionvalue)]).Trim() == "" ? "1" : Convert.ToString(dtimport.Rows[iRowIndex][(212 + Sectionvalue)]).Trim()) > 0)
                          {
                              if (Common.ConvertToDouble(Convert.ToString(dtimport.Rows[iRowIndex][(213 + Sectionvalue)]).Trim() == "" ? "1" : Convert.ToString(dtimport.Rows[iRowIndex][(213 + Sectionvalue)]).Trim()) > 0)
                              {
                                  if (Common.ConvertToDouble(Convert.ToString(dtimport.Rows[iRowIndex][(214 + Sectionvalue)]).Trim() == "" ? "1" : Convert.ToString(dtimport.Rows[iRowIndex][(214 + Sectionvalue)]).Trim()) > 0)
                                  {
                                      isError = true;
                                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 210, SalaryDetailColumnList.ColumnNames[210], "Specify Contribution From Date"));
                                  }
                              }
                          }
                      }
                      // A missing contribution to-date is reported under the same condition.
                      if (ToDateValue.Length == 0)
                      {
                          if (Common.ConvertToDouble(Convert.ToString(dtimport.Rows[iRowIndex][(212 + Sectionvalue)]).Trim() == "" ? "1" : Convert.ToString(dtimport.Rows[iRowIndex][(212 + Sectionvalue)]).Trim()) > 0)
                          {
                              if (Common.ConvertToDouble(Convert.ToString(dtimport.Rows[iRowIndex][(213 + Sectionvalue)]).Trim() == "" ? "1" : Convert.ToString(dtimport.Rows[iRowIndex][(213 + Sectionvalue)]).Trim()) > 0)
                              {
                                  if (Common.ConvertToDouble(Convert.ToString(dtimport.Rows[iRowIndex][(214 + Sectionvalue)]).Trim() == "" ? "1" : Convert.ToString(dtimport.Rows[iRowIndex][(214 + Sectionvalue)]).Trim()) > 0)
                                  {
                                      isError = true;
                                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 211, SalaryDetailColumnList.ColumnNames[211], "Specify Contribution To Date"));
                                  }
                              }
                          }
                      }
                      // The repaid, rate and tax-deducted cells are each required on their own
                      // once any part of the superannuation group is filled in.
                      if (Convert.ToString(dtimport.Rows[iRowIndex][(212 + Sectionvalue)]).Trim().Length == 0)
                      {
                          isError = true;
                          Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 212, SalaryDetailColumnList.ColumnNames[212], "Specify Contribution Repaid"));
                      }
                      if (Convert.ToString(dtimport.Rows[iRowIndex][(213 + Sectionvalue)]).Trim().Length == 0)
                      {
                          isError = true;
                          Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 213, SalaryDetailColumnList.ColumnNames[213], "Specify Average tax rate"));
                      }
                      if (Convert.ToString(dtimport.Rows[iRowIndex][(214 + Sectionvalue)]).Trim().Length == 0)
                      {
                          isError = true;
                          Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 214, SalaryDetailColumnList.ColumnNames[214], "Specify Name of the superannuation fund"));
                      }
                  }
              }

              WriteLogFile("101", path);

              // A positive furnished value requires a positive cost of furniture.
              if (BranSalary.PerkFurnishedValue > 0 && BranSalary.CostOfFurniture <= 0)
             {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 181, SalaryDetailColumnList.ColumnNames[181], "Since perk-furnished value is specified;Cost of furniture should also be specified"));
             }

             // The perquisite value of furniture must equal 10% of the cost of furniture plus
             // furniture rentals, rounded to 2 decimals. For example, cost 50000 with rentals 6000
             // requires 11000.
             if (BranSalary.PerquisiteValueOfFurniture != Math.Round((BranSalary.CostOfFurniture * 0.1) + BranSalary.FurnitureRentals, 2))
             {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 183, SalaryDetailColumnList.ColumnNames[183], "Amount should be 10% of Cost of Furniture and sum of Furniture rentals"));
             }

             // The furnished total must equal the furnished value plus the perquisite value of
             // furniture, rounded to 2 decimals.
             if (BranSalary.PerkFurnishedTotal != Math.Round(BranSalary.PerkFurnishedValue + BranSalary.PerquisiteValueOfFurniture, 2))
             {
                    isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 184, SalaryDetailColumnList.ColumnNames[184], "Amount is mismatching"));
             }

             // The unfurnished perk and the furnished total cannot both be positive.
             if (BranSalary.PerkWhereAccIsUnfurnished > 0 && BranSalary.PerkFurnishedTotal > 0)
                      {
                          isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 179, SalaryDetailColumnList.ColumnNames[179], "Either mention Perk-Where accomodation in unfurnished or furnished details"));
             }

             // A non-zero unfurnished perk is used as the accommodation perk. Otherwise the
             // furnished total is used.
             double AccommodationPerk = BranSalary.PerkWhereAccIsUnfurnished != 0 ? BranSalary.PerkWhereAccIsUnfurnished : BranSalary.PerkFurnishedTotal;

             // The value of perquisites must equal the accommodation perk minus rent paid by the
             // employee. For example, an unfurnished perk of 60000 with rent 12000 requires 48000.
             if (BranSalary.ValueOfPerquisites != Math.Round(AccommodationPerk - BranSalary.RentPaidByEmployee, 2))
             {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 186, SalaryDetailColumnList.ColumnNames[186], "Amount is mismatching"));
             }

             // Taxable perquisites must equal the sum of the seven perquisite components, rounded
             // to 2 decimals.
             if (BranSalary.TaxablePerquisites != Math.Round(BranSalary.ValueOfPerquisites + BranSalary.Conveyance + BranSalary.Remuneration + BranSalary.TaxableLTC + BranSalary.OtherBenefits + BranSalary.PFInExcessOf12Perc + BranSalary.ExcessInterestCredited, 2))
             {
                      isError = true;
                      Errorlist.Add(CreateError(iRowIndex + Toexceldwn, 20, SalaryDetailColumnList.ColumnNames[20], "Amount is mismatching"));
             }

             WriteLogFile("102", path);
              
              // Every salary record takes the branch from the session, the same branch used to
              // load the existing deductees.
              BranSalary.BranchID = SessionHelper.Current.SelectedBranchID;

              //Find TDS details for given employee
              WriteLogFile("103", path);
              int DeducteeID = 0, empIndex = 0;

              // The existing deductee is the one the serial or reference number matched above; a
              // new employee (DeducteeID -1) matches none.
              empIndex = DeducteeEmp.FindIndex(Ded => Ded.DeducteeID == employee.DeducteeID);
              // A new employee keeps this freshly built Deduction, and its TaxDeducted is what
              // gets added to TotalTDS below.
              TDSDetails = new Deduction();
              if (empIndex != -1)
              {
                  DeducteeID = DeducteeEmp[empIndex].DeducteeID;
                  // For a matched deductee, the stored TDS is fetched for Form 24Q, passing the
                  // session's IsAuditTrial flag.
                  TDSDetails = new SalaryDetailsFacade().GetTDSDetails(DeducteeID, (int)FormName.Form24Q, SessionHelper.Current.IsAuditTrial);
              }
              WriteLogFile("104", path);
              // The stored tax deducted is added to the four tax columns from the sheet.
              BranSalary.TotalTDS = BranSalary.TotalTDS + TDSDetails.TaxDeducted;
              // Tax payable is recomputed from net tax minus TDS, rounded to the nearest 10 with
              // midpoints going to the even ten, and stored as a positive figure either way. For
              // example, 52000 - 49875 = 2125 gives 2120, and 40000 - 45000 gives 5000.
              BranSalary.TaxPayable = Math.Abs(Math.Round((BranSalary.NetTaxPayable - BranSalary.TotalTDS) / 10) * 10);

              WriteLogFile("105", path);
              ExportSalaryDetails.salaryDetails = BranSalary;

            #endregion

              // The row is kept only while no row so far has set isError. Entries added without
              // isError still fail the import below.
              if (!isError)
              {
                  salaryDetails.Add(ExportSalaryDetails);
              }
              iRowIndex++;

              WriteLogFile("106", path);
          }

          if (Errorlist.Count > 0)
          {
              // The error list is turned into a DataSet through its element type, ErrorList.
              DataSet dsexport = Jalsano.Framework.Utils.ListConvertor.ConvertToDataSet(Errorlist.GetType().GetGenericArguments()[0], Errorlist);
              DataSet ds = new DataSet();
              // The table is copied because a DataTable can belong to only one DataSet; adding the
              // original, still owned by dsexport, would throw.
              DataTable dt = dsexport.Tables[0].Copy();
              dt.TableName = "SalaryErrorList";
              ds.Tables.Add(dt);
              // GenerateErrorFile receives the renamed SalaryErrorList table and the uploaded file
              // path.
              GenerateErrorFile(ds, filepath);
              errorMessage = "Invalid data found in uploaded file";
              return false;
          }
          else
          {
              // An error-free sheet with no accepted rows means the loop stopped at once, because
              // the first data row had columns 0, 2 and 3 blank.
              if (salaryDetails.Count() > 0)
              {

                  WriteLogFile("107", path);
                  // Duplicates are checked across rows only after every row passed on its own. A
                  // failure produces an error file the same way as the per-row errors.
                  Errorlist = ValidateDuplicateRecords(salaryDetails);
                  WriteLogFile("108", path);
                  if (Errorlist.Count > 0)
                  {
                      DataSet dsexport = Jalsano.Framework.Utils.ListConvertor.ConvertToDataSet(Errorlist.GetType().GetGenericArguments()[0], Errorlist);
                      DataSet ds = new DataSet();
                      DataTable dt = dsexport.Tables[0].Copy();
                      dt.TableName = "SalaryErrorList";
                      ds.Tables.Add(dt);
                      GenerateErrorFile(ds, filepath);
                      errorMessage = "Invalid data found in uploaded file";
                      return false;
                  }
              }
              else
              {
                  errorMessage = "Records are not available to import";
                  return false;
              }
          }

          // The END marker and the empty errorMessage are reached only when rows exist and none of
          // them produced any error.
          WriteLogFile("===END====", path);
          errorMessage = "";
          return true;
        }
        catch (Exception ex)
        {
            // Any exception ends the import with its message, including failed conversions,
            // out-of-range columns and duplicate dictionary keys. In this case no error file is
            // generated and the END marker is not written.
            errorMessage = ex.Message;
            return false;
        }
    }
    #endregion
}
