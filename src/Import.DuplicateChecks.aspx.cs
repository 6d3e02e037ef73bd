/*
 * Helper routines for the Import page: rounding a number to an interval, switching the form and
 * quarter controls for salary import, checking sheet names and a 15CA acknowledgement number, and
 * cross-checking deduction rows for conflicting duplicates. The three ValidateDuplicateRecords
 * overloads work the same way. Each sorts a copy of the rows so related records sit next to each
 * other, then walks the sorted list holding the first row of the current group as a reference. It
 * adds an ErrorList entry for each later row that disagrees with that reference. All three return
 * an empty list without checking when chkCustID is both checked and visible, and none of them
 * reorders or edits the list passed in.
 */
using System;
using System.Linq;
using System.Collections.Generic;    
using System.Web.UI.WebControls;
using System.Data;
using System.Data.Common;

using Jalsano.Security;
using Jalsano.TDS.BusinessObjects;
using System.Security.Cryptography;
using Excel;
using System.Web.Services;
using System.Web.UI.HtmlControls;
using System.Web.Services.Protocols;
using System.Text.RegularExpressions;

public partial class Import : BasePage
{
    #region Common Methods
    /// <summary>
    /// Rounds number to the nearest multiple of interval. A remainder below interval / 2 (integer
    /// division) rounds down, and anything else rounds up. For example, RoundOff(16, 5) has
    /// remainder 1, which is less than 2, so the result is 15. RoundOff(17, 5) has remainder 2,
    /// which is not less than 2, so the result is 20. An interval of zero makes the % operator
    /// throw DivideByZeroException.
    /// </summary>
    private int RoundOff(int number, int interval) 
    {
        int remainder = number % interval;

        // Subtracting the remainder lands on the multiple below, and adding interval - remainder
        // lands on the multiple above. For a negative number, C# gives a negative remainder: -7 %
        // 5 is -2, which is less than 2, so -7 becomes -5.
        number += (remainder < interval / 2) ? -remainder : interval - remainder;

        return number;
    }

    /// <summary>
    /// Sets the form and quarter controls to match the import type, so it should be called whenever
    /// rdbSalaryImport changes state.
    /// </summary>
    private void EnableDisableControls()
    {
        if (rdbSalaryImport.Checked)
        {
            cmbForm.Enabled = false;
            // For salary import the quarter is forced to the entry at index 3 and then locked, so
            // the user cannot pick another quarter. Setting the index before disabling the control
            // keeps that order explicit.
            cmbQuarter.SelectedIndex = 3;
            cmbQuarter.Enabled = false;                      
        }
        else
        {
            // Re-enabling leaves cmbQuarter at whatever index it last had, including the 3 forced
            // by a salary import.
            cmbForm.Enabled = true;
            cmbQuarter.Enabled = true;
        }
    }  

