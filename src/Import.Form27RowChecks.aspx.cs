/*
 * Validates an uploaded Form27 workbook and turns it into challan and deduction records.
 * ConvertToDataTable reads a deduction sheet and a challan sheet, and both header rows are matched
 * against Form27ColumnList. Each data row is then checked cell by cell into Challan and
 * DeductionForm27 objects, and every failure is collected as an ErrorList entry. Challans are
 * parsed first because each deduction's challan serial number is looked up in
 * form27Import.ChallansForm27, and one errflg shared by both passes is never cleared, so any
 * failure empties the returned lists. Errors and warnings are written out through
 * GenerateErrorFile and GenerateWarningsFile, and accepted rows then go through a duplicate check
 * and a check that each challan covers its linked deductions.
 */
#region Using
using System;
using System.Linq;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using System.Web.UI;
using Jalsano.Framework;
using System.Data;
using Jalsano.Framework.Utils;
using Excel;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.BusinessLayer.Facade;
using Jalsano.TDS.BusinessLayer;
using System.Collections.Generic;
using Jalsano;
using Jalsano.WebLicense;


#endregion

public partial class Import : BasePage, IRequiresSessionState
{

    /// <summary>
    /// Returns true, with errorMessage set to an empty string, only when both sheets pass the
    /// header, cell, duplicate and challan-coverage checks; every other exit returns false with a
    /// short message. form27Import and listOfPartPaymentErrors are assigned first, so the early
    /// "Invalid excel" and template exits still hand back non-null objects. Deductions refused
    /// because they carry part payments are listed in listOfPartPaymentErrors and do not by
    /// themselves make the method return false. The form, quarter and chkDeleteRecords controls and
    /// the session's branch and FinYear steer most of the checks.
    /// </summary>
    private bool ImportExcelForm27(string filepath, out ImportExportForm27 form27Import, out string errorMessage, out List<ErrorList> listOfPartPaymentErrors)
    {
       
        form27Import = new ImportExportForm27();
        listOfPartPaymentErrors = new List<ErrorList>();
        List<string> column = null;
        List<string> ChallanColumn = null;
        string columnnames = string.Empty;
        string inputValue = string.Empty;
        // Data rows start at DataTable index 2: index 0 holds the column titles compared in the
        // template check, and index 1 is not read. The deduction pass resets this counter to 2
        // before reusing it.
        int rowcount = 2;
        int stateId = 0;
        int deductorStatus = 0;
        // Added to rowcount in every error entry, so the row reported is the DataTable index plus
        // one; the first data row, index 2, is reported as row 3.
        int headerRow = 1;
        // Set by failed checks in both the challan and the deduction pass and never reset. One bad
        // challan row therefore also keeps every deduction from being imported, and every row
        // after the first failure is dropped.
        bool errflg = false;
        int sectionId;
        // Fetched once for the selected branch; rows whose PAN cell holds one of the three literal
        // no-PAN values pass it to GetMaxPanReference to fill PANREFERENCE.
        string maxPanReference = new DeducteeFacade().GetMaxPanReference(SessionHelper.Current.SelectedBranchID, false);
        // Deductions already linked for this branch, form and quarter; a sheet row with a matching
        // DeductionSerialNo must keep the SectionID stored for it.
        List<Deduction> linkedDeductions = new ImportExportFacade().GetLinkedDeductions(SessionHelper.Current.SelectedBranchID, Convert.ToInt32(cmbForm.SelectedItem.Value), Convert.ToInt32(cmbQuarter.SelectedItem.Value));
        // Keyed by the exact state name with the default case-sensitive string comparer, so a
        // state cell must match the stored name character for character. ToDictionary throws if
        // two states share a name.
        Dictionary<string, int> stateCollection = new StateFacade().GetStates().ToDictionary(n => n.StateName, n => n.StateID);
        // Section names for this branch, form and quarter mapped to their ids. Both passes look up
        // the trimmed section cell here, so 194c does not match 194C.
        Dictionary<string, int> taxSections = new DeductionFacade().GetTaxSections(SessionHelper.Current.SelectedBranchID, Convert.ToInt32(cmbForm.SelectedItem.Value), Convert.ToInt32(cmbQuarter.SelectedItem.Value)).ToDictionary(n => n.SectionName, n => n.SectionId);

        #region checking of Template
        DataTable excelData = new DataTable("deduction");
        // The sheet read is chosen by the ImportExportType passed in. The empty table created
        // above is replaced by whatever ConvertToDataTable returns, which may be null.
        excelData = ConvertToDataTable(filepath, (int)ImportExportType.Deduction);
        DataTable challanData = new DataTable("challan");
        challanData = ConvertToDataTable(filepath, (int)ImportExportType.Challan);
        // Rejected when either sheet could not be read.
        if (excelData == null || challanData == null)
        {
            errorMessage = "Invalid excel";
            return false;
        }

        // Copied into a new list so that the removals below affect only this import's expected
        // headers. The deduction pass also takes its error column names from this trimmed list,
        // while the later rate and amount pair checks use the untrimmed
        // Form27ColumnList.ColumnNames.
        column = new List<string>(Form27ColumnList.ColumnNames);

        if (!IsKB)
        {
            // Without IsKB the ReferenceNo header is not expected, and the deduction pass skips
            // that column by the same IsKB test, so the two must stay in step.
            column.Remove("ReferenceNo");
        }
        // For FinYear 2012 or earlier these five headers are dropped. The deduction pass reads the
        // matching cells only when FinYear is above 2012, so the list and the reader agree on
        // column positions.
        if (Common.ConvertToInt(SessionHelper.Current.FinYear) <= 2012)
        {
            column.Remove("Certificate No.");
            column.Remove("TDS Rate as per");
            column.Remove("15CA Ack.No.");
            column.Remove("Nature of Remittance");
            column.Remove("Country Remitted to");
        }
        int columnIndx = 0;
        int i = 1;
        string val = string.Empty;
        bool cashWithdrawalHeaderFound = false;
        // Runs column.Count times, comparing header cell k of row 0 with expected name k, so cells
        // to the right of the expected list are not checked. Both sides have whitespace runs
        // collapsed and are compared ignoring case, so "Amount  of  Payment" matches "amount of
        // payment".
        for (; i < column.Count + 1; i++)
        {
            val = Convert.ToString(excelData.Rows[0][columnIndx]).Trim();
            //Replace multiple spaces with single space
            val = System.Text.RegularExpressions.Regex.Replace(val, @"\s+", " ");
            columnnames = System.Text.RegularExpressions.Regex.Replace(column[columnIndx], @"\s+", " ");
            // Once this header is reached, cashWithdrawalHeaderFound stays true and no later
            // header is compared. Any columns after it are accepted as they are.
            if (val.Equals("Amount of Cash Withdrawal in excess of Rs. 1 Crore", StringComparison.OrdinalIgnoreCase))
            {
                cashWithdrawalHeaderFound = true;
            }
            // A mismatch before the cash-withdrawal header rejects the whole file at once, and no
            // error file is produced for template failures.
            if (!val.Equals(columnnames, StringComparison.OrdinalIgnoreCase) && !cashWithdrawalHeaderFound)
            {
                errorMessage = "Invalid Form27 template uploaded.";
                return false;
            }
            columnIndx++;
        }
        // Challan headers are checked the same way, against a copy of
        // Form27ColumnList.ChallanColumnNames.
        ChallanColumn = new List<string>(Form27ColumnList.ChallanColumnNames);

        if (Common.ConvertToInt(SessionHelper.Current.FinYear) <= 2012)
        {
            // For FinYear 2012 or earlier the fee and payment-type headers are dropped. The
            // challan pass reads those cells only when FinYear is above 2012.
            ChallanColumn.Remove("Fee u/s 234E");
            ChallanColumn.Remove("MinorHead");
            ChallanColumn.Remove("Type of Payment");
        }
        columnnames = string.Empty;
        columnIndx = 0;
        i = 1;
        for (; i < ChallanColumn.Count + 1; i++)
        {
            // Unlike the deduction header, this cell is not trimmed. A leading or trailing space
            // survives the collapse as one space, and the header then does not match.
            val = Convert.ToString(challanData.Rows[0][columnIndx]);
            //Replace multiple spaces with single space
            val = System.Text.RegularExpressions.Regex.Replace(val, @"\s+", " ");
            columnnames = System.Text.RegularExpressions.Regex.Replace(ChallanColumn[columnIndx], @"\s+", " ");
            // No column is exempt here: every expected challan header must match.
            if (!val.Equals(columnnames, StringComparison.OrdinalIgnoreCase))
            {
                errorMessage = "Invalid Form27 template uploaded.";
                return false;
            }
            columnIndx++;
        }

        #endregion

        #region 2. Challan Column Validations
        // Column cursor for the current row. Each field reads at serialOrder and then advances it;
        // leaving out one increment would shift every later field of the row onto the wrong
        // column.
        int serialOrder = 0;

        List<Challan> addedChallan = new List<Challan>();
        // With chkDeleteRecords checked, no linked challans are fetched and addedChallan stays
        // empty, so the section-lock check on challans finds no match.
        if (!chkDeleteRecords.Checked)
            addedChallan = new ImportExportFacade().GetLinkedChallans(SessionHelper.Current.SelectedBranchID, Convert.ToInt16(cmbForm.SelectedItem.Value), Convert.ToInt16(cmbQuarter.SelectedItem.Value));


        // All banks, searched by BSR code when the challan is not a transfer voucher.
        List<Bank> listbank = new BankFacade().GetBanksDetail();
        List<Challan> lstChallan = new List<Challan>();
        List<ErrorList> challanErrors = new List<ErrorList>();

        // The deductor is read only when the challan sheet has at least one row. Otherwise
        // deductorStatus stays 0, and transfer voucher payment is refused below.
        if (challanData.Rows.Count > 0)
        {
            Deductor deductor = new DeductorFacade().GetDeductorDetail(SessionHelper.Current.SelectedBranchID, Convert.ToInt16(cmbForm.SelectedItem.Value), (Quarter)Convert.ToInt16(cmbQuarter.SelectedItem.Value));
            deductorStatus = deductor.StatusID;
            var deductorTypes = new DeductorFacade().GetDeductorType();
            string deductorType = deductorTypes.Find(item => item.DeductorTypeID == deductor.DeductorTypeID).CategoryCode;
        }
        // Whole-number FinYear, used for the 2009 rules on transfer voucher numbers and bank
        // branch codes.
        int financialYear = Convert.ToInt32(SessionHelper.Current.FinYear);
        // Reads challan rows from index 2. It stops at the end of the table or at the first row
        // whose first cell is blank after trimming, and any rows after a blank serial number are
        // ignored.
        for (; rowcount < challanData.Rows.Count && Convert.ToString(challanData.Rows[rowcount][0]).Trim() != ""; rowcount++)
        {
            Challan challan = new Challan();

            // Each row starts reading at column 0 again.
            serialOrder = 0;
            // Amounts start at zero, so a blank optional amount cell counts as 0 in the total
            // comparison below.
            challan.IncomeTax = 0.0;
            challan.Surcharge = 0.0;
            challan.EducationCess = 0.0;
            challan.Interest = 0.0;
            challan.Penalty = 0.0;
            challan.Others = 0.0;
            challan.Fee = 0.0;

            #region  SerialNo
            inputValue = Convert.ToString(challanData.Rows[rowcount][serialOrder]).Trim();
            if (ValidateNumber(inputValue))
            {
                challan.ChallanSerialNo = Convert.ToInt32(inputValue);
            }
            else
            {

                errflg = true;
                // Challan errors report the zero-based serialOrder as the column, whereas most
                // deduction errors report serialOrder + 1. The column name comes from
                // ChallanColumn at the same index.
                challanErrors.Add(CreateError(rowcount + headerRow, serialOrder, ChallanColumn[serialOrder], "Specify only numbers and must be greater than 0"));

            }
            #endregion

            serialOrder++;



            inputValue = Convert.ToString(challanData.Rows[rowcount][serialOrder]).Trim();
            if (inputValue.Length > 0)
            {
                // SectionName keeps the raw cell text even when the lookup fails; the 194LD and
                // 194LC date rules below compare against this text.
                challan.SectionName = inputValue;
                if (taxSections.TryGetValue(challan.SectionName, out sectionId))
                {
                    challan.SectionID = sectionId;
                }
                else
                {
                    errflg = true;
                    challanErrors.Add(CreateError(rowcount + headerRow, serialOrder, ChallanColumn[serialOrder], "Section is not valid"));
                }
                // Uses the ChallanSerialNo parsed from column 0. When that cell failed,
                // ChallanSerialNo still holds the value new Challan() gave it.
                int indexOfAddedChallan = addedChallan.FindIndex(item => item.ChallanSerialNo == challan.ChallanSerialNo);
                if (indexOfAddedChallan != -1)
                {
                    // A challan already linked for this branch, form and quarter must keep its
                    // section. When the lookup above failed, SectionID still holds its initial
                    // value, so the row can get this error as well as "Section is not valid".
                    if (challan.SectionID != addedChallan[indexOfAddedChallan].SectionID)
                    {

                        errflg = true;
                        challanErrors.Add(CreateError(rowcount + headerRow, serialOrder, ChallanColumn[serialOrder], "Challan is already linked with section" + addedChallan[indexOfAddedChallan].SectionName + "; Section can not be updated"));
                    }

                }
            }
            else
            {
                errflg = true;
                // A blank section is reported, and the linked-challan comparison is not made for
                // this row.
                challanErrors.Add(CreateError(rowcount + headerRow, serialOrder, ChallanColumn[serialOrder], "Specify Section"));

            }
            serialOrder++;


            #region incometax
            inputValue = Convert.ToString(challanData.Rows[rowcount][serialOrder]).Trim();
            if (inputValue.Length > 0)
            {
                if (ValidateDecimalNumber(inputValue))
                {
                    // A blank income tax cell is allowed and leaves 0.0; only non-blank text goes
                    // through ValidateDecimalNumber.
                    challan.IncomeTax = Convert.ToDouble(inputValue);
                }

                else
                {

                    errflg = true;
                    challanErrors.Add(CreateError(rowcount + headerRow, serialOrder, ChallanColumn[serialOrder], "Specify Valid Amount"));

                }
            }
            #endregion

            serialOrder++;

            #region fee

            // The fee column exists only for FinYear above 2012, and serialOrder advances inside
            // this block. Earlier-year sheets therefore move straight from income tax to
            // surcharge.
            if (Common.ConvertToInt(SessionHelper.Current.FinYear) > 2012)
            {

                inputValue = Convert.ToString(challanData.Rows[rowcount][serialOrder]).Trim();
                if (inputValue.Length > 0)
                {
                    if (ValidateDecimalNumber(inputValue))
                    {
                        challan.Fee = Convert.ToDouble(inputValue);
                    }

                    else
                    {

                        errflg = true;
                        challanErrors.Add(CreateError(rowcount + headerRow, serialOrder, ChallanColumn[serialOrder], "Specify Valid Amount"));

                    }
                }
                serialOrder++;
            }
            #endregion

            #region surcharge
            // Surcharge, cess, interest, penalty and others follow the same rule as income tax: a
            // blank cell keeps 0.0, and any text must pass ValidateDecimalNumber.
            inputValue = Convert.ToString(challanData.Rows[rowcount][serialOrder]).Trim();
            if (inputValue.Length > 0)
            {
                if (ValidateDecimalNumber(inputValue))
                {
                    challan.Surcharge = Convert.ToDouble(inputValue);
                }
                else
                {

                    errflg = true;
                    challanErrors.Add(CreateError(rowcount + headerRow, serialOrder, ChallanColumn[serialOrder], "Specify Valid Amount"));

                }
            }
            #endregion

            serialOrder++;

            #region cess
            inputValue = Convert.ToString(challanData.Rows[rowcount][serialOrder]).Trim();
            if (inputValue.Length > 0)
            {
                if (ValidateDecimalNumber(inputValue))
                {
                    challan.EducationCess = Convert.ToDouble(inputValue);
                }
                else
                {

                    errflg = true;
                    challanErrors.Add(CreateError(rowcount + headerRow, serialOrder, ChallanColumn[serialOrder], "Specify Valid Amount"));

                }
            }
            #endregion

            serialOrder++;

            #region interest
            inputValue = Convert.ToString(challanData.Rows[rowcount][serialOrder]).Trim();
            if (inputValue.Length > 0)
            {
                if (ValidateDecimalNumber(inputValue))
                {
                    challan.Interest = Convert.ToDouble(inputValue);
                }
                else
                {

                    errflg = true;
                    challanErrors.Add(CreateError(rowcount + headerRow, serialOrder, ChallanColumn[serialOrder], "Specify Valid Amount"));

                }
            }
            #endregion

            serialOrder++;

            #region penalty
            inputValue = Convert.ToString(challanData.Rows[rowcount][serialOrder]).Trim();
            if (inputValue.Length > 0)
            {
                if (ValidateDecimalNumber(inputValue))
                {
                    challan.Penalty = Convert.ToDouble(inputValue);
                }
                else
                {
                    errflg = true;
                    challanErrors.Add(CreateError(rowcount + headerRow, serialOrder, ChallanColumn[serialOrder], "Specify Valid Amount"));

                }
            }
            #endregion

            serialOrder++;

            #region others
            inputValue = Convert.ToString(challanData.Rows[rowcount][serialOrder]).Trim();
            if (inputValue.Length > 0)
            {
                if (ValidateDecimalNumber(inputValue))
                {
                    challan.Others = Convert.ToDouble(inputValue);
                }
                else
                {

                    errflg = true;
                    challanErrors.Add(CreateError(rowcount + headerRow, serialOrder, ChallanColumn[serialOrder], "Specify Valid Amount"));
                }
            }
            #endregion

            serialOrder++;

            #region total challan amount
            inputValue = Convert.ToString(challanData.Rows[rowcount][serialOrder]).Trim();
            // The greater-than-zero test on Common.ConvertToDouble's result comes first. A total
            // that converts to 0 or less gets the "Greater Than 0" message and never reaches
            // ValidateDecimalNumber.
            if (Common.ConvertToDouble(inputValue) > 0)
            {
                if (ValidateDecimalNumber(inputValue))
                {
                    // The total must equal the sum of the seven components, rounded to the paise.
                    // For example, 1000 + 100 + 40 + 0 + 0 + 0 + 0 requires a total of 1140.
                    if (Math.Round(challan.IncomeTax + challan.Surcharge + challan.EducationCess + challan.Interest + challan.Penalty + challan.Others + challan.Fee, 2) == Convert.ToDouble(inputValue))
                    {
                        // The comparison is exact between the sum rounded to two decimals and the
                        // parsed cell. A total of 1140.004 fails against components 1000, 100 and
                        // 40, even though they round to 1140.
                        challan.TotalChallanAmount = Convert.ToDouble(inputValue);
                    }
                    else
                    {
                        errflg = true;
                        challanErrors.Add(CreateError(rowcount + headerRow, serialOrder, ChallanColumn[serialOrder], "Total Tax Amount should be equal to sum of TaxAmounts"));
                    }
                }
                else
                {

                    errflg = true;
                    challanErrors.Add(CreateError(rowcount + headerRow, serialOrder, ChallanColumn[serialOrder], "Specify Valid Amount"));

                }
            }
            else
            {
                errflg = true;
                challanErrors.Add(CreateError(rowcount + headerRow, serialOrder, ChallanColumn[serialOrder], "Total Challan Amount Should be Greater Than 0"));
            }

            #endregion

            serialOrder++;

            #region Type of Payment

            // The type-of-payment text must match one of these two strings exactly to set
            // MinorHead; any other text is rejected.
            if (Common.ConvertToInt(SessionHelper.Current.FinYear) > 2012)
            {
                inputValue = Convert.ToString(challanData.Rows[rowcount][serialOrder]).Trim();
                if (inputValue.Length > 0)
                {
                    switch (inputValue)
                    {

                        case "200-Payable by Taxpayer":
                            // MinorHead takes the number written at the start of the matched text,
                            // 200 or 400.
                            challan.MinorHead = 200;
                            break;
                        case "400-Regular Assessment (Raised by I. T. Dept.)":
                            challan.MinorHead = 400;
                            break;
                        default:
                            errflg = true;
                            challanErrors.Add(CreateError(rowcount + headerRow, serialOrder, ChallanColumn[serialOrder], "Specify valid Type of Payment."));
                            break;
                    }
                }
                else
                {
                    errflg = true;
                    // For FinYear above 2012 a blank payment type is refused.
                    challanErrors.Add(CreateError(rowcount + headerRow, serialOrder, ChallanColumn[serialOrder], "Specify Type of Payment."));
                }
                // Advances only when the payment-type column exists, matching the header list
                // trimmed for FinYear 2012 or earlier.
                serialOrder++;
            }
            #endregion

            int modeofpay_columnNo = 0;
            // The mode sits at a fixed column instead of at serialOrder, and serialOrder is not
            // moved for it. With FinYear above 2012 the fields read so far fill columns 0 to 10,
            // leaving the cursor at 11 for the bank challan number and the mode at 14. For earlier
            // years the cursor is at 9 and the mode at 12.
            modeofpay_columnNo = Common.ConvertToInt(SessionHelper.Current.FinYear) > 2012 ? 14 : 12;
            #region Mode

            inputValue = Convert.ToString(challanData.Rows[rowcount][modeofpay_columnNo]).Trim();
            if (inputValue.Length > 0)
            {
                // A deductor with StatusID 1 may use any non-blank mode text. For other deductors,
                // text equal to the readable form of ModeOfPayment.TRANSFERVOUCHER is refused, and
                // any other text is stored.
                if (deductorStatus == 1)
                {
                    challan.ModeOfPaymentExport = inputValue;
                }
                else if (!inputValue.Equals(EnumToHumanReadable.StringFor(ModeOfPayment.TRANSFERVOUCHER)))
                {
                    challan.ModeOfPaymentExport = inputValue;
                }
                else
                {
                    errflg = true;
                    challanErrors.Add(CreateError(rowcount + headerRow, modeofpay_columnNo, ChallanColumn[modeofpay_columnNo], "For current Form and Quarter Transfer Voucher payment is not allowed"));
                }
            }
            else
            {
                errflg = true;
                challanErrors.Add(CreateError(rowcount + headerRow, modeofpay_columnNo, ChallanColumn[modeofpay_columnNo], "Specify Payment Mode"));
            }
            #endregion

            modeofpay_columnNo = 0;

            // One of three blocks reads the number and date cells, chosen by
            // challan.ModeOfPayment. If it equals none of CHEQUE, BOOKADJUSTED and
            // TRANSFERVOUCHER, no number or date is read and serialOrder stays on the bank challan
            // number column, which the branch-code step then reads.
            if (challan.ModeOfPayment == ModeOfPayment.CHEQUE)
            {
                #region Bank Challan Serial No

                // Cheque details also sit at fixed columns: the cheque number at 15 (14 for
                // FinYear 2012 or earlier), with the cheque date and the drawn-on bank in the next
                // two columns.
                modeofpay_columnNo = Common.ConvertToInt(SessionHelper.Current.FinYear) > 2012 ? 15 : 14;
                inputValue = Convert.ToString(challanData.Rows[rowcount][serialOrder]).Trim();
                if (ValidateNumber(inputValue))
                {
                    // The bank challan number must be numeric with at most 5 characters;
                    // BankChallanNumber and LastBankChallanNumber both take the same text.
                    if ((inputValue.Length <= 5))
                    {
                        challan.BankChallanNumber = inputValue;
                        challan.LastBankChallanNumber = inputValue;
                    }
                    else
                    {
                        errflg = true;
                        challanErrors.Add(CreateError(rowcount + headerRow, serialOrder, ChallanColumn[serialOrder], "Bank/TransferVoucher Number should be less than or equal to 5 characters"));
                    }
                }
                else
                {
                    errflg = true;
                    challanErrors.Add(CreateError(rowcount + headerRow, serialOrder, ChallanColumn[serialOrder], "Specify only Number"));
                }
                serialOrder++;
                #endregion

                #region Challan Date
                inputValue = Convert.ToString(challanData.Rows[rowcount][serialOrder]).Trim();
                // Cells the reader typed as System.Double are Excel date serials. FromOADate turns
                // them into a DateTime, and the custom format turns it back into text, so typed
                // and numeric dates go through the same string validators. The / in the format
                // becomes the current culture's date separator; for example, serial 43709 is 1
                // September 2019.
                if (challanData.Rows[rowcount][serialOrder].GetType().ToString().ToUpper() == "SYSTEM.DOUBLE")
                {
                    inputValue = DateTime.FromOADate(Common.ConvertToDouble(inputValue)).ToString("dd/MM/yyyy");
                }
                if (ValidateDate(inputValue))
                {
                    // The first ValidateDate call checks that the text is a date at all; the
                    // overload with two flags then decides the "less than current date" rule.
                    if (ValidateDate(inputValue, true, true))
                    {
                        // Two sections have start dates: 194LD challans dated before 1 June 2013
                        // and 194LC challans dated before 1 July 2012 are refused.
                        // DateTime.Compare with the start date first is positive exactly when the
                        // challan date is earlier; for example, 31/05/2013 against 1 June 2013
                        // gives 1.
                        if (challan.SectionName == "194LD")
                        {
                            if (DateTime.Compare(new DateTime(2013, 6, 1), Common.ConvertToDateTime(inputValue)) > 0)
                            {
                                errflg = true;
                                challanErrors.Add(CreateError(rowcount + headerRow, serialOrder, ChallanColumn[serialOrder], "Section '194LD' is Applicable from '01/06/2013' to '31/05/2015'.\nSpecify Valid date."));
                            }
                            else
                            {
                                challan.ChallanPaidDate = Convert.ToDateTime(inputValue);
                                challan.LastChallanPaidDate = Common.ConvertToDateTime(inputValue);
                            }
                        }
                        else if (challan.SectionName == "194LC")
                        {
                            if (DateTime.Compare(new DateTime(2012, 7, 1), Common.ConvertToDateTime(inputValue)) > 0)
                            {
                                errflg = true;
                                challanErrors.Add(CreateError(rowcount + headerRow, serialOrder, ChallanColumn[serialOrder], "Section '194LC' is Applicable from '01/07/2012' to '31/05/2015'.\nSpecify Valid date."));
                            }
                            else
                            {
                                challan.ChallanPaidDate = Convert.ToDateTime(inputValue);
                                challan.LastChallanPaidDate = Common.ConvertToDateTime(inputValue);
                            }
                        }
                        else
                        {
                            challan.ChallanPaidDate = Common.ConvertToDateTime(inputValue);
                            challan.LastChallanPaidDate = Common.ConvertToDateTime(inputValue);
                        }
                    }
                    else
                    {
                        errflg = true;
                        challanErrors.Add(CreateError(rowcount + headerRow, serialOrder, ChallanColumn[serialOrder], "Bank/TransferVoucher Date should be less than current date"));
                    }
                }
                else
                {
                    errflg = true;
                    challanErrors.Add(CreateError(rowcount + headerRow, serialOrder, ChallanColumn[serialOrder], "Specify Valid Date"));
                }
                serialOrder++;

                #endregion

                #region chequenumber
                inputValue = Convert.ToString(challanData.Rows[rowcount][modeofpay_columnNo]).Trim();
                if (inputValue.Length > 0)
                {
                    if (ValidateNumber(inputValue))
                    {
                        // The cheque number must be numeric and pass the 16-character length
                        // check. ValidateLength fills errorMessage with the text used for the
                        // error entry.
                        if (ValidateLength(inputValue, 16, true, out errorMessage))
                        {
                            challan.ChequeNumber = inputValue;
                        }
                        else
                        {
                            errflg = true;
                            challanErrors.Add(CreateError(rowcount + headerRow, modeofpay_columnNo, ChallanColumn[modeofpay_columnNo], errorMessage));
                        }
                    }
                    else
                    {
                        errflg = true;
                        challanErrors.Add(CreateError(rowcount + headerRow, modeofpay_columnNo, ChallanColumn[modeofpay_columnNo], "Specify only Number"));
                    }
                }
                else
                {

                    errflg = true;
                    challanErrors.Add(CreateError(rowcount + headerRow, modeofpay_columnNo, ChallanColumn[modeofpay_columnNo], "Cheque/DD Number is mandatory"));
                }

                modeofpay_columnNo++;

                #endregion



                #region ChequeDate

                inputValue = Convert.ToString(challanData.Rows[rowcount][modeofpay_columnNo]).Trim();
                if (challanData.Rows[rowcount][modeofpay_columnNo].GetType().ToString().ToUpper() == "SYSTEM.DOUBLE")
                {
                    inputValue = DateTime.FromOADate(Common.ConvertToDouble(inputValue)).ToString("dd/MM/yyyy");
                }
                if (ValidateDate(inputValue))
                {
                    // Compares against the ChallanPaidDate set in the challan date step just
                    // above, so the challan date has to be read before the cheque date.
                    if (ValidateDate(inputValue, challan.ChallanPaidDate.ToString()))
                    {
                        challan.ChequeDate = Common.ConvertToDateTime(inputValue);
                    }
                    else
                    {
                        errflg = true;
                        challanErrors.Add(CreateError(rowcount + headerRow, modeofpay_columnNo, ChallanColumn[modeofpay_columnNo], "Cheque/DD Date should be before Challan Paid Date"));
                    }
                }
                else
                {
                    errflg = true;
                    challanErrors.Add(CreateError(rowcount + headerRow, modeofpay_columnNo, ChallanColumn[modeofpay_columnNo], "Specify Valid Date"));

                }
                modeofpay_columnNo++;

                #endregion

                #region ChequeDrawn

                inputValue = Convert.ToString(challanData.Rows[rowcount][modeofpay_columnNo]).Trim();
                // The drawn-on text goes through the 75-character length check, and its error
                // message comes from ValidateLength.
                if (ValidateLength(inputValue, 75, true, out errorMessage))
                {

                    challan.ChequeDrawnOn = inputValue;
                }
                else
                {
                    errflg = true;
                    challanErrors.Add(CreateError(rowcount + headerRow, modeofpay_columnNo, ChallanColumn[modeofpay_columnNo], errorMessage));
                }
                // A cheque challan carries no transfer voucher number, so both of those fields are
                // set to empty strings.
                challan.TransferVoucherNumber = "";
                challan.LastTransferVoucherNumber = "";

                #endregion

            }

            else if (challan.ModeOfPayment == ModeOfPayment.BOOKADJUSTED)
            {
                #region Challan Number
                // Book adjustment reads the same bank challan number and challan date columns as a
                // cheque, with the same 5-character limit, but reads no cheque columns.
                inputValue = Convert.ToString(challanData.Rows[rowcount][serialOrder]).Trim();
                if (ValidateNumber(inputValue))
                {

                    if (inputValue.Length <= 5)
                    {
                        challan.BankChallanNumber = inputValue;
                        challan.LastBankChallanNumber = inputValue;
                    }
                    else
                    {
                        errflg = true;
                        challanErrors.Add(CreateError(rowcount + headerRow, serialOrder, ChallanColumn[serialOrder], "Bank/TransferVoucher Number should be of length 5"));
                    }
                }
                else
                {
                    errflg = true;
                    challanErrors.Add(CreateError(rowcount + headerRow, serialOrder, ChallanColumn[serialOrder], "Specify only Number"));
                }
                serialOrder++;
                #endregion

                #region challandate
                inputValue = Convert.ToString(challanData.Rows[rowcount][serialOrder]).Trim();
                if (challanData.Rows[rowcount][serialOrder].GetType().ToString().ToUpper() == "SYSTEM.DOUBLE")
                {
                    inputValue = DateTime.FromOADate(Common.ConvertToDouble(inputValue)).ToString("dd/MM/yyyy");
                }
                if (ValidateDate(inputValue))
                {
                    if (ValidateDate(inputValue, true, true))
                    {
                        if (challan.SectionName == "194LD")
                        {
                            if (DateTime.Compare(new DateTime(2013, 6, 1), Common.ConvertToDateTime(inputValue)) > 0)
                            {
                                errflg = true;
                                challanErrors.Add(CreateError(rowcount + headerRow, serialOrder, ChallanColumn[serialOrder], "Section '194LD' is Applicable from '01/06/2013' to '31/05/2015'.\nSpecify Valid date."));
                            }
                            else
                            {
                                challan.ChallanPaidDate = Convert.ToDateTime(inputValue);
                                challan.LastChallanPaidDate = Common.ConvertToDateTime(inputValue);
                            }
                        }
                        else if (challan.SectionName == "194LC")
                        {
                            if (DateTime.Compare(new DateTime(2012, 7, 1), Common.ConvertToDateTime(inputValue)) > 0)
                            {
                                errflg = true;
                                challanErrors.Add(CreateError(rowcount + headerRow, serialOrder, ChallanColumn[serialOrder], "Section '194LC' is Applicable from '01/07/2012' to '31/05/2015'.\nSpecify Valid date."));
                            }
                            else
                            {
                                challan.ChallanPaidDate = Convert.ToDateTime(inputValue);
                                challan.LastChallanPaidDate = Common.ConvertToDateTime(inputValue);
                            }
                        }
                        else
                        {
                            challan.ChallanPaidDate = Common.ConvertToDateTime(inputValue);
                            challan.LastChallanPaidDate = Common.ConvertToDateTime(inputValue);
                        }
                    }
                    else
                    {
                        errflg = true;
                        challanErrors.Add(CreateError(rowcount + headerRow, serialOrder, ChallanColumn[serialOrder], "Bank/TransferVoucher Date should be in less than current date"));
                    }
                }
                else
                {
                    errflg = true;
                    challanErrors.Add(CreateError(rowcount + headerRow, serialOrder, ChallanColumn[serialOrder], "Specify Valid Date"));
                }
                serialOrder++;
                // The cheque and transfer voucher fields are set to empty values and
                // Common.DefaultDate, so the record holds nothing from another mode.
                challan.ChequeNumber = "";
                challan.ChequeDate = Common.DefaultDate;
                challan.ChequeDrawnOn = "";
                challan.TransferVoucherNumber = "";
                challan.LastTransferVoucherNumber = "";
                #endregion
            }
            else if (challan.ModeOfPayment == ModeOfPayment.TRANSFERVOUCHER)
            {

                // Transfer voucher challans carry no bank challan number.
                challan.BankChallanNumber = "";
                challan.LastBankChallanNumber = "";

                #region TVnumber
                inputValue = Convert.ToString(challanData.Rows[rowcount][serialOrder]).Trim();
                if (ValidateNumber(inputValue))
                {
                    // FinYear 2009 accepts up to nine digits; every other year needs exactly five,
                    // so 1234 and 123456 fail and 12345 passes.
                    if (financialYear == 2009)
                    {
                        if ((inputValue.Length <= 9))
                        {
                            challan.TransferVoucherNumber = inputValue;
                            challan.LastTransferVoucherNumber = inputValue;
                        }
                        else
                        {
                            errflg = true;
                            challanErrors.Add(CreateError(rowcount + headerRow, serialOrder, ChallanColumn[serialOrder], "Bank/TransferVoucher Number should not be more than 9"));
                        }
                    }
                    else
                    {
                        if ((inputValue.Length == 5))
                        {
                            challan.TransferVoucherNumber = inputValue;
                            challan.LastTransferVoucherNumber = inputValue;
                        }
                        else
                        {
                            errflg = true;
                            challanErrors.Add(CreateError(rowcount + headerRow, serialOrder, ChallanColumn[serialOrder], "Bank/TransferVoucher Number length should be 5"));
                        }
                    }
                }
                else
                {
                    errflg = true;
                    challanErrors.Add(CreateError(rowcount + headerRow, serialOrder, ChallanColumn[serialOrder], "Specify only Number"));
                }
                serialOrder++;
                #endregion
                #region CHallandate
                inputValue = Convert.ToString(challanData.Rows[rowcount][serialOrder]).Trim();
                if (challanData.Rows[rowcount][serialOrder].GetType().ToString().ToUpper() == "SYSTEM.DOUBLE")
                {
                    inputValue = DateTime.FromOADate(Common.ConvertToDouble(inputValue)).ToString("dd/MM/yyyy");
                }
                if (ValidateDate(inputValue))
                {
                    if (ValidateDate(inputValue, true, true))
                    {
                        if (challan.SectionName == "194LD")
                        {
                            if (DateTime.Compare(new DateTime(2013, 6, 1), Common.ConvertToDateTime(inputValue)) > 0)
                            {
                                errflg = true;
                                challanErrors.Add(CreateError(rowcount + headerRow, serialOrder, ChallanColumn[serialOrder], "Section '194LD' is Applicable from '01/06/2013' to '31/05/2015'.\nSpecify Valid date."));
                            }
                            else
                            {
                                challan.ChallanPaidDate = Convert.ToDateTime(inputValue);
                                challan.LastChallanPaidDate = Common.ConvertToDateTime(inputValue);
                            }
                        }
                        else if (challan.SectionName == "194LC")
                        {
                            if (DateTime.Compare(new DateTime(2012, 7, 1), Common.ConvertToDateTime(inputValue)) > 0)
                            {
                                errflg = true;
                                challanErrors.Add(CreateError(rowcount + headerRow, serialOrder, ChallanColumn[serialOrder], "Section '194LC' is Applicable from '01/07/2012' to '31/05/2015'.\nSpecify Valid date."));
                            }
                            else
                            {
                                challan.ChallanPaidDate = Convert.ToDateTime(inputValue);
                                challan.LastChallanPaidDate = Common.ConvertToDateTime(inputValue);
                            }
                        }
                        else
                        {
                            challan.ChallanPaidDate = Common.ConvertToDateTime(inputValue);
                            challan.LastChallanPaidDate = Common.ConvertToDateTime(inputValue);
                        }

                    }
                    else
                    {
                        errflg = true;
                        challanErrors.Add(CreateError(rowcount + headerRow, serialOrder, ChallanColumn[serialOrder], "Bank/TransferVoucher Date should be in current financial year"));
                    }
                }
                else
                {
                    errflg = true;
                    challanErrors.Add(CreateError(rowcount + headerRow, serialOrder, ChallanColumn[serialOrder], "Specify Valid Date"));
                }
                serialOrder++;
                challan.ChequeNumber = "";
                challan.ChequeDate = Common.DefaultDate;
                challan.ChequeDrawnOn = "";

                #endregion

            }


            #region CHALLAN BANK BRANCH CODE

            inputValue = Convert.ToString(challanData.Rows[rowcount][serialOrder]).Trim();
            // The transfer voucher test here compares the stored mode text with the literal
            // "Transfer Voucher", separately from the ModeOfPayment branches above.
            bool transferVoucher = challan.ModeOfPaymentExport == "Transfer Voucher";
            // For FinYear 2009 a transfer voucher must leave this cell blank. A blank cell in that
            // case matches neither branch and is accepted, and for years before 2009 the cell is
            // not checked at all.
            if (inputValue.Length > 0 && transferVoucher && financialYear == 2009)
            {
                // This entry does not set errflg, so the row can still be kept. Any entry in
                // challanErrors still makes the method return false at the error-file step.
                challanErrors.Add(CreateError(rowcount + headerRow, serialOrder, ChallanColumn[serialOrder], "Bank Branch Code should not be specified for Transfer Voucher for Financial year 2009-10"));
            }
            else if ((financialYear == 2009 && !transferVoucher) || financialYear > 2009)
            {
                // The cell must hold exactly 7 characters: a numeric receipt number for a transfer
                // voucher, otherwise a bank BSR code.
                if (inputValue.Length == 7)
                {
                    if (transferVoucher)
                    {
                        if (ValidateNumber(inputValue))
                        {
                            // A transfer voucher has no bank, so BankID and LastBankID are -1 and
                            // the cell is kept as TVReceiptNo.
                            challan.BankID = -1;
                            challan.LastBankID = -1;
                            challan.TVReceiptNo = inputValue;
                        }
                        else
                        {
                            // As in the FinYear 2009 case, this entry is recorded without setting
                            // errflg.
                            challanErrors.Add(CreateError(rowcount + headerRow, serialOrder, ChallanColumn[serialOrder], "Specify valid receipt number"));
                        }
                    }
                    else
                    {
                        // BSR codes are matched exactly against BankCode, so the 7 characters must
                        // equal a stored code.
                        int index = listbank.FindIndex(item => item.BankCode == inputValue);
                        if (index != -1)
                        {
                            challan.BankID = listbank[index].BankId;
                            challan.LastBankID = listbank[index].BankId;
                            challan.TVReceiptNo = "";
                        }
                        else
                        {
                            errflg = true;
                            challanErrors.Add(CreateError(rowcount + headerRow, serialOrder, ChallanColumn[serialOrder], "Bank does not exists with the entered BankBSR Code"));
                        }
                    }
                }
                else
                {
                    errflg = true;
                    // The message names either the receipt number or the branch code, according to
                    // the mode text.
                    string heading = transferVoucher ? "Transfer Voucher Receipt No. " : "Bank Branch Code ";
                    challanErrors.Add(CreateError(rowcount + headerRow, serialOrder, ChallanColumn[serialOrder], heading + "Should be 7 characters "));
                }
            }

            #endregion

            serialOrder++;

            // Every parsed challan gets ChallanID -1 and these branch, form, quarter and fixed
            // values, whether or not its cells passed.
            challan.ChallanID = -1;
            challan.IsNillChallan = "Y";
            challan.BranchID = SessionHelper.Current.SelectedBranchID;
            challan.FormType = (FormType)Convert.ToInt32(cmbForm.SelectedItem.Value);
            challan.Quarter = (Quarter)Convert.ToInt32(cmbQuarter.SelectedItem.Value);
            challan.DateOfDebit = Common.DefaultDate;
            challan.TransactionReferenceNumber = "";

            // A challan is kept only while errflg is still false, so from the first failing row
            // onwards no more rows are kept. A repeated ChallanSerialNo replaces the earlier entry
            // in place: the last row wins but keeps the first row's position.
            if (!errflg)
            {
                int index = lstChallan.FindIndex(item => item.ChallanSerialNo == challan.ChallanSerialNo);
                if (index == -1)
                {
                    lstChallan.Add(challan);
                }
                else
                {
                    lstChallan[index] = challan;
                }
            }
        }
        // After any failure ChallansForm27 is an empty list. Every deduction that names a numeric
        // challan serial number other than 0 then fails with "Challan Serial No doesnt Exists".
        if (errflg)
        {
            form27Import.ChallansForm27 = new List<Challan>();
            lstChallan = null;

        }
        else
        {
            form27Import.ChallansForm27 = lstChallan;
        }

        #endregion

        #region  3. Deduction Column Validations
        bool isPan = true;
        List<DeductionForm27> lstDeduction = new List<DeductionForm27>();
        List<ErrorList> deductionErrors = new List<ErrorList>();
        List<ErrorList> lstWarningMsg = new List<ErrorList>();
        // Stays null when chkDeleteRecords is checked. The part-payment test later checks that box
        // before reading Count, so the null list is not touched.
        List<int> existPartPaymentId = null;
        DataTable dtNatureOfRemittance = null;
        DataTable dtCountries = null;
        bool containsPartPayment = false;
        if (!chkDeleteRecords.Checked)
        {
            existPartPaymentId = new List<int>();
            existPartPaymentId = new ImportExportFacade().GetPartPaymentID(SessionHelper.Current.SelectedBranchID, Convert.ToInt32(cmbForm.SelectedItem.Value), Convert.ToInt32(cmbQuarter.SelectedItem.Value));
        }
        // The remittance and country tables are loaded only for FinYear above 2012, the only years
        // in which their columns are read.
        if (Common.ConvertToInt(SessionHelper.Current.FinYear) > 2012)
        {

            dtNatureOfRemittance = new DeductionFacade().GetRemittances();
            dtCountries = new DeductionFacade().GetCountries();
        }

        // The deduction pass starts again at data row index 2 of its own sheet.
        rowcount = 2;

        // A row is read while column 4 or column 0 holds text, and the pass stops at the first row
        // where both are blank. Column 4 is Name when the IsKB ReferenceNo column is present and
        // PAN otherwise.
        for (; rowcount < excelData.Rows.Count && (Convert.ToString(excelData.Rows[rowcount][4]).Trim() != "" || Convert.ToString(excelData.Rows[rowcount][0]).Trim() != ""); rowcount++)
        {
            DeductionForm27 deductionForm27 = new DeductionForm27();
            isPan = true;
            containsPartPayment = false;
            serialOrder = 0;
            deductionForm27.EntryType = 3;
            // RowNo keeps the DataTable index, one less than the row number written into error
            // entries for the same row.
            deductionForm27.RowNo = rowcount;
            deductionForm27.TitleExportImport = "";
            deductionForm27.FlatDoorBlockNo = "";
            deductionForm27.NameOfBuilding = "";
            deductionForm27.StreetRoadName = "";
            deductionForm27.Area = "";
            deductionForm27.City = "";
            deductionForm27.Pincode = "";
            deductionForm27.Phone = "";
            deductionForm27.Email = "";
            deductionForm27.IncomeTaxRate = 0.0;
            deductionForm27.IncomeTaxAmount = 0.0;
            deductionForm27.CessRate = 0.0;
            deductionForm27.CessAmount = 0.0;
            deductionForm27.SurchargeRate = 0.0;
            deductionForm27.SurchargeAmount = 0.0;
            deductionForm27.TaxDeductedDate = Common.ConvertToDateTime(null);
            deductionForm27.NonDeductionReasonString = "";
            deductionForm27.CertNo = "";
            deductionForm27.ChallanSerialNo = -1;
            deductionForm27.BookEntryString = "";
            deductionForm27.BranchID = SessionHelper.Current.SelectedBranchID;
            deductionForm27.Quarter = Convert.ToInt32(cmbQuarter.SelectedItem.Value);
            deductionForm27.FormID = Convert.ToInt32(cmbForm.SelectedItem.Value);
            deductionForm27.Mode = "O";
            // RateAsPer stays a space unless the rate-as-per cell reads IT ACT or DTAA.
            deductionForm27.RateAsPer = ' ';
            // -1 marks no remittance, no country and no linked challan; the zero-tax check near
            // the end of the row tests ChallanSerialNo against -1.
            deductionForm27.RemittanceID = -1;
            deductionForm27.CountryID = -1;
            deductionForm27.ChallanSerialNo = -1;


            #region  SerialNo
            inputValue = Convert.ToString(excelData.Rows[rowcount][serialOrder]).Trim();
            if (ValidateNumber(inputValue))
            {
                deductionForm27.DeductionSerialNo = Convert.ToInt32(inputValue);
            }
            else
            {
                errflg = true;
                // Most deduction errors report serialOrder + 1 as a one-based column, though
                // several fields below report serialOrder unchanged.
                deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder + 1, column[serialOrder], "Specify only numbers and must be greater than 0"));
            }
            #endregion

