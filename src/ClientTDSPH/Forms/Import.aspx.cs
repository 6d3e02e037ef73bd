    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Excel;
    using Jalsano.Framework;
    using Jalsano.TDS.BusinessObjects;

    /// <summary>
    /// The class Import
    /// </summary>
    public partial class Import : BasePage
    {
        /// <summary>
        /// The pan Ref
        /// </summary>
        private string panRef = "";

        /// <summary>
        ///  THe filepath on which Import will be done
        /// </summary>
        private string filePath = "";


        /// <summary>
        ///  The BRIMP path where BRIMP file has to come
        /// </summary>
        private string brimpPath = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="Import" /> class
        /// </summary>
        public Import()
        {
        }

        /// <summary>
        /// The validate Duplicate Records
        /// </summary>
        /// <param name="listOfSalary">The list Of Salary</param>
        /// <returns>Duplicate Records List</returns>
        private List<ErrorList> ValidateDuplicateRecords(List<ImportExportSalary> listOfSalary)
        {
            List<ErrorList> errorList = new List<ErrorList>();

            // An empty list returns no errors; the index-zero reads below need at least one item.
            if (listOfSalary.Count == 0)
            {
                return errorList;
            }
            // Row numbers in the messages are offset by this many header rows so they match the
            // spreadsheet row the user sees. For example, RowNo 3 is reported as row 7.
            int headerRow = 4;

            // Sorting by name and then PAN groups every row of one employee next to each other, so
            // a single pass comparing each row with the first row of its group finds every serial
            // or reference mismatch. An unsorted list would split a group and start a new
            // reference too early.
            List<ImportExportSalary> listOfSalarySorted = listOfSalary.OrderBy(item => item.employee.DeducteeName).ThenBy(item => item.employee.PAN).ToList();

            // The first row of each group is the reference row; later rows in the same group are
            // compared against these saved values.
            int rowNo = listOfSalarySorted[0].employee.RowNo;
            int serialNo = listOfSalarySorted[0].employee.SerialNumber;
            string custID = string.Empty;
            if (this.chkCustID.Checked)
            {
                custID = listOfSalarySorted[0].employee.ReferenceNumber;
            }

            string name = listOfSalarySorted[0].employee.DeducteeName;
            string pan = listOfSalarySorted[0].employee.PAN;
            for (int i = 1; i < listOfSalarySorted.Count; i++)
            {
                if (name == listOfSalarySorted[i].employee.DeducteeName && pan == listOfSalarySorted[i].employee.PAN)
                {
                    // Only one identifier is checked per import: the serial number when the
                    // reference option is off, the reference number when it is on.
                    if (!this.chkCustID.Checked)
                    {
                        if (serialNo != listOfSalarySorted[i].employee.SerialNumber)
                        {
                            // Serial No mismatch
                            errorList.Add(new ErrorList { RowNo = listOfSalarySorted[i].employee.RowNo, ColName = "Employee Serial No", ColumnID = 1,
                                                          Description = string.Format("Employee Serial No. Mismatch Found; For Employee : {0} in reference row {1}, Serial No. given is '{2}'; In row {3} Serial No. is given as '{4}'", name, rowNo + headerRow, serialNo, listOfSalarySorted[i].employee.RowNo  + headerRow, listOfSalarySorted[i].employee.SerialNumber) });
                        }
                    }
                    else
                    {
                        if (custID != listOfSalarySorted[i].employee.ReferenceNumber)
                        {
                            // Custome ID mismatch
                            errorList.Add(new ErrorList { RowNo = listOfSalarySorted[i].employee.RowNo, ColName = "Employee Reference No", ColumnID = 1,
                                                          Description = string.Format("Employee Reference No. Mismatch Found; For Employee : {0} in reference row {1}, Serial No. given is '{2}'; In row {3} Reference No. is given as '{4}'", name, rowNo + headerRow, custID, listOfSalarySorted[i].employee.RowNo + headerRow, listOfSalarySorted[i].employee.ReferenceNumber) });
                        }
                    }
                }
                else
                {
                    // A new name and PAN pair starts a new group, so the saved reference values
                    // move to this row.
                    rowNo = listOfSalarySorted[i].employee.RowNo;
                    serialNo = listOfSalarySorted[i].employee.SerialNumber;
                    if (this.chkCustID.Checked)
                    {
                        custID = listOfSalarySorted[i].employee.ReferenceNumber;
                    }

                    name = listOfSalarySorted[i].employee.DeducteeName;
                    pan = listOfSalarySorted[i].employee.PAN;
                }
            }

            // First levl Sorting
            listOfSalarySorted = listOfSalary.OrderBy(item => this.chkCustID.Checked ? item.employee.ReferenceNumber : string.Empty).ThenBy(item => item.employee.SerialNumber).ToList();

            // Resetting to default value
            rowNo = listOfSalarySorted[0].employee.RowNo;
            if (this.chkCustID.Checked)
            {
                custID = listOfSalarySorted[0].employee.ReferenceNumber;
            }

            serialNo = listOfSalarySorted[0].employee.SerialNumber;
            name = listOfSalarySorted[0].employee.DeducteeName;
            pan = listOfSalarySorted[0].employee.PAN;

            for (int i = 1; i < listOfSalarySorted.Count; i++)
            {
                // With the reference option on, groups are keyed by reference number instead of
                // serial number, and rows are ordered by reference number first.
                if (!this.chkCustID.Checked)
                {
                    if (serialNo == listOfSalarySorted[i].employee.SerialNumber)
                    {
                        // The name and PAN checks are independent, so one row can produce two
                        // errors.
                        if (name != listOfSalarySorted[i].employee.DeducteeName)
                        {
                            // Name Mismatch
                            errorList.Add(new ErrorList { RowNo = listOfSalarySorted[i].employee.RowNo, ColName = "Employee Name", ColumnID = 3, 
                                                          Description = string.Format("Name Mismatch Found; For Serial No: {0} in reference row {1}, Name given is '{2}'; In row {3} name is given as '{4}'", serialNo, rowNo + headerRow, name, listOfSalarySorted[i].employee.RowNo + headerRow, listOfSalarySorted[i].employee.DeducteeName) });
                        }

                        if (pan != listOfSalarySorted[i].employee.PAN)
                        {
                            // PAN mismatch
                            errorList.Add(new ErrorList { RowNo = listOfSalarySorted[i].employee.RowNo, ColName = "PAN", ColumnID = 4,
                                                          Description = string.Format("PAN Mismatch Found; For Employee Name: '{0}' in reference row {1}, PAN given is '{2}'; In row {3} PAN is given as '{4}'", name, rowNo + headerRow, pan, listOfSalarySorted[i].employee.RowNo  + headerRow, listOfSalarySorted[i].employee.PAN) });
                        }
                    }
                    else
                    {
                        // A different serial starts a new group. Every reference value is replaced
                        // so later messages quote this row.
                        rowNo = listOfSalarySorted[i].employee.RowNo;
                        serialNo = listOfSalarySorted[i].employee.SerialNumber;
                        name = listOfSalarySorted[i].employee.DeducteeName;
                        pan = listOfSalarySorted[i].employee.PAN;
                    }
                }
                else
                {
                    if (custID == listOfSalarySorted[i].employee.ReferenceNumber)
                    {
                        if (name != listOfSalarySorted[i].employee.DeducteeName)
                        {
                            // Name Mismatch
                            errorList.Add(new ErrorList { RowNo = listOfSalarySorted[i].employee.RowNo, ColName = "Employee Name", ColumnID = 3, 
                                                          Description = string.Format("Name Mismatch Found; For Serial No: {0} in reference row {1}, Name given is '{2}'; In row {3} name is given as '{4}'", custID, rowNo + headerRow, name, listOfSalarySorted[i].employee.RowNo + headerRow, listOfSalarySorted[i].employee.DeducteeName) });
                        }

                        if (pan != listOfSalarySorted[i].employee.PAN)
                        {
                            // PAN mismatch
                            errorList.Add(new ErrorList { RowNo = listOfSalarySorted[i].employee.RowNo, ColName = "PAN", ColumnID = 4, 
                                                          Description = string.Format("PAN Mismatch Found; For Employee Name: '{0}' in reference row {1}, PAN given is '{2}'; In row {3} PAN is given as '{4}'", name, rowNo + headerRow, pan, listOfSalarySorted[i].employee.RowNo + headerRow, listOfSalarySorted[i].employee.PAN) });
                        }
                    }
                    else
                    {
                        rowNo = listOfSalarySorted[i].employee.RowNo;
                        serialNo = listOfSalarySorted[i].employee.SerialNumber;
                        // This branch runs only when the option is checked, so the condition is
                        // always true here.
                        if (this.chkCustID.Checked)
                        {
                            custID = listOfSalarySorted[i].employee.ReferenceNumber;
                        }

                        name = listOfSalarySorted[i].employee.DeducteeName;
                        pan = listOfSalarySorted[i].employee.PAN;
                    }
                }
            }

            // Errors from both passes are returned together, first-pass errors first. A row can
            // appear more than once.
            return errorList;
        }

        #region ValidationFunctions

        ///////////////// Validation Methods ///////////////////////////

        /// <summary>
        /// creates the error 
        /// </summary>
        /// <param name="rowID">row id of excel sheet</param>
        /// <param name="columnID">column id of excel sheet</param>
        /// <param name="columnName">column name of excel sheet</param>
        /// <param name="description">description of error</param>
        /// <returns>error</returns>
        private ErrorList CreateError(int rowID, int columnID, string columnName, string description)
        {
            ErrorList errorInfo = new ErrorList();
            errorInfo.RowNo = rowID;
            errorInfo.ColumnID = columnID;
            errorInfo.ColName = columnName;
            errorInfo.Description = description;

            return errorInfo;
        }

        /// <summary>
        /// Creates the folder
        /// </summary>
        /// <param name="filePath">The file path.</param>
        private void CreateFolder(string filePath)
        {
            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }
        }

        /// <summary>
        /// Validates the email.
        /// </summary>
        /// <param name="emailCheck">The email check.</param>
        /// <returns>is valid email or not</returns>
        private bool ValidateEmail(string emailCheck)
        {
            // Accepts a local part of letters, digits, underscore, hyphen and dot. The domain can
            // be dotted labels followed by a 2 to 4 letter ending, or a bracketed dotted numeric
            // address.
            Regex r = new Regex(@"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$");
            return r.IsMatch(emailCheck);
        }

        public bool ValidateDelimiter(string value)
        {
            // A value containing '^' is rejected, since that character is reserved as a delimiter.
            int index = value.IndexOf('^');

            return index == -1;
        }

        /// <summary>
        /// function for checking the pan case issue and also for duplicate pan validation
        /// </summary>
        /// <param name="panNumber">stores pan number value for validaton</param>
        /// <returns> contains empty value if all conditions are satisfied else the message string </returns>
        private string ValidatePAN(string panNumber)
        {
            string retMessage = string.Empty;
            string fourthChar = string.Empty;
            string errHeader="PAN entered is not correct.\n";

            // The length is checked on the trimmed value, so padded input can still reach the
            // space check below.
            if (panNumber.Trim().Length != 10)
            {
                return errHeader + "PAN should be of 10 characters.";
            }

            if (panNumber.Contains(" "))
            {
                return errHeader + "PAN should not contain blank space(s).";
            }

            // The pattern is not anchored, but with exactly ten characters and no spaces it has to
            // cover the whole value.
            Regex r = new Regex("[A-Za-z]{5}\\d{4}[A-Za-z]{1}");
            if (!r.IsMatch(panNumber))
            {
                retMessage = "Check for First 5 characters to be alphabets, characters in position from 6 to 9 should be numbers and 10th character should be alphabet";
            }

            // The fourth character is checked even when the pattern check fails, so both messages
            // can be combined into one result.
            fourthChar = panNumber.Substring(3, 1);

            if (fourthChar.ToUpper() != "P" && fourthChar.ToUpper() != "H" && fourthChar.ToUpper() != "C" && fourthChar.ToUpper() != "J" && fourthChar.ToUpper() != "F" && fourthChar.ToUpper() != "A" && fourthChar.ToUpper() != "T" && fourthChar.ToUpper() != "B" && fourthChar.ToUpper() != "L" && fourthChar.ToUpper() != "G")
            {
                retMessage += @"Fourth character of PAN should be either one of these
                                P - Personal/Individual
                                H - HUF
                                C - Company
                                J - Artificial Judicial Person
                                F - Firms
                                A - Association of People
                                T - Trusts
                                B - Body of Individual
                                L - Local Authority
                                G - Government";
            }

            // The header is added only when at least one rule failed, so an empty string means the
            // PAN passed.
            if (!string.IsNullOrEmpty(retMessage))
            {
                retMessage = errHeader + retMessage;
            }

            return retMessage;
        }

        /// <summary>
        /// To verify whether string entered in it is confined to the specified length, trims and checks for empty, returns true if satisfied
        /// </summary>
        /// <param name="stringToCheck">string to be processed</param>
        /// <param name="length">max length of string</param>
        /// <param name="isMandatory">flag which stores whether string value is mandatory</param>
        /// <param name="description">description of error if any</param>
        /// <returns>true if string length satisfies, else false</returns>
        private bool ValidateLength(string stringToCheck, int length, bool isMandatory, out string description)
        {
            // Both checks use the trimmed length, so whitespace-only text counts as empty and
            // surrounding spaces do not count toward the limit.
            if (isMandatory && stringToCheck.Trim().Length == 0)
            {
                description = "Field cannot be empty";
                return false;
            }

            if (stringToCheck.Trim().Length > length)
            {
                // The message says "less than", but a trimmed length exactly equal to the limit
                // passes.
                description = string.Format("Length should be less than {0} characters", length);
                return false;
            }
            description = "";
            return true;
        }

        /// <summary>
        /// used for address1 validation
        /// </summary>
        /// <param name="valueToCheck">value to be checked</param>
        /// <param name="caption">caption of user entered value</param>
        /// <returns>true if succeeds else false</returns>
        private bool ValidateLength(string valueToCheck, string caption)
        {
            bool isValid = true;

            // The limit applies only when the caption is exactly "Address"; any other caption
            // always passes.
            if (caption == "Address" && valueToCheck.Trim().Length > 25)
            {
                isValid = false;
            }

           return isValid;
        }

        /// <summary>
        /// To validate Phone number.
        /// </summary>
        /// <param name="strNumber">number to be checked.</param>
        /// <returns>returns true if validation succeeds else false</returns>
        private bool ValidatePhoneNumber(string strNumber)
        {
            // Only ASCII digits are allowed. An empty string has nothing to match, so it passes.
            Regex objNotIntPattern = new Regex("[^0-9]");
            return !objNotIntPattern.IsMatch(strNumber);
        }

        /// <summary>
        /// Validates that the value is a positive whole number.
        /// </summary>
        /// <param name="numberToCheck">number to be checked</param>
        /// <returns>true if number is valid else false</returns>
        private bool ValidateNumber(string numberToCheck)
        {
            ulong convertedNumber = 0;
            // ulong parsing rejects signs other than a leading plus, decimals and grouping
            // separators. Zero parses but is rejected below, so only values of 1 or more pass.
            if (ulong.TryParse(numberToCheck.Trim(), out convertedNumber))
            {
                if (convertedNumber > 0)
                {
                    return true;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Validates the decimal number.
        /// </summary>
        /// <param name="decimalNumber">The decimal number.</param>
        /// <returns>returns true if validation succeeds else false.</returns>
        private bool ValidateDecimalNumber(string decimalNumber)
        {
            double convertedNumber;
            bool returnValue = false;
            if (double.TryParse(decimalNumber, out convertedNumber))
            {
                // The range is 0 inclusive to 100000000000 exclusive. Parsing uses the current
                // culture, so separators depend on the server locale.
                if (convertedNumber < 100000000000 && convertedNumber >= 0)
                {
                    returnValue = true;
                }
                else
                {
                    returnValue = false;
                }
            }
            else
            {
                returnValue = false;
            }

           return returnValue;
        }

        /// <summary>
        /// Validates the decimal number.
        /// </summary>
        /// <param name="decimalNumber">The decimal number.</param>
        /// <param name="allowNegative">Allow negative amount.</param>
        /// <returns>returns true if validation succeeds else false.</returns>
        private bool ValidateDecimalNumber(string decimalNumber, bool allowNegative)
        {
            double convertedNumber;
            bool returnValue = false;
            if (double.TryParse(decimalNumber, out convertedNumber))
            {
                // With negatives allowed only the upper bound applies; for example, -5 passes here
                // and fails the other overload.
                if (allowNegative)
                {
                    if (convertedNumber < 100000000000)
                    {
                        returnValue = true;
                    }
                    else
                    {
                        returnValue = false;
                    }
                }
                else if (convertedNumber < 100000000000 && convertedNumber >= 0)
                {
                    returnValue = true;
                }
                else
                {
                    returnValue = false;
                }
            }
            else
            {
                returnValue = false;
            }

            return returnValue;
        }

        /// <summary>
        /// Validates the decimal number.
        /// </summary>
        /// <param name="decimalNumber">The decimal number.</param>
        /// <returns>returns true if validation succeeds else false.</returns>
        private bool ValidateDecimalHundredCroreNo(string decimalNumber)
        {
            double convertedNumber;
            bool returnValue = false;
            if (double.TryParse(decimalNumber, out convertedNumber))
            {
                // The accepted range is 0 to 999999999 inclusive.
                if (convertedNumber <= 999999999 && convertedNumber >= 0)
                {
                    returnValue = true;
                }
                else
                {
                    returnValue = false;
                }
            }
            else
            {
                returnValue = false;
            }

            return returnValue;
        }

        /// <summary>
        /// To validate string values.
        /// </summary>
        /// <param name="stringToCheck">string to be processed</param>
        /// <returns>return true if string is alpha numeric else false</returns>
        private bool ValidateAlphaNumeric(string stringToCheck)
        {
            Regex objNotIntPattern = new Regex("[^a-zA-Z0-9 ]"); //regex to check for alpha  numeric characters
            return !objNotIntPattern.IsMatch(stringToCheck);
        }

        /// <summary>
        /// function ValidateCertificateNo
        /// To check whether provided value is alpha numeric and fixed length
        /// </summary>
        /// <param name="stringToCheck">string to check</param>        
        /// <returns>return true if valid else false</returns>
        private bool ValidateCertificateNo(string stringToCheck)
        {
            ////certificate no is 10 digit alphanumeric, 

            if (stringToCheck.Trim().Length != 10)
            {
                return false;
            }

            // The pattern follows the length check, so it must match all ten trimmed characters,
            // for example four digits, two letters, three digits and one letter. The untrimmed
            // string is matched, so padding around a valid value still passes.
            Regex r = new Regex(@"\d{4}[A-Za-z]{2}\d{3}[A-Za-z]{1}"); //regex to check alpha numeric characters with correct format
            if (!r.IsMatch(stringToCheck))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// function ValidateFormat
        /// To check whether provided  is dateTime format gain or not
        /// </summary>
        /// <param name="dateToValidate">string to check</param>        
        /// <returns>return true if valid else false</returns>
        private bool ValidateDate(string dateToValidate)
        {
            DateTime outDate;
            // Parsing uses the current culture, so the same text can pass or fail depending on the
            // server locale.
            if (DateTime.TryParse(dateToValidate, out outDate))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// function ValidateFormat
        /// To check whether provided date is earlier than the current date
        /// </summary>
        /// <param name="dateToValidate">string to check</param>        
        /// <returns>return true if valid else false</returns>
        private bool ValidateDate(string dateToValidate, bool currentFinancialYear, bool fromDate)
        {
            DateTime sdate = new DateTime(Common.ConvertToInt(hdnFinYear.Value), 4, 1);
            DateTime edate = DateTime.Now;
            // Convert.ToDateTime throws on unparseable text, so callers should check the format
            // first.
            DateTime date2 = Convert.ToDateTime(dateToValidate);

            // True only for dates strictly before the current moment.
            if (date2 < edate)
            {

                return true;
            }

            return false;
        }

        /// <summary>
        /// function ValidateFormat
        /// To check whether provided date lies within the financial year
        /// </summary>
        /// <param name="dateToValidate">string to check</param>        
        /// <returns>return true if valid else false</returns>
        private bool ValidateDate(string dateToValidate, bool currentFinancialYear)
        {
            // The financial year runs from 1 April of the stored year to 31 March of the next. For
            // example, year 2015 covers 1 Apr 2015 to 31 Mar 2016.
            DateTime sdate = new DateTime(Common.ConvertToInt(hdnFinYear.Value), 4, 1);
            // The end bound is midnight on 31 March, so a value later that same day falls outside
            // the range.
            DateTime edate = new DateTime(Common.ConvertToInt(hdnFinYear.Value) + 1, 3, 31);
            DateTime date2 = Convert.ToDateTime(dateToValidate);

            if (date2 >= sdate && date2 <= edate)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// function ValidateFormat
        /// To check whether provided  is dateTime format given is correct for Quarter
        /// </summary>
        /// <param name="dateToValidate">string to check</param>        
        /// <returns>return true if valid else false</returns>
        private bool ValidateDateQuarter(string dateToValidate)
        {
            DateTime orderDate = Convert.ToDateTime(dateToValidate);

            // Both quarter bounds are inclusive.
            if (orderDate <= EndDateOfQuarter && orderDate >= startDateOfQuarter)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Validates the date of tax deduction for Quarter
        /// </summary>
        /// <param name="dateToValidate">The date to validate.</param>
        /// <returns>return true if valid else false</returns>
        protected bool ValidateTaxDedDateQuarter(string dateToValidate)
        {
            DateTime orderDate = Convert.ToDateTime(dateToValidate);

            // True only for dates strictly before the quarter start.
            if (orderDate < this.startDateOfQuarter)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Validates the date of tax deposit
        /// </summary>
        /// <param name="dateToValidate">The date to validate.</param>
        /// <returns>return true if valid else false</returns>
        protected bool ValidateCreditedDateQuarter(string dateToValidate)
        {
            DateTime orderDate = Convert.ToDateTime(dateToValidate);

            // True only for dates strictly after the quarter end.
            if (orderDate > this.EndDateOfQuarter)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// function method for the employee employment from date and to date are correct or not
        /// </summary>
        /// <param name="employmentFrom">employmentFrom date</param>
        /// <param name="employmentTo">employmentTo date</param>
        /// <returns>false or true based on the conditions</returns>
        private bool ValidateDate(string employmentFrom, string employmentTo)
        {
            // An end date equal to the start date is accepted.
            if (Convert.ToDateTime(employmentTo) >= Convert.ToDateTime(employmentFrom))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// To validate whether the entered stringToValidate is valid for 15G/15H or not
        /// </summary>        
        /// <param name="strToValidate">The string to validate.</param>
        /// <returns>returns true if does not format</returns>
        private bool ValidationFor15Gor15H(string strToValidate)
        {
            bool functionReturnValue = false;
            if (strToValidate.Length == 10)
            {
                // The prefix is case-sensitive, so only an upper-case G or H passes.
                if ((strToValidate.Substring(0, 1) == "G") || (strToValidate.Substring(0, 1) == "H"))
                {
                    // The nine remaining characters must form a number of at least 1, so all zeros
                    // fail.
                    if (ValidateNumber(strToValidate.Substring(1, 9)))
                    {
                        functionReturnValue = true;
                    }
                    else
                    {
                        functionReturnValue = false;
                    }
                }
                else
                {
                    functionReturnValue = false;
                }
            }
            else
            {
                functionReturnValue = false;
            }

            return functionReturnValue;
        }
        #endregion ValidationFunctions

        /// <summary>
        /// Updates the Error file link and makes hyper link visible
        /// </summary>
        /// <param name="errorFilePath">Error file path</param>
        private void UpdateErrorLink(string errorFilePath)
        {
            int branchID = SessionHelper.Current.SelectedBranchID;
            int fYear = Common.ConvertToInt(SessionHelper.Current.FinYear);
            // Builds a label such as 2015-16 from the year and the last two digits of the next
            // year. The link path must use this same form.
            string financialYear = Common.ConvertToString(fYear) + "-" + Common.ConvertToString(fYear + 1).Substring(2);
            // The link is shown only when Errors.xml exists, but it points to ErrorList.html in
            // the branch folder.
            if (File.Exists(errorFilePath + "\\" + "Errors.xml"))
            {
                hlnkOpenErrors.Visible = true;
                hlnkOpenErrors.Text = "View Error(s)";
                hlnkOpenErrors.NavigateUrl = @"~\UserFiles\" + financialYear + "\\" + branchID + @"\ExcelImport\ErrorList.html";
            }
            else
            {
                hlnkOpenErrors.Visible = false;
                hlnkOpenErrors.Text = string.Empty;
                hlnkOpenErrors.NavigateUrl = string.Empty;
            }
        }

        /// <summary>
        /// deletes the error file
        /// </summary>
        /// <param name="errorFilePath">folder holding the error files</param>
        private void DeleteErrorFile(string errorFilePath)
        {
            string folderPath = string.Empty;
            folderPath = errorFilePath;
            if (Directory.Exists(folderPath))
            {
                string[] fileList = Directory.GetFiles(folderPath);
                FileInfo info;
                foreach (string fileName in fileList)
                {
                    try
                    {
                        info = new FileInfo(fileName);
                        // Only .html and .xml files are removed; other files in the folder are
                        // kept.
                        if (info.Extension == ".html" || info.Extension == ".xml")
                        {
                            // A read-only file would make File.Delete throw, so the flag is
                            // cleared first.
                            if (info.IsReadOnly)
                            {
                                info.IsReadOnly = false;
                            }

                            File.Delete(fileName);

                            // To update the error link on UI
                            UpdateErrorLink(errorFilePath);
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// gets the Nullable int
        /// </summary>
        /// <param name="value">int to be checked</param>
        /// <returns>returns the Nullable int</returns>
        private int? GetNullableInt(int? value = null)
        {
            if (value.HasValue)
            {
                return Convert.ToInt32(value);
            }

            return null;
        }

        /// <summary>
        /// gets Nullable double
        /// </summary>
        /// <param name="value">value to be processed</param>
        /// <returns>return double if applicable else null</returns>
        private double? GetNullableDouble(double? value)
        {
            if (value.HasValue)
            {
                return Convert.ToDouble(value);
            }

            return null;
        }

        /// <summary>
        ///  gets nullable bool
        /// </summary>
        /// <param name="value"> to be checked</param>
        /// <returns>returns nullable bool</returns>
        private bool? GetNullableBool(bool? value)
        {
            if (value.HasValue)
            {
                return Convert.ToBoolean(value);
            }

            return null;
        }

        /// <summary>
        /// gets Nullable date
        /// </summary>
        /// <param name="date">date to be processed</param>
        /// <returns> return date if applicable else null</returns>
        private DateTime? GetNullableDate(DateTime? date = null)
        {
            // The default date is treated as no value and becomes null.
            if (date.HasValue && date != Common.DefaultDate)
            {
                return Convert.ToDateTime(date);
            }

            return null;
        }

        /// <summary>
        ///  used to write log file
        /// </summary>
        /// <param name="strMesg">message to write to log file</param>
        /// <param name="strPath">path on which log folder is to be created to store the logfile</param>
        private void WriteLogFile(string strMesg, string strPath)
        {
        }
    }