    /// <summary>
    /// Compares sheet names against the layout expected for formType. Types 1 to 3 expect three
    /// sheets, and any other value expects two. isSheetMatched starts as false and only the false
    /// branch ever assigns it.
    /// </summary>
    private bool ValidateExcelSheets(int formType, string filePath)
    {
        string[] excelSheetNames = null;           
        bool isSheetMatched = false;
      

        if (formType == 1 || formType == 2 || formType == 3)
        {
            if (excelSheetNames.Count() == 3)
            {
                // Substring(0, Length - 1) drops the last character of each sheet name before
                // comparing, so the comparison ignores that trailing character.
                if (!excelSheetNames[0].Substring(0, excelSheetNames[0].Length -1).Equals("Challan Details"))
                {
                    isSheetMatched = false;
                }
                if (!excelSheetNames[1].Substring(0, excelSheetNames[1].Length -1).Equals("Deduction Details"))
                {
                    isSheetMatched = false;
                }
                if (!excelSheetNames[2].Substring(0, excelSheetNames[2].Length - 1).Equals("Instructions"))
                {
                    isSheetMatched = false;
                }
            }
        }
        else
        {
            if (excelSheetNames.Count() == 2)
            {                
                if (!excelSheetNames[0].Substring(0, excelSheetNames[0].Length - 1).Equals("Salary Details"))
                {
                    isSheetMatched = false;
                }
                if (!excelSheetNames[1].Substring(0, excelSheetNames[1].Length - 1).Equals("Instructions"))
                {
                    isSheetMatched = false;
                }
            }
        }

        return isSheetMatched;
    }
    /// <summary>
    /// Leaves errMessage empty when the value passes every check. Otherwise it sets a message made
    /// of the shared header plus the first rule that failed. The checks run in order (length, then
    /// spaces, then characters), so only one reason is ever reported.
    /// </summary>
    private void ValidateAckNo(string stringToValidate, out string errMessage)
    {
        errMessage = string.Empty;
        string errHeader = "15CA Ack.No. entered is not correct.\n";
        // The length range of 12 to 15 is measured on the trimmed value. For example,
        // "ABC123456789" is 12 characters and passes this step.
        if (stringToValidate.Trim().Length < 12 || stringToValidate.Trim().Length > 15)
        {
            errMessage = errHeader + "15CA Ack.No. should be of 12-15 characters.";
            return;
        }
        else if (stringToValidate.Contains(" "))
        {
            errMessage = errHeader + "15CA Ack.No. should not contain blank space(s).";
            return;
        }
        else
        {
            // The character class excludes letters, digits and space. Spaces were already rejected
            // above, so any other character, such as '-' or '/', triggers the alphanumeric
            // message.
            Regex r = new Regex("[^a-zA-Z0-9 ]");
            if (r.IsMatch(stringToValidate.Trim()))
            {
                errMessage  = "15CA Ack.No. should be alphanumeric characters";
                errMessage = errHeader + errMessage;
            }
        }
    }