            serialOrder++;

            #region  DeducteeSerialNo
            inputValue = Convert.ToString(excelData.Rows[rowcount][serialOrder]).Trim();
            if (ValidateNumber(inputValue))
            {
                deductionForm27.DeducteeSerialNo = Convert.ToInt32(inputValue);
            }
            else
            {
                errflg = true;

                deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder + 1, column[serialOrder], "Specify only numbers and must be greater than 0"));

            }

            #endregion

            serialOrder++;

            #region Reference No./Cust ID
            // With IsKB the ReferenceNo cell sits at column 2 and shifts every later field right
            // by one. Without IsKB no cell is read here and serialOrder is not advanced.
            if (IsKB)
            {
                inputValue = Convert.ToString(excelData.Rows[rowcount][serialOrder]).Trim();
                if (!string.IsNullOrEmpty(inputValue))
                {
                    if (!ValidateLength(inputValue, 20, true, out errorMessage))
                    {
                        errflg = true;
                        deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder + 1, column[serialOrder], errorMessage));
                    }
                    else if (ValidateDelimiter(inputValue))
                    {

                        deductionForm27.CustID = inputValue;
                    }
                    else
                    {

                        errflg = true;
                        deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder + 1, column[serialOrder], "Specify valid Reference No./Customer ID."));

                    }
                }
                else
                {
                    // A blank reference number is recorded without setting errflg. The row may
                    // still be kept, but the non-empty error list makes the method return false.
                    deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder + 1, column[serialOrder], "Specify Reference No./Customer ID."));
                }
                serialOrder++;
            }
            #endregion

            #region Title
            // Title is optional and is taken as written, with no length or character check.
            inputValue = Convert.ToString(excelData.Rows[rowcount][serialOrder]).Trim();
            if (inputValue.Length > 0)
            {
                deductionForm27.TitleExportImport = inputValue;

            }
            serialOrder++;
            #endregion
            #region Name
            inputValue = Convert.ToString(excelData.Rows[rowcount][serialOrder]).Trim();
            // Name goes through the 75-character ValidateLength check first and then
            // ValidateDelimiter; a length failure uses ValidateLength's own message.
            if (!ValidateLength(inputValue, 75, true, out errorMessage))
            {
                errflg = true;
                deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder + 1, column[serialOrder], errorMessage));
            }
            else if (ValidateDelimiter(inputValue))
            {

                deductionForm27.DeducteeName = inputValue;
            }
            else
            {

                errflg = true;
                deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder + 1, column[serialOrder], "Specify valid Name."));

            }
            #endregion
            serialOrder++;

            #region PAN
            inputValue = Convert.ToString(excelData.Rows[rowcount][serialOrder]).Trim();
            string panErrorString = string.Empty;
            // These three literal values bypass ValidatePAN. isPan is cleared so that the
            // software-vendor rule at the end of the row can refuse such rows.
            if (inputValue == "PANAPPLIED" || inputValue == "PANINVALID" || inputValue == "PANNOTAVBL")
            {
                isPan = false;
                deductionForm27.PAN = inputValue;
                // Each such row passes the maxPanReference fetched before the loop; the local
                // value itself is not changed here.
                deductionForm27.PANREFERENCE = GetMaxPanReference(maxPanReference);
            }
            else
            {
                panErrorString = ValidatePAN(inputValue);
                if (panErrorString.Length == 0)
                {
                    deductionForm27.PAN = inputValue;
                    deductionForm27.PANREFERENCE = "";

                }
                else
                {
                    errflg = true;
                    deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder + 1, column[serialOrder], panErrorString));

                }
            }
            #endregion

            serialOrder++;

            #region Code
            inputValue = Convert.ToString(excelData.Rows[rowcount][serialOrder]).Trim();
            // A length failure is reported as "Specify Code" rather than with ValidateLength's
            // message, and text that passes must also be alphanumeric.
            if (!ValidateLength(inputValue, 20, false, out errorMessage))
            {
                errflg = true;
                deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder + 1, column[serialOrder], "Specify Code"));
            }
            else if (ValidateAlphaNumeric(inputValue))
            {

                deductionForm27.DeducteeCodeString = inputValue;
            }
            else
            {

                errflg = true;
                deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder + 1, column[serialOrder], "Specify valid Code"));

            }
            #endregion
            serialOrder++;

            #region Flate/Room No.

            inputValue = Convert.ToString(excelData.Rows[rowcount][serialOrder]).Trim();
            string errorValue = "";

            // Flat number, premises name, street and area are optional. Non-blank text must pass
            // ValidateDelimiter and the 25-character limit, and a ValidateDelimiter failure is
            // reported as the '^' message.
            if (inputValue.Length > 0)
            {
                if (ValidateDelimiter(inputValue))
                {
                    // The returned bool is ignored; the field is accepted only when errorValue
                    // comes back empty after trimming. This is why errorValue is reset to ""
                    // before each address field.
                    ValidateLength(inputValue, 25, false, out errorValue);
                    if (errorValue.Trim().Length == 0)
                    {
                        deductionForm27.FlatDoorBlockNo = inputValue;
                    }
                    else
                    {
                        errflg = true;
                        deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder + 1, column[serialOrder], errorValue));
                    }

                }
                else
                {
                    errflg = true;
                    deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder + 1, column[serialOrder], "Character '^' not allowed."));

                }
            }
            serialOrder++;
            #endregion


            #region Name of the premises
            inputValue = Convert.ToString(excelData.Rows[rowcount][serialOrder]).Trim();
            errorValue = "";
            if (inputValue.Length > 0)
            {
                if (ValidateDelimiter(inputValue))
                {
                    ValidateLength(inputValue, 25, false, out errorValue);
                    if (errorValue.Trim().Length == 0)
                    {
                        deductionForm27.NameOfBuilding = inputValue;
                    }
                    else
                    {
                        errflg = true;
                        deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder + 1, column[serialOrder], errorValue));

                    }
                }
                else
                {
                    errflg = true;
                    deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder + 1, column[serialOrder], "Character '^' not allowed."));

                }
            }
            serialOrder++;


            #endregion

            #region Address1
            inputValue = Convert.ToString(excelData.Rows[rowcount][serialOrder]).Trim();
            errorValue = "";
            if (inputValue.Length > 0)
            {
                if (ValidateDelimiter(inputValue))
                {
                    ValidateLength(inputValue, 25, false, out errorValue);
                    if (errorValue.Trim().Length == 0)
                    {
                        deductionForm27.StreetRoadName = inputValue;
                    }
                    else
                    {
                        errflg = true;
                        deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder + 1, column[serialOrder], errorValue));

                    }
                }
                else
                {
                    errflg = true;

                    deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder + 1, column[serialOrder], "Character '^' not allowed."));

                }
            }
            serialOrder++;
            #endregion

            #region Area/location
            inputValue = Convert.ToString(excelData.Rows[rowcount][serialOrder]).Trim();
            errorValue = "";
            if (inputValue.Length > 0)
            {
                if (ValidateDelimiter(inputValue))
                {
                    ValidateLength(inputValue, 25, false, out errorValue);
                    if (errorValue.Trim().Length == 0)
                    {
                        deductionForm27.Area = inputValue;
                    }
                    else
                    {
                        errflg = true;
                        deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder + 1, column[serialOrder], errorValue));
                    }
                }
                else
                {
                    errflg = true;
                    deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder + 1, column[serialOrder], "Character '^' not allowed."));

                }
            }
            serialOrder++;
            #endregion

            #region Town/city
            inputValue = Convert.ToString(excelData.Rows[rowcount][serialOrder]).Trim();
            errorValue = "";
            if (inputValue.Length > 0)
            {
                // Town or city uses ValidateAlphaNumeric instead of ValidateDelimiter, then the
                // same 25-character limit.
                if (ValidateAlphaNumeric(inputValue))
                {
                    ValidateLength(inputValue, 25, false, out errorValue);
                    if (errorValue.Trim().Length == 0)
                    {
                        deductionForm27.City = inputValue;
                    }
                    else
                    {
                        errflg = true;
                        deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder + 1, column[serialOrder], errorValue));
                    }
                }
                else
                {
                    errflg = true;
                    deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder + 1, column[serialOrder], "Specify Only alphanumeric characters"));

                }
            }
            serialOrder++;
            #endregion

            #region state
            inputValue = Convert.ToString(excelData.Rows[rowcount][serialOrder]).Trim();
            // State is mandatory and must equal a key of stateCollection; blank and unknown names
            // get different messages.
            if (inputValue.Length > 0)
            {
                deductionForm27.StateName = inputValue;
                // stateId is reused here only as the out target for the state id.
                if (stateCollection.TryGetValue(deductionForm27.StateName, out stateId))
                {
                    deductionForm27.StateID = stateId;
                }
                else
                {

                    errflg = true;
                    deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder + 1, column[serialOrder], "Select State from list"));
                }
            }
            else
            {

                errflg = true;
                deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder + 1, column[serialOrder], "Specify State from list"));
            }

            serialOrder++;

            #endregion

            #region Pin Code
            inputValue = Convert.ToString(excelData.Rows[rowcount][serialOrder]).Trim();
            if (inputValue.Length > 0)
            {
                if (ValidateNumber(inputValue))
                {
                    if (ValidateLength(inputValue, 7, false, out errorMessage))
                    {
                        // The 7-character ValidateLength check runs first, and the text must then
                        // be exactly 6 digits: 56001 passes the length check but fails here.
                        if (inputValue.Length == 6)
                        {
                            deductionForm27.Pincode = inputValue;
                        }
                        else
                        {
                            errflg = true;
                            deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder + 1, column[serialOrder], "Pincode should have 6 digits"));
                        }
                    }
                    else
                    {

                        errflg = true;
                        deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder + 1, column[serialOrder], errorMessage));
                    }

                }
                else
                {

                    errflg = true;
                    deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder + 1, column[serialOrder], "Specify Only Numbers"));
                }
            }
            serialOrder++;

            #endregion
            #region Contact Number
            inputValue = Convert.ToString(excelData.Rows[rowcount][serialOrder]).Trim();
            if (inputValue.Length > 0)
            {
                // A phone number must satisfy ValidatePhoneNumber and then the 11-character
                // ValidateLength limit. A ValidatePhoneNumber failure is reported as "Specify Only
                // Numbers".
                if (ValidatePhoneNumber(inputValue))
                {
                    if (ValidateLength(inputValue, 11, false, out errorMessage))
                    {
                        deductionForm27.Phone = inputValue;
                    }
                    else
                    {
                        errflg = true;
                        deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder + 1, column[serialOrder], errorMessage));
                    }

                }


                else
                {

                    errflg = true;
                    deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder + 1, column[serialOrder], "Specify Only Numbers"));

                }
            }
            serialOrder++;
            #endregion

            #region Email Id
            inputValue = Convert.ToString(excelData.Rows[rowcount][serialOrder]).Trim();
            
            if (inputValue.Length > 0)
            {
                // Email is optional; non-blank text must pass ValidateEmail.
                if (ValidateEmail(inputValue))
                {

                    deductionForm27.Email = inputValue;

                }
                else
                {
                    errflg = true;
                    deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder + 1, column[serialOrder], "Specify Valid Email"));

                }

            }
            serialOrder++;
            #endregion

            #region section
            inputValue = Convert.ToString(excelData.Rows[rowcount][serialOrder]).Trim();
            if (inputValue.Length > 0)
            {
                deductionForm27.SectionName = inputValue;
                if (taxSections.TryGetValue(deductionForm27.SectionName, out sectionId))
                {
                    // When the license feature for this financial year sets
                    // LIMIT_EXPORTED_DEDUCTIONS_FOR_194C and IsExcludeChallan returns false for
                    // the signed-in user, only section id 17 is accepted. Otherwise any section
                    // found in taxSections is accepted.
                    if ((ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.LIMIT_EXPORTED_DEDUCTIONS_FOR_194C]) && !new DeductionFacade().IsExcludeChallan(SessionHelper.Current.AuthenticationService.AuthenticatedUser.UserID))
                    {
                        // This error is reported at column 16 with the column name from
                        // Form26ColumnList, not from this import's column list.
                        if (sectionId != 17)
                        {
                            errflg = true;
                            deductionErrors.Add(CreateError(rowcount + headerRow, 16 , Form26ColumnList.ColumnNames[16], "Section should be only 195."));

                        }
                        else
                        {
                            deductionForm27.SectionID = sectionId;

                        }
                    }
                    else
                    {
                        deductionForm27.SectionID = sectionId;
                    }
                    // The credited date (column 18, or 19 with the IsKB ReferenceNo column) is read
                    // directly to check 194N's start of 01/09/2019, whatever the cursor position.
                    if (Common.ConvertToDateTime(excelData.Rows[rowcount][IsKB ? 19 : 18]) < Common.ConvertToDateTime("01/09/2019") && inputValue == "194N")
                    {
                        errflg = true;
                        deductionErrors.Add(CreateError(rowcount + headerRow, 16, Form26ColumnList.ColumnNames[16], "Section " + inputValue + " is applicable from 01/09/2019 onwards."));
                    }

                }
                else
                {
                    errflg = true;
                    deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder, column[serialOrder], "Section is not valid"));
                }
                // Sheet rows whose DeductionSerialNo is already linked must keep the stored
                // section. This runs even when the section lookup failed, in which case SectionID
                // still holds its initial value.
                int indexOfAddedDeduction = linkedDeductions.FindIndex(item => item.DeductionSerialNo == deductionForm27.DeductionSerialNo);
                if (indexOfAddedDeduction != -1 && deductionForm27.SectionID != linkedDeductions[indexOfAddedDeduction].SectionID )
                {
                   
                        errflg = true;
                        deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder, column[serialOrder], "Deduction is already linked with section " + linkedDeductions[indexOfAddedDeduction].SectionName + "; Section can not be updated"));

                    

                }
            }
            else
            {
                
                errflg = true;
                deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder, column[serialOrder], "Specify Section"));

            }
            serialOrder++;
            #endregion

            #region Amount of Cash Withdrawal
            // The cash-withdrawal cell is read for 194N rows in FinYear 2019 from quarter Q2
            // onwards, or in any FinYear after 2019. For any other row a non-blank cell is an
            // error.
            if (deductionForm27.SectionName.Equals("194N") &&
                ((Convert.ToInt32(SessionHelper.Current.FinYear) == 2019 && Common.ConvertToInt(cmbQuarter.SelectedItem.Value) >= (int)Quarter.Q2)
                || (Convert.ToInt32(SessionHelper.Current.FinYear) > 2019)))
            {
                    inputValue = excelData.Rows[rowcount][serialOrder].ToString().Trim();
                    if (inputValue.Length > 0)
                    {
                        if ((deductionForm27.SectionName.Equals("194N")) && ((Convert.ToInt32(SessionHelper.Current.FinYear) == 2019 && Common.ConvertToInt(cmbQuarter.SelectedItem.Value) >= (int)Quarter.Q2) || (Convert.ToInt32(SessionHelper.Current.FinYear) > 2019)))
                        {
                            if (ValidateDecimalNumber(inputValue))
                            {
                                // The amount is kept as the validated text in AMTCASHDRAWN and is
                                // compared numerically after the payment amount is read.
                                deductionForm27.AMTCASHDRAWN = inputValue;
                            }
                            else
                            {
                                errflg = true;
                                deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder + 1, column[serialOrder], "Specify Valid Amount"));
                            }
                        }
                        else
                        {
                            errflg = true;
                            deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder + 1, column[serialOrder], "Allowed for Section 194N only"));
                        }
                    }
                    else if (((Convert.ToInt32(SessionHelper.Current.FinYear) != 2019 || Common.ConvertToInt(cmbQuarter.SelectedItem.Value) < (int)Quarter.Q2)
                    && (Convert.ToInt32(SessionHelper.Current.FinYear) <= 2019))
                    || (Common.ConvertToInt(cmbForm.SelectedItem.Value) != (int)FormName.Form26Q && Common.ConvertToInt(cmbForm.SelectedItem.Value) != (int)FormName.Form27Q)
                    || !(deductionForm27.SectionName.Equals("194N")))
                    {
                    }
                    else
                    {
                        // Inside this block the year and 194N tests already hold, so a blank cash
                        // amount is refused only when the selected form is Form26Q or Form27Q. For
                        // other forms the empty branch above lets it through.
                        errflg = true;
                        deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder + 1, column[serialOrder], "Specify 'Amt. of Cash Withdrawal'."));
                    }
            }
            else
            {
                // Outside the 194N window any text in this cell is an error, reported at the fixed
                // column 15 with column[15] as its name.
                inputValue = excelData.Rows[rowcount][serialOrder].ToString().Trim();
                if (inputValue.Length > 0)
                {
                    // A 194N row lands here only when the year and quarter fall before FinYear
                    // 2019 Q2, so the message gives the section's start date.
                    if (deductionForm27.SectionName.Equals("194N"))
                    {
                        errflg = true;
                        deductionErrors.Add(CreateError(rowcount + headerRow, 15, column[15], "Section 194N is applicable from 01/09/2019 onwards."));
                    }
                    else
                    {
                        errflg = true;
                        deductionErrors.Add(CreateError(rowcount + headerRow, 15, column[15], "Amount of Cash Withdrawal is allowed for Section 194N only"));
                    }
                }
            }
            serialOrder++;
            #endregion

            #region amount of payment
            // Amount of payment is mandatory and must be a valid decimal; its errors report
            // serialOrder as the column, without the + 1.
            inputValue = Convert.ToString(excelData.Rows[rowcount][serialOrder]).Trim();
            if (inputValue.Length > 0)
            {
                if (ValidateDecimalNumber(inputValue))
                {

                    deductionForm27.AmountOfPayment = Convert.ToDouble(inputValue);
                }
                else
                {

                    errflg = true;
                    deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder, column[serialOrder], "Specify Valid Amount"));
                }
            }
            else
            {

                errflg = true;
                deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder, column[serialOrder], "Specify Amount of payment "));

            }
            serialOrder++;
            #endregion

            #region cashwithdrawal validation
            // For 194N the cash withdrawn may not exceed the payment. A payment of 50000 with cash
            // of 60000 is refused, while cash of 50000 is accepted.
            if (deductionForm27.SectionName.Equals("194N") &&
                Common.ConvertToDouble(deductionForm27.AmountOfPayment) < Common.ConvertToDouble(deductionForm27.AMTCASHDRAWN))
            {
                errflg = true;
                deductionErrors.Add(CreateError(rowcount + headerRow, 15, column[15], "Value must be less or equal to Amount of Payment."));
            }
            #endregion

            #region Date Credited
            inputValue = Convert.ToString(excelData.Rows[rowcount][serialOrder]).Trim();
            if (inputValue.Length > 0)
            {
                // Excel date serials are turned into text here in the same way as in the challan
                // pass.
                if (excelData.Rows[rowcount][serialOrder].GetType().ToString().ToUpper() == "SYSTEM.DOUBLE")
                {
                    inputValue = DateTime.FromOADate(Common.ConvertToDouble(inputValue)).ToString("dd/MM/yyyy");
                }
                if (ValidateDate(inputValue))
                {
                    // After the format check, the ValidateDate overload with one flag decides the
                    // financial-year rule, reported as "Date should be with in financial year".
                    if (ValidateDate(inputValue, true))
                    {
                        // A true result from ValidateCreditedDateQuarter counts as a failure and
                        // is reported as a date beyond the current quarter.
                        if (!ValidateCreditedDateQuarter(inputValue))
                        {
                            if (deductionForm27.SectionName == "194LD")
                            {
                                if (DateTime.Compare(new DateTime(2013, 6, 1), Common.ConvertToDateTime(inputValue)) > 0)
                                {
                                    errflg = true;
                                    // The 194LD and 194LC date failures of a deduction row are
                                    // added to challanErrors, with the deduction sheet's column
                                    // name. They therefore appear in the ChallanErrorList table of
                                    // the error file.
                                    challanErrors.Add(CreateError(rowcount + headerRow, serialOrder, column[serialOrder], "Section '194LD' is Applicable from '01/06/2013' to '31/05/2015'.\nSpecify Valid date."));
                                }
                                else
                                {
                                    deductionForm27.AmountPaidCreditedDate = Convert.ToDateTime(inputValue);
                                }
                            }
                            else if (deductionForm27.SectionName == "194LC")
                            {
                                if (DateTime.Compare(new DateTime(2012, 7, 1), Common.ConvertToDateTime(inputValue)) > 0)
                                {
                                    errflg = true;
                                    challanErrors.Add(CreateError(rowcount + headerRow, serialOrder, column[serialOrder], "Section '194LC' is Applicable from '01/07/2012' to '31/05/2015'.\nSpecify Valid date."));
                                }
                                else
                                {
                                    deductionForm27.AmountPaidCreditedDate = Convert.ToDateTime(inputValue);
                                }
                            }
                            else
                            {
                                deductionForm27.AmountPaidCreditedDate = Convert.ToDateTime(inputValue);
                            }
                        }
                        else
                        {
                            errflg = true;
                            deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder + 1, column[serialOrder], "Date should not be greater than that of current quarter"));
                        }
                    }
                    else
                    {

                        errflg = true;
                        deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder, column[serialOrder], "Date should be with in financial year"));
                    }
                }
                else
                {
                    errflg = true;
                    deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder, column[serialOrder], "Specify Valid Date"));

                }
            }
            else
            {
                errflg = true;
                deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder, column[serialOrder], "Specify Amount Paid/Credited Date "));
            }
            serialOrder++;

            #endregion

            #region Tax rate
            inputValue = Convert.ToString(excelData.Rows[rowcount][serialOrder]).Trim();
            if (inputValue.Length > 0)
            {
                if (ValidateDecimalNumber(inputValue))
                {
                    // Rates must stay below 100: 99.99 is accepted and 100 is refused. The
                    // surcharge and cess rates follow the same rule.
                    if (Convert.ToDouble(inputValue) < 100)
                    {
                        deductionForm27.IncomeTaxRate = Convert.ToDouble(inputValue);
                    }
                    else
                    {
                        errflg = true;
                        deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder, column[serialOrder], "Rate cannot be more than or equal to 100"));
                    }
                }
                else
                {

                    errflg = true;
                    deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder, column[serialOrder], "Specify Valid Rate"));

                }
            }
            serialOrder++;
            #endregion

            #region Tax amount
            inputValue = Convert.ToString(excelData.Rows[rowcount][serialOrder]).Trim();
            if (inputValue.Length > 0)
            {
                if (ValidateDecimalNumber(inputValue))
                {

                    deductionForm27.IncomeTaxAmount = Convert.ToDouble(inputValue);
                }
                else
                {

                    errflg = true;
                    deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder, column[serialOrder], "Specify Valid Amount"));

                }
            }
            serialOrder++;
            #endregion

            #region surcharge rate
            inputValue = Convert.ToString(excelData.Rows[rowcount][serialOrder]).Trim();
            if (inputValue.Length > 0)
            {
                if (ValidateDecimalNumber(inputValue))
                {

                    if (Convert.ToDouble(inputValue) < 100)
                    {

                        deductionForm27.SurchargeRate = Convert.ToDouble(inputValue);
                    }
                    else
                    {
                        errflg = true;
                        deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder, column[serialOrder], "Rate cannot be more than or equal to 100"));
                    }
                }
                else
                {
                    errflg = true;
                    deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder, column[serialOrder], "Specify Valid Rate"));

                }
            }
            serialOrder++;
            #endregion
            #region Surcharge amount
            inputValue = Convert.ToString(excelData.Rows[rowcount][serialOrder]).Trim();
            if (inputValue.Length > 0)
            {
                if (ValidateDecimalNumber(inputValue))
                {
                    deductionForm27.SurchargeAmount = Convert.ToDouble(inputValue);
                }

                else
                {
                    errflg = true;
                    deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder, column[serialOrder], "Specify Valid Amount"));

                }
            }
            serialOrder++;
            #endregion

            #region cess rate
            inputValue = Convert.ToString(excelData.Rows[rowcount][serialOrder]).Trim();
            if (inputValue.Length > 0)
            {
                if (ValidateDecimalNumber(inputValue))
                {
                    if (Convert.ToDouble(inputValue) < 100)
                    {
                        deductionForm27.CessRate = Convert.ToDouble(inputValue);
                    }
                    else
                    {
                        errflg = true;
                        deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder, column[serialOrder], "Rate cannot be more than or equal to 100"));
                    }
                }
                else
                {
                    errflg = true;
                    deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder, column[serialOrder], "Specify Valid Rate"));
                }
            }
            serialOrder++;
            #endregion

            #region cess amount
            inputValue = Convert.ToString(excelData.Rows[rowcount][serialOrder]).Trim();
            if (inputValue.Length > 0)
            {
                if (ValidateDecimalNumber(inputValue))
                {
                    deductionForm27.CessAmount = Convert.ToDouble(inputValue);
                }

                else
                {

                    errflg = true;
                    deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder, column[serialOrder], "Specify Valid Amount"));

                }
            }
            serialOrder++;
            #endregion

            #region Deducted date

            inputValue = Convert.ToString(excelData.Rows[rowcount][serialOrder]).Trim();
            if (inputValue.Length > 0)
            {
                if (excelData.Rows[rowcount][serialOrder].GetType().ToString().ToUpper() == "SYSTEM.DOUBLE")
                {
                    inputValue = DateTime.FromOADate(Common.ConvertToDouble(inputValue)).ToString("dd/MM/yyyy");
                }
                // A deducted date is allowed only when income tax, surcharge and cess are not all
                // zero. It must then parse, must not fall in a previous quarter, and must be on or
                // after the paid or credited date.
                if (deductionForm27.IncomeTaxAmount + deductionForm27.SurchargeAmount + deductionForm27.CessAmount != 0)
                {
                    if (ValidateDate(inputValue))
                    {
                        if (!ValidateTaxDedDateQuarter(inputValue))
                        {
                            // Uses the AmountPaidCreditedDate from earlier in the row, so the
                            // credited date must be read first. A paid date of 15/07 with a
                            // deducted date of 10/07 gives a positive Compare and is refused.
                            if (DateTime.Compare(deductionForm27.AmountPaidCreditedDate, Convert.ToDateTime(inputValue)) > 0)
                            {
                                errflg = true;
                                deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder, column[serialOrder], "Tax Deducted Date should be greater than or equal to Paid/Credited Date"));
                            }
                            else
                            {
                                deductionForm27.TaxDeductedDate = Convert.ToDateTime(inputValue);
                            }
                        }
                        else
                        {
                            errflg = true;
                            deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder, column[serialOrder], "Date of deduction should not be that of previous quarter"));
                        }
                    }
                    else
                    {
                        errflg = true;
                        deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder, column[serialOrder], "Specify Valid Date"));

                    }
                }
                else
                {
                    // A zero total tax together with a deducted date is refused.
                    errflg = true;
                    deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder, column[serialOrder], "Taxdeducted Amount is zero.So,no need to specify taxdeducted date."));
                }
            }
            else
            {
                // A blank date is refused only when the total tax is above zero; with zero tax a
                // blank cell is fine.
                if (deductionForm27.IncomeTaxAmount + deductionForm27.SurchargeAmount + deductionForm27.CessAmount > 0)
                {
                    errflg = true;
                    deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder, column[serialOrder], "TaxDeducted amount is entered; TaxDeducted date is mandatory"));
                }
            }
            serialOrder++;
            #endregion

            #region bookentryreason
            inputValue = Convert.ToString(excelData.Rows[rowcount][serialOrder]).Trim();
            if (inputValue.Length > 0)
            {
                // Book entry text is taken as written, with no check.
                deductionForm27.BookEntryString = inputValue;
            }
            serialOrder++;
            #endregion

            #region nondeductionreason
            inputValue = Convert.ToString(excelData.Rows[rowcount][serialOrder]).Trim();
            if (inputValue.Length > 0)
            {

                // This reason is compared with the readable string of the Form26 enum value. It
                // needs section 194N, and when any tax is deducted it adds only a warning, which
                // does not set errflg or block the row.
                if (inputValue.Equals(EnumToHumanReadable.StringFor(NonDeductionReasonForForm26.WITHOUT_PAYMENT_OF_TAX)))
                {
                    if (deductionForm27.SectionName != "194N")
                    {
                        errflg = true;
                        deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder, column[serialOrder], "Remarks '" + inputValue + "' is applicable for 194N only."));
                    }
                    if ((deductionForm27.IncomeTaxAmount + deductionForm27.CessAmount + deductionForm27.SurchargeAmount) > 0)
                    {
                        lstWarningMsg.Add(CreateError(rowcount + headerRow, serialOrder, column[serialOrder], "Remarks '" + inputValue + "', deduction amount should be zero."));

                    }
                }
                // DONNOT_VALIDATE_PAN is refused when FinYear is the string "2009"; in every other
                // case the else branch applies.
                if (inputValue.Equals(EnumToHumanReadable.StringFor(NonDeductionReasonForForm27.DONNOT_VALIDATE_PAN)) && SessionHelper.Current.FinYear.Equals("2009"))
                {
                    errflg = true;
                    deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder, column[serialOrder], inputValue + " is not applicable for finacial year 2009-10"));
                }
                else
                {
                    // The software-vendor reason is refused for every section id other than 17.
                    if (inputValue.Equals(EnumToHumanReadable.StringFor(NonDeductionReasonForForm27.SOFTWARE_VENDER_TRANSACTION)) && deductionForm27.SectionID != 17)
                    {
                        // Both branches refuse the row; the deducted date only chooses the
                        // message. A date before 1 July 2012 that is not Common.DefaultDate gives
                        // the applicability message, and any other date gives the section message.
                        if (deductionForm27.TaxDeductedDate < new DateTime(2012, 7, 1) && deductionForm27.TaxDeductedDate != Common.DefaultDate)
                        {
                            errflg = true;
                            deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder, column[serialOrder], "NonDeduction Reason 'Software Vendor Transaction' is Applicable from '01/07/2012'."));
                        }
                        else
                        {
                            errflg = true;
                            deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder, column[serialOrder], "For the given section 'Non Deduction Reason' cannot be '" + inputValue + "'"));
                        }
                    }
                    else
                    {
                        deductionForm27.NonDeductionReasonString = inputValue;
                    }

                    // This assignment runs after the software-vendor check.
                    // NonDeductionReasonString therefore ends up holding every reason text except
                    // DONNOT_VALIDATE_PAN, which is stored only when income tax, surcharge and
                    // cess do not sum to zero.
                    if (!inputValue.Equals(EnumToHumanReadable.StringFor(NonDeductionReasonForForm27.DONNOT_VALIDATE_PAN)))
                    {
                        deductionForm27.NonDeductionReasonString = inputValue;
                    }
                    else
                    {

                        if (deductionForm27.IncomeTaxAmount + deductionForm27.SurchargeAmount + deductionForm27.CessAmount == 0)
                        {
                            errflg = true;
                            deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder, column[serialOrder], "For selected NonDeduction Reason TotalDeducted amount should be greater than 0"));
                        }
                        else
                        {
                            deductionForm27.NonDeductionReasonString = inputValue;
                        }
                    }
                }

            }
            serialOrder++;

            #endregion


            #region Certificate_No
            
            // The certificate number is read only for FinYear above 2012, matching the header
            // list. Non-blank text must be alphanumeric and is stored in upper case.
            if (Common.ConvertToInt(SessionHelper.Current.FinYear) > 2012)
            {

                inputValue = Convert.ToString(excelData.Rows[rowcount][serialOrder]).Trim();
                if (inputValue.Length > 0)
                {
                    if (ValidateAlphaNumeric(inputValue))
                    {
                        deductionForm27.CertNo = inputValue.ToUpper();
                    }
                    else
                    {
                        errflg = true;
                        deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder + 1, column[serialOrder], "Special characters are not allowed for certificate no."));
                    }

                }
                else if (deductionForm27.NonDeductionReason == NonDeductionReasonForForm27.LOWER_RATE_CERTIFICATE ||
                         deductionForm27.NonDeductionReason == NonDeductionReasonForForm27.NIL_RATE_CERTIFICATE)
                {
                    // A blank certificate number is refused only when NonDeductionReason is the
                    // lower-rate or nil-rate certificate value.
                    errflg = true;
                    deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder + 1, column[serialOrder], "For selected NonDeduction Reason Certificate No is mandatory."));

                }

                serialOrder++;
            }

            #endregion  

            #region grossingup
            inputValue = Convert.ToString(excelData.Rows[rowcount][serialOrder]).Trim();
            // The grossing-up indicator is mandatory and is stored as text in
            // GrossingUpIndicatorExport.
            if (inputValue.Length > 0)
            {
                deductionForm27.GrossingUpIndicatorExport = inputValue;
            }
            else
            {
                errflg = true;
                deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder, column[serialOrder], "Select Grossing up indicator"));
            }
            serialOrder++;
            #endregion

            #region ofrate

            if (Common.ConvertToInt(SessionHelper.Current.FinYear) > 2012)
            {
                inputValue = Convert.ToString(excelData.Rows[rowcount][serialOrder]).Trim();
                if (inputValue.Length > 0)
                {

                    // Matched ignoring case: IT ACT gives 'A' and DTAA gives 'B'. Any other text
                    // leaves the space set at the top of the row and adds no error.
                    switch (inputValue.ToUpper())
                    {

                        case "IT ACT":
                            deductionForm27.RateAsPer = 'A';
                            break;
                        case "DTAA":
                            deductionForm27.RateAsPer = 'B';
                            break;
                    }

                }
                serialOrder++;
            }
            #endregion
            #region Ack No
            if (Common.ConvertToInt(SessionHelper.Current.FinYear) > 2012)
            {

                inputValue = Convert.ToString(excelData.Rows[rowcount][serialOrder]).Trim();
                if (inputValue.Length > 0)
                {
                    // The result of ValidateAckNo is not used; the errorMessage it fills decides
                    // the outcome, and an empty message means the number is accepted.
                    ValidateAckNo(inputValue, out errorMessage);
                    if (errorMessage.Length == 0)
                    {
                        deductionForm27.AckNo = inputValue.ToUpper();
                    }
                    else
                    {
                        errflg = true;
                        deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder, column[serialOrder], errorMessage));
                    }
                }
                serialOrder++;
            }
            #endregion
            // Nature of remittance and country are mandatory for FinYear above 2012. A name found
            // in the lookup table sets the id, while a non-blank name missing from the table
            // leaves -1 and adds no error.
            int matchCount = 0;
            if (Common.ConvertToInt(SessionHelper.Current.FinYear) > 2012)
            {
                inputValue = Convert.ToString(excelData.Rows[rowcount][serialOrder]).Trim();
                if (inputValue.Length > 0)
                {

                    // The table value is trimmed, and both sides are upper-cased before comparing,
                    // so a stored " Xyz " matches a sheet value of xyz.
                    matchCount = dtNatureOfRemittance.AsEnumerable().Where(item => item.Field<string>("PARTICULARS").Trim().ToUpper() == inputValue.ToUpper()).Count();
                    if (matchCount > 0)
                    {
                        // The same filter runs again to take the ID of the first matching row;
                        // when names are duplicated, the first in table order wins.
                        deductionForm27.RemittanceID = dtNatureOfRemittance.AsEnumerable().Where(item => item.Field<string>("PARTICULARS").Trim().ToUpper() == inputValue.ToUpper()).First().Field<int>("ID");
                    }
                }
                else
                {
                    errflg = true;
                    deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder, column[serialOrder], "Select Nature of Remittance"));

                }
                serialOrder++;
            }
            if (Common.ConvertToInt(SessionHelper.Current.FinYear) > 2012)
            {
                inputValue = Convert.ToString(excelData.Rows[rowcount][serialOrder]).Trim();
                if (inputValue.Length > 0)
                {
                    // Countries are matched the same way on COUNTRYNAME, and CountryID takes the
                    // COUNTRYCODE column of the first match.
                    matchCount = dtCountries.AsEnumerable().Where(item => item.Field<string>("COUNTRYNAME").Trim().ToUpper() == inputValue.ToUpper()).Count();
                    if (matchCount > 0)
                    {
                        deductionForm27.CountryID = dtCountries.AsEnumerable().Where(item => item.Field<string>("COUNTRYNAME").Trim().ToUpper() == inputValue.ToUpper()).First().Field<int>("COUNTRYCODE");
                    }
                }
                else
                {
                    errflg = true;
                    deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder, column[serialOrder], "Select Country of Residence"));

                }
                serialOrder++;

            }


            #region slno

            inputValue = Convert.ToString(excelData.Rows[rowcount][serialOrder]).Trim();
            // A blank cell or 0 leaves ChallanSerialNo at -1, meaning the deduction has no challan
            // link.
            if (inputValue.Length > 0 && inputValue != "0")
            {
                // The sum is at least zero whenever the tax fields are non-negative, so a row with
                // no tax deducted can still link to a challan.
                if (deductionForm27.IncomeTaxAmount + deductionForm27.SurchargeAmount + deductionForm27.CessAmount >= 0)
                {

                    if (ValidateNumber(inputValue))
                    {
                        // The link is checked against the challans accepted in this import, not
                        // against the linked challans fetched earlier. When the challan pass
                        // failed, this list is empty and every link is refused.
                        if (form27Import.ChallansForm27.Count > 0)
                        {
                            int index = form27Import.ChallansForm27.FindIndex(item => item.ChallanSerialNo == Convert.ToInt32(inputValue));
                            if (index != -1)
                            {
                                // The deduction and the challan must carry the same SectionID.
                                if (deductionForm27.SectionID == form27Import.ChallansForm27[index].SectionID)
                                {
                                    deductionForm27.ChallanSerialNo = Convert.ToInt32(inputValue);
                                }
                                else
                                {
                                    errflg = true;
                                    deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder, column[serialOrder], "Section should be same for both deduction and challan"));
                                }

                            }
                            else
                            {
                                errflg = true;
                                deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder, column[serialOrder], "Challan Serial No doesnt Exists"));
                            }
                        }
                        else
                        {
                            errflg = true;
                            deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder, column[serialOrder], "Challan Serial No doesnt Exists"));
                        }
                    }
                    else
                    {
                        errflg = true;
                        deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder, column[serialOrder], "Specify only Number"));

                    }
                }
            }

            #region CBI

            // With IsCBI three more cells follow: an additional field cut to 25 characters, a
            // mandatory Customer ID of at most 20 characters, and a transaction sequence number
            // cut to 20 characters.
            if (IsCBI)
            {
                inputValue = Convert.ToString(excelData.Rows[rowcount][serialOrder]).Trim();
                if (inputValue.Length > 0)
                {
                    deductionForm27.ADDITIONALFIELD1 = (inputValue.Length > 25) ? inputValue.Substring(0, 25) : inputValue;
                }
                serialOrder++;

                inputValue = Convert.ToString(excelData.Rows[rowcount][serialOrder]).Trim();
                if (inputValue.Length == 0)
                {
                    errflg = true;
                    // These entries use the literal "Customer ID" as the column name.
                    deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder, "Customer ID", "Specify valid Customer ID"));
                }
                else if (inputValue.Length > 20)
                {
                    errflg = true;
                    deductionErrors.Add(CreateError(rowcount + headerRow, serialOrder, "Customer ID", "Customer ID cannot be more than 20 characters."));
                }
                else
                {
                    deductionForm27.CustID = inputValue;
                }
                serialOrder++;

                inputValue = Convert.ToString(excelData.Rows[rowcount][serialOrder]).Trim();
                if (inputValue.Length > 0)
                {
                    deductionForm27.TRANSACTIONSEQNO = (inputValue.Length > 20) ? inputValue.Substring(0, 20) : inputValue;
                }
                serialOrder++;
            }

            #endregion
            #endregion

            #region Validating rate and amount of incometax,surcharge and cess.
            // Rate and amount form a pair: if either is above zero, the other must not be zero. A
            // rate of 10 with an amount of 0 gives the amount error, and an amount of 500 with a
            // rate of 0 gives the rate error.
            if (deductionForm27.IncomeTaxRate > 0 || deductionForm27.IncomeTaxAmount > 0)
            {
                if (deductionForm27.IncomeTaxRate == 0)
                {
                    errflg = true;
                    // These pair errors use fixed column numbers 20 to 25, with names from the
                    // full Form27ColumnList.ColumnNames regardless of IsKB or FinYear.
                    deductionErrors.Add(CreateError(rowcount + headerRow, 20, Form27ColumnList.ColumnNames[20], "IncomeTax Amount is specified;IncomeTax Rate should be specified"));
                }
                if (deductionForm27.IncomeTaxAmount == 0)
                {
                    errflg = true;
                    deductionErrors.Add(CreateError(rowcount + headerRow, 21, Form27ColumnList.ColumnNames[21], "IncomeTax Rate is specified;IncomeTax Amount should be specified"));
                }

            }
            if (deductionForm27.SurchargeRate > 0 || deductionForm27.SurchargeAmount > 0)
            {
                if (deductionForm27.SurchargeRate == 0)
                {
                    errflg = true;
                    deductionErrors.Add(CreateError(rowcount + headerRow, 22, Form27ColumnList.ColumnNames[22], "Surcharge Amount is specified;Surcharge Rate should be specified"));
                }
                if (deductionForm27.SurchargeAmount == 0)
                {
                    errflg = true;
                    deductionErrors.Add(CreateError(rowcount + headerRow, 23, Form27ColumnList.ColumnNames[23], "Surcharge Rate is specified;Surcharge Amount should be specified"));
                }

            }
            if (deductionForm27.CessRate > 0 || deductionForm27.CessAmount > 0)
            {
                if (deductionForm27.CessRate == 0)
                {
                    errflg = true;
                    deductionErrors.Add(CreateError(rowcount + headerRow, 24, Form27ColumnList.ColumnNames[24], "Cess Amount is specified;Cess Rate should be specified"));
                }
                if (deductionForm27.CessAmount == 0)
                {
                    errflg = true;
                    deductionErrors.Add(CreateError(rowcount + headerRow, 25, Form27ColumnList.ColumnNames[25], "Cess Rate is specified;Cess Amount should be specified"));
                }
            }
            // A row carrying one of the three literal PAN values at section id 17 may not give the
            // software-vendor reason. Both end-of-row checks report at column 28.
            if (!isPan && deductionForm27.SectionID == 17 && deductionForm27.NonDeductionReason == NonDeductionReasonForForm27.SOFTWARE_VENDER_TRANSACTION)
            {
                errflg = true;
                deductionErrors.Add(CreateError(rowcount + headerRow, 28, Form27ColumnList.ColumnNames[28], "Deductee does not have 'Structurally Valid PAN'.Non Deduction reason as 'Software Vendor Transaction' should not be given."));
            }
            // A row with zero total tax, no stored non-deduction reason and no challan link is
            // refused.
            if (deductionForm27.IncomeTaxAmount + deductionForm27.SurchargeAmount + deductionForm27.CessAmount == 0 && deductionForm27.NonDeductionReasonString == "" && deductionForm27.ChallanSerialNo == -1)
            {
                errflg = true;
                deductionErrors.Add(CreateError(rowcount + headerRow, 28, Form27ColumnList.ColumnNames[28], "Deductee does not have 'Structurally Valid PAN'.Non Deduction reason as 'Software Vendor Transaction' should not be given."));
            }
            #endregion
            deductionForm27.BranchID = SessionHelper.Current.SelectedBranchID;
            deductionForm27.Quarter = Convert.ToInt32(cmbQuarter.SelectedItem.Value);
            deductionForm27.FormID = Convert.ToInt32(cmbForm.SelectedItem.Value);
            deductionForm27.Mode = "O";
            // Part-payment ids are consulted only when existing records are kept; a matching
            // DeductionSerialNo marks the row as containing a part payment.
            if (!chkDeleteRecords.Checked && existPartPaymentId.Count > 0)
            {
                if (existPartPaymentId.Exists(item => item == deductionForm27.DeductionSerialNo))
                {
                    containsPartPayment = true;
                }
            }
            // Rows are kept only while errflg is false. A repeated DeductionSerialNo replaces the
            // earlier entry in place, so the last row wins and ValidateDuplicateRecords later
            // receives one entry per serial number.
            if (!errflg)
            {
                if (!containsPartPayment)
                {
                    int index = lstDeduction.FindIndex(item => item.DeductionSerialNo == deductionForm27.DeductionSerialNo);
                    if (index == -1)
                    {
                        lstDeduction.Add(deductionForm27);
                    }
                    else
                    {
                        lstDeduction[index] = deductionForm27;
                    }
                }
                else
                {
                    // The row is left out, and its entry goes to the separate part-payment out
                    // list. errflg is not set, so other rows continue to be kept.
                    listOfPartPaymentErrors.Add(CreateError(rowcount + headerRow, 0, Form27ColumnList.ColumnNames[0], "Deduction consists of partpayment;So,deduction is not imported"));
                }
            }
        }
        // Any failure in either pass empties DeductionsForm27.
        if (errflg)
        {
            form27Import.DeductionsForm27 = new List<DeductionForm27>();
            lstDeduction = null;

        }
        else
        {
            form27Import.DeductionsForm27 = lstDeduction;
        }
        #endregion

        #region return warnings
        if (lstWarningMsg.Count > 0)
        {
            // ConvertToDataSet receives the ErrorList element type, read from the list's generic
            // type argument.
            DataSet DeductionWarningList = ListConvertor.ConvertToDataSet(lstWarningMsg.GetType().GetGenericArguments()[0], lstWarningMsg);
            DataSet dsWarnings = new DataSet();


            // The table is copied before it is added because a DataTable that already belongs to
            // one DataSet cannot be added to another.
            DataTable dtWarnings = DeductionWarningList.Tables[0].Copy(); dtWarnings.TableName = "DeductionWarningList";

            dsWarnings.Tables.Add(dtWarnings);

            GenerateWarningsFile(dsWarnings, filepath);

            // Warnings do not stop the import; every later exit assigns errorMessage again.
            errorMessage = "Warnings : Some Error found in uploaded file";
        }
        #endregion

        #region return error list
        // Errors from either pass end the method with false. Both tables, one of which may be
        // empty, are written into one DataSet for GenerateErrorFile.
        if (deductionErrors.Count > 0 || challanErrors.Count > 0)
        {



            DataSet DeductionErrorList = ListConvertor.ConvertToDataSet(deductionErrors.GetType().GetGenericArguments()[0], deductionErrors);
            DataSet ChallanErrorList = ListConvertor.ConvertToDataSet(challanErrors.GetType().GetGenericArguments()[0], challanErrors);
            DataSet dsData = new DataSet();


            // Both tables are copied for the same reason as the warning table, then named so the
            // two lists can be told apart in the file.
            DataTable dt = DeductionErrorList.Tables[0].Copy(); dt.TableName = "DeductionErrorList";
            DataTable dt1 = ChallanErrorList.Tables[0].Copy(); dt1.TableName = "ChallanErrorList";
            dsData.Tables.Add(dt);
            dsData.Tables.Add(dt1);
            GenerateErrorFile(dsData, filepath);

            errorMessage = "Invalid data found in uploaded file";
            return false;
        }
        #endregion

        //validate for Duplicate deudctions..

        if (form27Import.DeductionsForm27.Count() > 0)
        {
            // Reaching this point means both error lists are empty. Because every errflg
            // assignment comes with an error entry, errflg is false, and lstChallan and
            // lstDeduction still hold the parsed rows.
            deductionErrors = ValidateDuplicateRecords(form27Import.DeductionsForm27);

            if (deductionErrors.Count > 0)
            {
                DataSet dsDuplicateErrors = ListConvertor.ConvertToDataSet(deductionErrors.GetType().GetGenericArguments()[0], deductionErrors);
                // This DataSet is new and holds only the duplicate list, so its table is renamed
                // in place without a copy.
                dsDuplicateErrors.Tables[0].TableName = "DeductionErrorList";
                GenerateErrorFile(dsDuplicateErrors, filepath);
                errorMessage = "Invalid data found in uploaded file";
                return false;
            }
        }



        #region Validating challan tax amount with sum of deductions.
        // serialNumber counts positions in lstChallan from 1 and is used as the row in the error
        // entry instead of the sheet row: the third accepted challan is reported as row 3.
        int serialNumber = 0;
        foreach (Challan challan in lstChallan)
        {
            serialNumber++;
            // Each challan's income tax, surcharge and cess must cover the sums over the
            // deductions linked to it. Challan income tax of 1000 against linked amounts of 600
            // and 500, which sum to 1100, is refused.
            List<DeductionForm27> deductionIncludedInChallan = lstDeduction.FindAll(e => e.ChallanSerialNo == challan.ChallanSerialNo);
            if (deductionIncludedInChallan.Count > 0)
            {
                if (challan.IncomeTax < deductionIncludedInChallan.Select(ded => ded.IncomeTaxAmount).Sum())
                {
                    // Column indexes 2, 4 and 5 and their names come from the unmodified
                    // ChallanColumnNames.
                    challanErrors.Add(CreateError(serialNumber, 2, Form27ColumnList.ChallanColumnNames[2], "Specified Income Tax Amount is less than Sum of Deductions Income Tax amount linked "));
                }
                if (challan.Surcharge < deductionIncludedInChallan.Select(ded => ded.SurchargeAmount).Sum())
                {
                    challanErrors.Add(CreateError(serialNumber, 4, Form27ColumnList.ChallanColumnNames[4], "Specified Surcharge  Amount is less than Sum of Deductions Surcharge linked "));
                }
                if (challan.EducationCess < deductionIncludedInChallan.Select(ded => ded.CessAmount).Sum())
                {
                    challanErrors.Add(CreateError(serialNumber, 5, Form27ColumnList.ChallanColumnNames[5], "Specified Cess Amount  is less than Sum of Deductions Cess amount linked "));
                }
            }
        }
        #endregion
        // Only the challan table is written for these coverage errors, and unlike the earlier
        // challan checks they do not involve errflg.
        if (challanErrors.Count > 0)
        {
            DataSet dsChallanErrors = ListConvertor.ConvertToDataSet(challanErrors.GetType().GetGenericArguments()[0], challanErrors);
            dsChallanErrors.Tables[0].TableName = "ChallanErrorList";
            GenerateErrorFile(dsChallanErrors, filepath);
            errorMessage = "Invalid data found in uploaded file";
            return false;
        }
        // All checks passed: errorMessage is cleared, replacing any warning text, and form27Import
        // holds the parsed challans and deductions.
        errorMessage = "";
        return true;

    }
}