    /// <summary>
    /// Runs three passes over the salary rows and collects every mismatch into one list. The first
    /// pass checks that rows with the same name and PAN share a serial number. The second checks
    /// that rows with the same serial number share a name and PAN. The third checks name and PAN
    /// against the serial number again, but skips placeholder PANs.
    /// </summary>
    private List<ErrorList> ValidateDuplicateRecords(List<DeductionForm24> deductionForm24List)
    {
        List<ErrorList> errorList = new List<ErrorList>();
        // The whole check is bypassed only when chkCustID is both checked and visible. An
        // unchecked or hidden box lets validation run.
        if (!chkCustID.Checked || !chkCustID.Visible)
        {
            // The early return on an empty list is required, because each pass below reads element
            // [0] as its starting reference.
            if (deductionForm24List.Count == 0) return errorList;
            // headerRow is added to RowNo when a row is shown in a message. A row with RowNo 4 is
            // reported as row 7.
            int headerRow = 3;//row 1 is header, 2 is blank row and data start from 3rd row +1
            // OrderBy and ThenBy are stable sorts. Within one name and PAN pair the rows keep
            // their list order, so the reference row is the earliest of that pair in the input
            // list.
            var list24 = deductionForm24List.OrderBy(item => item.EmployeeName).ThenBy(item=>item.PAN).ToList();
            //no duplicate record with same ser no. and not pan not found
            int firstRow = list24[0].RowNo;
            int firstSerialNo = list24[0].EmployeeSerialNO;
            string firstEmpName = list24[0].EmployeeName;
            string firstPan = list24[0].PAN;
            for (int i = 1; i < list24.Count; i++)
            {
                // A group is a run of consecutive rows with equal name and PAN. Each member after
                // the first is compared to the first row's serial number, not to its neighbour.
                if (firstEmpName == list24[i].EmployeeName && firstPan == list24[i].PAN)
                {
                    if (firstSerialNo != list24[i].EmployeeSerialNO)
                    {
                        // For example, name A with PAN P appears at RowNo 0 with serial 5 and at
                        // RowNo 4 with serial 7. The error is attached to RowNo 4, and the message
                        // cites reference row 3 with serial 5 and row 7 with serial 7.
                        errorList.Add(new ErrorList
                        {
                            RowNo = list24[i].RowNo,
                            ColName = @"Employee Serial No",
                            ColumnID = 2,
                            Description = string.Format("Employee Serial No. Mismatch Found; For Employee : {0} in reference row {1}, " +
                                                        "Serial No. given is '{2}'; In row {3} Serial No. is given as '{4}'"
                                                        , firstEmpName, firstRow + headerRow, firstSerialNo,
                                                        list24[i].RowNo + headerRow, list24[i].EmployeeSerialNO)
                        });
                    }
                }
                else
                {
                    // A new name or PAN starts a new group, so this row becomes the reference for
                    // the rows that follow.
                    firstRow = list24[i].RowNo;
                    firstSerialNo = list24[i].EmployeeSerialNO;
                    firstEmpName = list24[i].EmployeeName;
                    firstPan = list24[i].PAN;
                }
            }
            //Serial no on ascending order check, same employee serial no must have same info
            var deductionForm24OrderedList = deductionForm24List.OrderBy(item => item.EmployeeSerialNO).ToList();
            firstRow = deductionForm24OrderedList[0].RowNo;
            firstSerialNo = deductionForm24OrderedList[0].EmployeeSerialNO;
            firstEmpName = deductionForm24OrderedList[0].EmployeeName;
            firstPan = deductionForm24OrderedList[0].PAN;

            for (int i = 1; i < deductionForm24OrderedList.Count; i++)
            {
                // Name and PAN are tested independently, so one row can produce both a Name error
                // and a PAN error.
                if (firstSerialNo == deductionForm24OrderedList[i].EmployeeSerialNO)
                {                    
                    if (firstEmpName != deductionForm24OrderedList[i].EmployeeName)
                    {
                        errorList.Add(new ErrorList
                        {
                            RowNo = deductionForm24OrderedList[i].RowNo,
                            ColName = @"Name",
                            ColumnID = 4,
                            Description = string.Format("Name Mismatch Found; For Employee ID: {0} in reference row {1}, " +
                                                            ";Name given is '{2}'; In row {3} name is given as '{4}'"
                                                            , firstSerialNo, firstRow + headerRow, firstEmpName,
                                                            deductionForm24OrderedList[i].RowNo + headerRow, deductionForm24OrderedList[i].EmployeeName)

                        });
                    }
                    if (firstPan != deductionForm24OrderedList[i].PAN)
                    {
                        errorList.Add(new ErrorList
                        {
                            RowNo = deductionForm24OrderedList[i].RowNo,
                            ColName = @"PAN",
                            ColumnID = 5,
                            Description = string.Format("PAN Mismatch Found; For Employee Name: '{0}' in reference row {1}, " +
                                                            "PAN given is '{2}'; In row {3} PAN is given as '{4}'"
                                                            , firstEmpName, firstRow + headerRow, firstPan,
                                                            deductionForm24OrderedList[i].RowNo + headerRow, deductionForm24OrderedList[i].PAN)
                        });
                    }
                    
                }
                else
                {
                    // A new serial number resets the reference to this row.
                    firstRow = deductionForm24OrderedList[i].RowNo;
                    firstSerialNo = deductionForm24OrderedList[i].EmployeeSerialNO;
                    firstEmpName = deductionForm24OrderedList[i].EmployeeName;
                    firstPan = deductionForm24OrderedList[i].PAN;
                }
            }

            //Same Name and PAN must have same Employee Serial No, mismatch will be ERROR
            list24 = deductionForm24List
                            .OrderBy(item => item.EmployeeName).ThenBy(item=>item.PAN)                           
                            .ToList();
            firstRow = list24[0].RowNo;
            firstSerialNo = list24[0].EmployeeSerialNO;
            firstEmpName = list24[0].EmployeeName;
            firstPan = list24[0].PAN;
            for (int i = 1; i < list24.Count; i++)
            {
                // When the serial number matches the current reference, the reference still moves
                // to this row (final else). The next row is therefore compared with its nearest
                // preceding row that had an equal serial.
                if (firstSerialNo != list24[i].EmployeeSerialNO)
                {
                    // Placeholder PANs such as PANAPPLIED may be shared by unrelated people, so a
                    // shared name and placeholder PAN is not treated as proof of one person.
                    if (firstPan != "PANAPPLIED" && firstPan != "PANINVALID" && firstPan != "PANNOTAVBL")
                    {
                        // The error fires only when name and PAN both match the reference. Any
                        // other combination resets the reference to the current row.
                        if (firstEmpName == list24[i].EmployeeName && firstPan==list24[i].PAN )
                        {
                            // In this message the reference row is printed as the raw RowNo, while
                            // the current row has headerRow added.
                            errorList.Add(new ErrorList
                            {
                                RowNo = list24[i].RowNo,
                                ColName = @"Employee Serial No.",
                                ColumnID = 2,
                                Description = string.Format("Employee Serial no. Mismatch Found; For Employee Name: {0} " +
                                                            "in reference row {1}, Employee Serial No. given is '{2}'; In row {3} Employee Serial No. is given as '{4}'"
                                                            , firstEmpName, firstRow, firstSerialNo,
                                                            list24[i].RowNo + headerRow, list24[i].EmployeeSerialNO)
                            });
                        }
                        else
                        {
                            firstRow = list24[i].RowNo;
                            firstSerialNo = list24[i].EmployeeSerialNO;
                            firstEmpName = list24[i].EmployeeName;
                            firstPan = list24[i].PAN;
                        }
                    }
                    else
                    {
                        // With a placeholder reference PAN, every row takes over as the reference
                        // in turn, so none of these rows produce errors in this pass.
                        firstRow = list24[i].RowNo;
                        firstSerialNo = list24[i].EmployeeSerialNO;
                        firstEmpName = list24[i].EmployeeName;
                        firstPan = list24[i].PAN;
                    }
                }
                else
                {
                    firstRow = list24[i].RowNo;
                    firstSerialNo = list24[i].EmployeeSerialNO;
                    firstEmpName = list24[i].EmployeeName;
                    firstPan = list24[i].PAN;
                }
            }
        }
        // When the check was bypassed, the list comes back empty rather than null.
        return errorList;
    }

    /// <summary>
    /// Same checks as the salary version; deductor flag IsFENNORIX switches to checking reference
    /// numbers per branch instead of serial numbers.
    /// </summary>
    private List<ErrorList> ValidateDuplicateRecords(List<DeductionForm26> deductionForm26List)
    {
        // Returns an empty, non-null list when chkCustID is checked and visible, or when there are
        // no rows.
        List<ErrorList> errorList = new List<ErrorList>();
        if (!chkCustID.Checked || !chkCustID.Visible)
        {
            if (deductionForm26List.Count == 0) return errorList;
            // When IsFENNORIX is false, the two serial-number passes below run. When it is true,
            // only the branch and CustID check in the else block runs.
            if (!IsFENNORIX)
            {
                int headerRow = 3;//row 1 is header, 2 is blank row and data start from 3rd row +1
                // As in the salary version, the stable sort keeps the earliest listed row of each
                // name and PAN pair as the group reference.
                var list26 = deductionForm26List.OrderBy(item => item.DeducteeName).ThenBy(item => item.PAN).ToList();
                //no duplicate record with same ser no. and not pan not found
                int firstRow = list26[0].RowNo;
                int firstSerialNo = list26[0].DeducteeSerialNo;
                string firstName = list26[0].DeducteeName;
                string firstPan = list26[0].PAN;
                for (int i = 1; i < list26.Count; i++)
                {
                    // Rows in a run with the same deductee name and PAN must all carry the serial
                    // number of the run's first row. Each mismatching row is reported once against
                    // that first row.
                    if (firstName == list26[i].DeducteeName && firstPan == list26[i].PAN)
                    {
                        if (firstSerialNo != list26[i].DeducteeSerialNo)
                        {
                            errorList.Add(new ErrorList
                            {
                                RowNo = list26[i].RowNo,
                                ColName = @"Deductee Serial No",
                                ColumnID = 2,
                                Description = string.Format("Deductee Serial No. Mismatch Found; For Deductee : {0} in reference row {1}, " +
                                                            "Serial No. given is '{2}'; In row {3} Serial No. is given as '{4}'"
                                                            , firstName, firstRow + headerRow, firstSerialNo,
                                                            list26[i].RowNo + headerRow, list26[i].DeducteeSerialNo)
                            });
                        }
                    }
                    else
                    {
                        firstRow = list26[i].RowNo;
                        firstSerialNo = list26[i].DeducteeSerialNo;
                        firstName = list26[i].DeducteeName;
                        firstPan = list26[i].PAN;
                    }
                }


                //Serial no on ascending order check, same employee serial no must have same info
                list26 = deductionForm26List.OrderBy(item => item.DeducteeSerialNo).ToList();
                firstRow = list26[0].RowNo;
                firstSerialNo = list26[0].DeducteeSerialNo;
                firstName = list26[0].DeducteeName;
                firstPan = list26[0].PAN;
                // TransporterString is tracked as part of the reference only in this Form26 pass,
                // so a change of serial must also reset it (see the else branch).
                string firstTransporter = list26[0].TransporterString;
                for (int i = 1; i < list26.Count; i++)
                {
                    if (firstSerialNo == list26[i].DeducteeSerialNo)
                    {
                        if (firstName != list26[i].DeducteeName)
                        {
                            // In the Name, PAN and transporter messages of this pass, the
                            // reference row is printed as the raw RowNo, while the current row has
                            // headerRow added.
                            errorList.Add(new ErrorList
                            {
                                RowNo = list26[i].RowNo,
                                ColName = @"Name",
                                ColumnID = 4,
                                Description = string.Format("Name Mismatch Found; For Deductee ID: {0} in reference row {1}, " +
                                                            "Name given is '{2}'; In row {3} name is given as '{4}'"
                                                            , firstSerialNo, firstRow, firstName,
                                                            list26[i].RowNo + headerRow, list26[i].DeducteeName)

                            });
                        }
                        if (firstPan != list26[i].PAN)
                        {
                            errorList.Add(new ErrorList
                            {
                                RowNo = list26[i].RowNo,
                                ColName = @"PAN",
                                ColumnID = 5,
                                Description = string.Format("PAN Mismatch Found; For Employee Name: '{0}' in reference row {1}, " +
                                                            "PAN given is '{2}'; In row {3} PAN is given as '{4}'"
                                                            , firstName, firstRow, firstPan,
                                                            list26[i].RowNo + headerRow, list26[i].PAN)
                            });
                        }
                        // A row with the same serial number but a different transporter value is
                        // reported under the "Is Transporter" column.
                        if (firstTransporter != list26[i].TransporterString)
                        {
                            errorList.Add(new ErrorList
                            {
                                RowNo = list26[i].RowNo,
                                ColName = @"Is Transporter",
                                ColumnID = 5,
                                Description = string.Format("Is Transporter Mismatch Found; For Employee Name: '{0}' in reference row {1}, " +
                                                            "Is Transporter given is '{2}'; In row {3} Is Transporter is given as '{4}'"
                                                            , firstName, firstRow, firstTransporter,
                                                            list26[i].RowNo + headerRow, list26[i].TransporterString)
                            });
                        }
                    }
                    else
                    {
                        // All four reference fields, including the transporter, move together when
                        // a new serial number starts. Otherwise a stale value would be compared
                        // against the new group.
                        firstRow = list26[i].RowNo;
                        firstSerialNo = list26[i].DeducteeSerialNo;
                        firstName = list26[i].DeducteeName;
                        firstPan = list26[i].PAN;
                        firstTransporter = list26[i].TransporterString;
                    }
                }
            }
            else
            {
                // The reference-number check sorts rows by BranchID and then CustID, so every row
                // sharing a branch and reference number sits in one run. The first row of a run is
                // the reference.
                int firstBranchId = 0;
                string firstCustId = "";               
                string firstDeductee = "";
                string firstPan = "";
                int counter = 0;
                // ToList materialises the sorted sequence once, before iteration starts.
                foreach (DeductionForm26 deduction in deductionForm26List.OrderBy(item => item.BranchID).ThenBy(item => item.CustID).ToList())
                {
                    // The first row seeds the reference. It is then compared with itself below,
                    // which can never add an error because every field is equal.
                    if (counter == 0)
                    {
                        firstBranchId = deduction.BranchID;
                        firstCustId = deduction.CustID;
                        firstDeductee = deduction.DeducteeName;
                        firstPan = deduction.PAN;
                    }
                    // Every row after the first in a branch and CustID run is reported as a
                    // duplicate reference number. Reported rows are RowNo + 1, not RowNo +
                    // headerRow. For example, branch 2 with CustID "C1" at RowNo 10 and 15 adds an
                    // error for row 16.
                    if (counter > 0 && firstBranchId == deduction.BranchID && firstCustId == deduction.CustID)
                    {
                        //duplicate reference number found
                        errorList.Add(new ErrorList
                        {
                            RowNo = deduction.RowNo + 1,
                            ColName = @"Customer ID (Reference No)",
                            ColumnID = 4,
                            Description = string.Format("Duplicate Reference Number :{0} in row {1}, already exist for Deductee :'{2}' and PAN :'{3}'",
                                                        firstCustId, (deduction.RowNo + 1), firstDeductee, firstPan)
                        });
                    }
                    // Beyond the duplicate error, a second error is added when the duplicate also
                    // names different people. For the counter == 0 row this condition is true, but
                    // no field differs.
                    if (firstBranchId == deduction.BranchID && firstCustId == deduction.CustID)
                    {                        
                        // When the current row has a placeholder PAN, the PAN cannot identify the
                        // person, so the deductee name must match as well as the PAN.
                        if (deduction.PAN == "PANNOTAVBL" || deduction.PAN == "PANINVALID" || deduction.PAN == "PANAPPLIED")
                        {
                            if (firstDeductee != deduction.DeducteeName || firstPan != deduction.PAN)
                            {
                                errorList.Add(new ErrorList
                                {
                                    RowNo = deduction.RowNo + 1,
                                    ColName = @"Customer ID (Reference No)",
                                    ColumnID = 4,
                                    Description = string.Format("Reference Number :{0} in row {1}, already exist for Deductee :'{2}' and PAN :'{3}'",
                                                                firstCustId, (deduction.RowNo + 1), firstDeductee, firstPan)
                                });
                            }
                        }
                        else
                        {
                            // With a real PAN, only the PAN is compared, under ColumnID 5.
                            // Continuing the example, a different PAN on RowNo 15 adds a second
                            // error for row 16 after the duplicate error.
                            if (firstPan != deduction.PAN)
                            {
                                errorList.Add(new ErrorList
                                {
                                    RowNo = deduction.RowNo + 1,
                                    ColName = @"Customer ID (Reference No)",
                                    ColumnID = 5,
                                    Description = string.Format("Reference Number :{0} in row {1}, already exist for Deductee :'{2}' and PAN :'{3}'",
                                                                firstCustId, (deduction.RowNo + 1), firstDeductee, firstPan)
                                });
                            }
                        }
                    }
                    else
                    {
                        // A new branch or CustID starts a new run, and this row becomes its
                        // reference.
                        firstBranchId = deduction.BranchID;
                        firstCustId = deduction.CustID;
                        firstDeductee = deduction.DeducteeName;
                        firstPan = deduction.PAN;
                    }
                    // counter only separates the first row from later ones. It is what stops the
                    // seed row from being reported as its own duplicate.
                    counter += 1;
                }

            }
        }

        // Errors are returned in the order the passes found them, not sorted by row.
        return errorList;
    }


    /// <summary>
    /// Same structure as the Form26 overload, but without the transporter comparison. When
    /// IsFENNORIX is false, it checks name and PAN against serial number and serial number against
    /// name and PAN. When it is true, it checks duplicate reference numbers per branch.
    /// </summary>
    private List<ErrorList> ValidateDuplicateRecords(List<DeductionForm27> deductionForm27List)
    {
        List<ErrorList> errorList = new List<ErrorList>();
        if (!chkCustID.Checked || !chkCustID.Visible)
        {
            // The empty-list return protects the [0] reads that seed each pass.
            if (deductionForm27List.Count == 0) return errorList;
            if (!IsFENNORIX)
            {
                int headerRow = 3;//row 1 is header, 2 is blank row and data start from 3rd row +1
                // The stable sort groups rows by deductee name and PAN, with the earliest listed
                // row of each pair first.
                var list27 = deductionForm27List.OrderBy(item => item.DeducteeName).ThenBy(item => item.PAN).ToList();
                //no duplicate record with same ser no. and not pan not found
                int firstRow = list27[0].RowNo;
                int firstSerialNo = list27[0].DeducteeSerialNo;
                string firstName = list27[0].DeducteeName;
                string firstPan = list27[0].PAN;
                for (int i = 1; i < list27.Count; i++)
                {
                    // Each later row in a name and PAN run is compared with the run's first serial
                    // number. Here the reference row is printed as the raw RowNo, while the
                    // current row has headerRow added.
                    if (firstName == list27[i].DeducteeName && firstPan == list27[i].PAN)
                    {
                        if (firstSerialNo != list27[i].DeducteeSerialNo)
                        {
                            errorList.Add(new ErrorList
                            {
                                RowNo = list27[i].RowNo,
                                ColName = @"Deductee Serial No",
                                ColumnID = 2,
                                Description = string.Format("Deductee Serial No. Mismatch Found; For Deductee : {0} in reference row {1}, " +
                                                            "Serial No. given is '{2}'; In row {3} Serial No. is given as '{4}'"
                                                            , firstName, firstRow, firstSerialNo,
                                                            list27[i].RowNo + headerRow, list27[i].DeducteeSerialNo)
                            });
                        }
                    }
                    else
                    {
                        // A different name or PAN moves the reference to this row.
                        firstRow = list27[i].RowNo;
                        firstSerialNo = list27[i].DeducteeSerialNo;
                        firstName = list27[i].DeducteeName;
                        firstPan = list27[i].PAN;
                    }
                }


                //Serial no on ascending order check, same employee serial no must have same info
                list27 = deductionForm27List.OrderBy(item => item.DeducteeSerialNo).ToList();
                firstRow = list27[0].RowNo;
                firstSerialNo = list27[0].DeducteeSerialNo;
                firstName = list27[0].DeducteeName;
                firstPan = list27[0].PAN;
                for (int i = 1; i < list27.Count; i++)
                {
                    if (firstSerialNo == list27[i].DeducteeSerialNo)
                    {
                        if (firstName != list27[i].DeducteeName)
                        {
                            errorList.Add(new ErrorList
                            {
                                RowNo = list27[i].RowNo,
                                ColName = @"Name",
                                ColumnID = 4,
                                Description = string.Format("Name Mismatch Found; For Deductee ID: {0} in reference row {1}, " +
                                                            "Name given is '{2}'; In row {3} name is given as '{4}'"
                                                            , firstSerialNo, firstRow, firstName,
                                                            list27[i].RowNo + headerRow, list27[i].DeducteeName)

                            });
                        }
                        if (firstPan != list27[i].PAN)
                        {
                            errorList.Add(new ErrorList
                            {
                                RowNo = list27[i].RowNo,
                                ColName = @"PAN",
                                ColumnID = 5,
                                Description = string.Format("PAN Mismatch Found; For Deductee Name: '{0}' in reference row {1}, " +
                                                            "PAN given is '{2}'; In row {3} PAN is given as '{4}'"
                                                            , firstName, firstRow, firstPan,
                                                            list27[i].RowNo + headerRow, list27[i].PAN)
                            });
                        }
                    }
                    else
                    {
                        // A new serial number resets all reference fields together.
                        firstRow = list27[i].RowNo;
                        firstSerialNo = list27[i].DeducteeSerialNo;
                        firstName = list27[i].DeducteeName;
                        firstPan = list27[i].PAN;
                    }
                }
            }
            else
            {
                // Rows are sorted by BranchID and then CustID. Each run of equal pairs is compared
                // with its first row, and row numbers are reported as RowNo + 1.
                int firstBranchId = 0;
                string firstCustId = "";
                string firstDeductee = "";
                string firstPan = "";
                int counter = 0;
                foreach (DeductionForm27 deduction in deductionForm27List.OrderBy(item => item.BranchID).ThenBy(item => item.CustID).ToList())
                {
                    // Seeding from the first row makes it the reference. Its comparison with
                    // itself adds nothing because every field is equal.
                    if (counter == 0)
                    {
                        firstBranchId = deduction.BranchID;
                        firstCustId = deduction.CustID;
                        firstDeductee = deduction.DeducteeName;
                        firstPan = deduction.PAN;
                    }
                    // Each later row in the same branch and reference-number run raises a
                    // duplicate error that names the reference row's deductee and PAN.
                    if (counter > 0 && firstBranchId == deduction.BranchID && firstCustId == deduction.CustID)
                    {
                        //duplicate reference number found
                        errorList.Add(new ErrorList
                        {
                            RowNo = deduction.RowNo + 1,
                            ColName = @"Customer ID (Reference No)",
                            ColumnID = 4,
                            Description = string.Format("Duplicate Reference Number :{0} in row {1}, already exist for Deductee :'{2}' and PAN :'{3}'",
                                                        firstCustId, (deduction.RowNo + 1), firstDeductee, firstPan)
                        });
                    }
                    if (firstBranchId == deduction.BranchID && firstCustId == deduction.CustID)
                    {
                        // For a placeholder PAN the name must also match. For a real PAN only the
                        // PAN is compared. Either mismatch adds a second error on top of the
                        // duplicate error.
                        if (deduction.PAN == "PANNOTAVBL" || deduction.PAN == "PANINVALID" || deduction.PAN == "PANAPPLIED")
                        {
                            if (firstDeductee != deduction.DeducteeName || firstPan != deduction.PAN)
                            {
                                errorList.Add(new ErrorList
                                {
                                    RowNo = deduction.RowNo + 1,
                                    ColName = @"Customer ID (Reference No)",
                                    ColumnID = 4,
                                    Description = string.Format("Reference Number :{0} in row {1}, already exist for Deductee :'{2}' and PAN :'{3}'",
                                                                firstCustId, (deduction.RowNo + 1), firstDeductee, firstPan)
                                });
                            }
                        }
                        else
                        {
                            if (firstPan != deduction.PAN)
                            {
                                errorList.Add(new ErrorList
                                {
                                    RowNo = deduction.RowNo + 1,
                                    ColName = @"Customer ID (Reference No)",
                                    ColumnID = 5,
                                    Description = string.Format("Reference Number :{0} in row {1}, already exist for Deductee :'{2}' and PAN :'{3}'",
                                                                firstCustId, (deduction.RowNo + 1), firstDeductee, firstPan)
                                });
                            }
                        }
                    }
                    else
                    {
                        // A new branch or CustID starts a new reference run.
                        firstBranchId = deduction.BranchID;
                        firstCustId = deduction.CustID;
                        firstDeductee = deduction.DeducteeName;
                        firstPan = deduction.PAN;
                    }
                    // counter grows once per row and is only used to tell the seed row apart from
                    // later rows.
                    counter += 1;
                }
            }            
        }

        // The returned list may hold several entries for the same row, one for each rule it
        // breaks.
        return errorList;
    }

    #endregion
}
