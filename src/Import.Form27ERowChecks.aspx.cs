/*
 * Validates an uploaded Form27E Excel workbook of challans and deductions and loads it for the
 * branch, form and quarter chosen on the page. The method reads two sheets into DataTables and
 * checks each heading row against Form27EColumnList. It then walks the challan rows and the
 * deduction rows, turning each cell into a field of a Challan or DeductionForm27 and recording
 * each failed check as an ErrorList entry that carries the sheet row, column index and column
 * name. Lookups fetched once at the start drive many of the checks: states, tax sections, banks,
 * linked challans and deductions, and part-payment IDs. Challans are read first because deductions
 * link to them by serial number. Errors are passed to GenerateErrorFile with the upload path and
 * the method returns false; otherwise the out object holds both lists.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Collections.Generic;
using System.Web.Services;
using System.Text.RegularExpressions;
using Jalsano.Framework.Utils;
using Excel;

using Jalsano.Framework;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.BusinessLayer;
using Jalsano.TDS.BusinessLayer.Facade;

public partial class Import : BasePage, IRequiresSessionState
{
#region Form27 Excel Import

    /// <summary>
    /// Returns true only when every check passes, leaving form27Import holding the challans and
    /// deductions to import. Otherwise errorMessage says why, and for cell errors an error workbook
    /// is produced through GenerateErrorFile. The selected branch comes from the session, and the
    /// form, quarter and delete flag from the page controls. listOfPartPaymentErrors can be filled
    /// even on success: it names deduction rows left out because their serial number already has
    /// part payments, and those rows do not make the import fail.
    /// </summary>
    private bool ImportExcelForm27E(string filepath, out ImportExportForm27 form27Import, out string errorMessage, out List<ErrorList> listOfPartPaymentErrors)
    {
        form27Import = new ImportExportForm27();
        listOfPartPaymentErrors = new List<ErrorList>();
        string strError = string.Empty;
        string inputValue = string.Empty;
        // Fetched once for the branch. Every deduction row that uses one of the three PAN
        // placeholder texts passes this same starting value to GetMaxPanReference to get its
        // PANREFERENCE.
        string maxPanReference = new DeducteeFacade().GetMaxPanReference(SessionHelper.Current.SelectedBranchID, false);

        // Row 0 of each sheet holds the headings that are checked below, and rows 0 and 1 are
        // skipped, so data rows start at index 2. Error rows are reported as rowNo + headerRow. For
        // example, index 2 is reported as row 3.
        int rowNo = 2;
        // Set from the deductor record only when the challan sheet has rows, and 0 otherwise. Only
        // the value 1 lets column 14 accept the Transfer Voucher mode text.
        int statusID = 0;
        int headerRow = 1;
        // One flag shared by both sheets and never reset. Once any challan or deduction cell
        // fails, it stays true. That empties the challan list, and it also stops every later
        // deduction row from being collected.
        bool isErrors = false;
        
        #region storing the santions

        // Deductions of this branch, form and quarter returned by GetLinkedDeductions. A sheet row
        // whose deduction serial number appears here may not change its section (column 15 check).
        var deducAlreadyLinkedWithPayment = new ImportExportFacade().GetLinkedDeductions(SessionHelper.Current.SelectedBranchID, Convert.ToInt32(cmbForm.SelectedItem.Value), Convert.ToInt32(cmbQuarter.SelectedItem.Value));

        // Name-to-ID maps for the State and Section columns. ToDictionary throws if a name
        // repeats, and lookups use the default case-sensitive comparer, so the cell text must
        // match the stored name exactly, letter case included.
        var states = new StateFacade().GetStates().ToDictionary(n => n.StateName, n => n.StateID);
        var taxSections = new DeductionFacade().GetTaxSections(SessionHelper.Current.SelectedBranchID, Convert.ToInt32(cmbForm.SelectedItem.Value), Convert.ToInt32(cmbQuarter.SelectedItem.Value)).ToDictionary(n => n.SectionName, n => n.SectionId);
        #endregion

        DataTable dtDeduction = new DataTable("deduction");
        // ConvertToDataTable chooses the sheet from the ImportExportType value, and its result
        // replaces the empty table created on the line above. The same pattern applies to the
        // challan sheet.
        dtDeduction = ConvertToDataTable(filepath, (int)ImportExportType.Deduction);
        DataTable dtChallan = new DataTable("challan");
        dtChallan = ConvertToDataTable(filepath, (int)ImportExportType.Challan);
        // Returns early when either sheet could not be read.
        if (dtDeduction == null || dtChallan == null)
        {
            errorMessage = "Invalid excel";
            return false;
        }
       
        List<string> deductionHeading = new List<string>();
        List<string> challanHeading = new List<string>();
        // Expected deduction headings. The same ColumnNames array also supplies the column name
        // written into each deduction error below, so its order must follow the sheet's column
        // order.
        deductionHeading = Form27EColumnList.ColumnNames.ToList();
        int k = 1;
        int j = 0;
        string strColumnName = string.Empty;
        // k runs from 1 to Length-1 while j runs from 0 to Length-2, so the loop compares headings
        // 0 through Length-2 of row 0. With a 31-name array, cells 0 to 29 are compared.
        for (; k <= Form27EColumnList.ColumnNames.Length - 1; k++)
        {
            #region Form27 Excel Sheet1 checking Deductor heading

            // Both sides are normalised before comparing: the cell is trimmed, runs of whitespace
            // collapse to one space on both sides, and the comparison ignores letter case. For
            // example, " Deductee  Name " matches "deductee name". A DBNull cell converts to an
            // empty string and fails the match.
            string excelHeadingVal = Convert.ToString(dtDeduction.Rows[0][j]).Trim();
            excelHeadingVal = Regex.Replace(excelHeadingVal, @"\s+", " ");
            strColumnName = Regex.Replace(deductionHeading[j], @"\s+", " ");
            // The first heading that differs ends the import at once with a template error; no
            // rows are read.
            if (!excelHeadingVal.Equals(strColumnName, StringComparison.OrdinalIgnoreCase))
            {
                errorMessage = "Invalid Form27E template uploaded.";
                return false;
            }
            #endregion
            j++;
        }
        // Both counters are reset so the challan heading check starts again from column 0.
        k = 1;
        j = 0;

        challanHeading = Form27EColumnList.ChallanColumnNames.ToList();
        // Here the bound is k < Length-1, so j covers 0 through Length-3. With an 18-name array,
        // challan headings 0 to 15 are compared.
        for (; k < Form27EColumnList.ChallanColumnNames.Length - 1; k++)
        {
            #region Form27 Excel Sheet2 checking Challan heading

            string excelHeadingValue = Convert.ToString(dtChallan.Rows[0][j]).Trim();
            excelHeadingValue = Regex.Replace(excelHeadingValue, @"\s+", " ");
            strColumnName = Regex.Replace(challanHeading[j], @"\s+", " ");
            if (!excelHeadingValue.Equals(strColumnName, StringComparison.OrdinalIgnoreCase))
            {
                errorMessage = "Invalid Form27E template uploaded.";
                return false;
            }
            #endregion
            j++;
        }


        // Challans of this branch, form and quarter returned by GetLinkedChallans. An imported
        // challan whose serial number appears here must keep the stored section (column 1 check).
        var linkedChallans = new ImportExportFacade().GetLinkedChallans(SessionHelper.Current.SelectedBranchID, Convert.ToInt16(cmbForm.SelectedItem.Value), Convert.ToInt16(cmbQuarter.SelectedItem.Value));
        // Bank list searched by exact BankCode when a 7-character branch code is given for a
        // challan that is not a Transfer Voucher.
        var banks = new BankFacade().GetBanksDetail();
        var challanCollection = new List<Challan>();
        var challanErrorList = new List<ErrorList>();

        if (dtChallan.Rows.Count > 0)
        {
            // The deductor record is read only when the challan sheet has rows. Its StatusID is
            // kept in statusID for the payment-mode check on column 14.
            var deductor = new DeductorFacade().GetDeductorDetail(SessionHelper.Current.SelectedBranchID, Convert.ToInt16(cmbForm.SelectedItem.Value), (Quarter)Convert.ToInt16(cmbQuarter.SelectedItem.Value));
            statusID = deductor.StatusID;
            var deductorType = new DeductorFacade().GetDeductorType();
            string deductorCategory = deductorType.Find(item => item.DeductorTypeID == deductor.DeductorTypeID).CategoryCode;
        }

        // The session financial year as a number. The year 2009 has its own rules for column 13
        // and for voucher numbers. A year before 2009 skips the column 13 check entirely.
        var intFinYear = Convert.ToInt32(SessionHelper.Current.FinYear);

        // Challan rows are read from index 2 until the sheet ends or column 0 (the serial number)
        // is blank. A blank serial therefore ends the sheet, even if later rows hold data.
        for (; rowNo < dtChallan.Rows.Count && Convert.ToString(dtChallan.Rows[rowNo][0]).Trim() != ""; rowNo++)
        {
            #region Excel Master Reading
            // Each row builds a fresh Challan. A failed cell leaves its field unset, but the row
            // is still added below. The shared isErrors flag later discards the whole list.
            var challan = new Challan();

            inputValue = Convert.ToString(dtChallan.Rows[rowNo][0]).Trim();
            // ValidateNumber gates the parse. When it fails, ChallanSerialNo keeps its initial
            // value and the row is still processed.
            if (ValidateNumber(inputValue))
            {
                challan.ChallanSerialNo = Convert.ToInt32(inputValue);
            }
            else
            {
                isErrors = true;
                challanErrorList.Add(CreateError(rowNo + headerRow, 0, Form27EColumnList.ChallanColumnNames[0], "Specify only numbers and must be greater than 0"));
            }

            inputValue = Convert.ToString(dtChallan.Rows[rowNo][1]).Trim();
            if (inputValue.Length > 0)
            {
                // SectionName is stored even when the lookup fails, but SectionID is set only on a
                // match.
                challan.SectionName = inputValue;
                int sectionId;
                if (taxSections.TryGetValue(challan.SectionName, out sectionId))
                {
                    challan.SectionID = sectionId;
                }
                else
                {
                    isErrors = true;
                    challanErrorList.Add(CreateError(rowNo + headerRow, 1, Form27EColumnList.ChallanColumnNames[1], "Section is not valid"));
                }
                // If this serial number belongs to a linked challan, the sheet section must give
                // the same SectionID. For example, a stored SectionID of 5 and a sheet section
                // mapping to 7 records an error that names the stored section.
                var chlnIndex = linkedChallans.FindIndex(item => item.ChallanSerialNo == challan.ChallanSerialNo);
                if (chlnIndex != -1 && challan.SectionID != linkedChallans[chlnIndex].SectionID)
                {
                    isErrors = true;
                    challanErrorList.Add(CreateError(rowNo + headerRow, 1, Form27EColumnList.ChallanColumnNames[1], "Challan is already linked with section" + linkedChallans[chlnIndex].SectionName + "; Section can not be updated"));
                }
            }
            else
            {
                isErrors = true;
                challanErrorList.Add(CreateError(rowNo + headerRow, 1, Form27EColumnList.ChallanColumnNames[1], "Specify Section"));
            }
            
            // Columns 2 to 8 (income tax, fee, surcharge, cess, interest, penalty, others) share
            // one rule. A blank cell means 0, a valid decimal is stored, and anything else is an
            // error that leaves the field unset.
            inputValue = Convert.ToString(dtChallan.Rows[rowNo][2]).Trim();
            if (inputValue.Length > 0)
            {
                if (ValidateDecimalNumber(inputValue))
                {
                    challan.IncomeTax = Convert.ToDouble(inputValue);
                }
                else
                {
                    isErrors = true;
                    challanErrorList.Add(CreateError(rowNo + headerRow, 2, Form27EColumnList.ChallanColumnNames[2], "Specify Valid Amount"));
                }
            }
            else
            {
                challan.IncomeTax = 0;
            }

            inputValue = Convert.ToString(dtChallan.Rows[rowNo][3]).Trim();
            if (inputValue.Length > 0)
            {
                if (ValidateDecimalNumber(inputValue))
                {
                    challan.Fee = Convert.ToDouble(inputValue);
                }
                else
                {
                    isErrors = true;
                    challanErrorList.Add(CreateError(rowNo + headerRow, 3, Form27EColumnList.ChallanColumnNames[3], "Specify Valid Amount"));
                }
            }
            else
            {
                challan.Fee = 0;
            }

            inputValue = Convert.ToString(dtChallan.Rows[rowNo][4]).Trim();
            if (inputValue.Length > 0)
            {
                if (ValidateDecimalNumber(inputValue))
                {
                    challan.Surcharge = Convert.ToDouble(inputValue);
                }
                else
                {
                    isErrors = true;
                    challanErrorList.Add(CreateError(rowNo + headerRow, 4, Form27EColumnList.ChallanColumnNames[4], "Specify Valid Amount"));
                }
            }
            else
            {
                challan.Surcharge = 0;
            }

            inputValue = Convert.ToString(dtChallan.Rows[rowNo][5]).Trim();
            if (inputValue.Length > 0)
            {
                if (ValidateDecimalNumber(inputValue))
                {
                    challan.EducationCess = Convert.ToDouble(inputValue);
                }
                else
                {
                    isErrors = true;
                    challanErrorList.Add(CreateError(rowNo + headerRow, 5, Form27EColumnList.ChallanColumnNames[5], "Specify Valid Amount"));
                }
            }
            else
            {
                challan.EducationCess = 0;
            }

            inputValue = Convert.ToString(dtChallan.Rows[rowNo][6]).Trim();
            if (inputValue.Length > 0)
            {
                if (ValidateDecimalNumber(inputValue))
                {
                    challan.Interest = Convert.ToDouble(inputValue);
                }
                else
                {
                    isErrors = true;
                    challanErrorList.Add(CreateError(rowNo + headerRow, 6, Form27EColumnList.ChallanColumnNames[6], "Specify Valid Amount"));
                }
            }
            else
            {
                challan.Interest = 0;
            }

            inputValue = Convert.ToString(dtChallan.Rows[rowNo][7]).Trim();
            if (inputValue.Length > 0)
            {
                if (ValidateDecimalNumber(inputValue))
                {
                    challan.Penalty = Convert.ToDouble(inputValue);
                }
                else
                {
                    isErrors = true;
                    challanErrorList.Add(CreateError(rowNo + headerRow, 7, Form27EColumnList.ChallanColumnNames[7], "Specify Valid Amount"));
                }
            }
            else
            {
                challan.Penalty = 0;
            }

            inputValue = Convert.ToString(dtChallan.Rows[rowNo][8]).Trim();
            if (inputValue.Length > 0)
            {
                if (ValidateDecimalNumber(inputValue))
                {
                    challan.Others = Convert.ToDouble(inputValue);
                }
                else
                {
                    isErrors = true;
                    challanErrorList.Add(CreateError(rowNo + headerRow, 8, Form27EColumnList.ChallanColumnNames[8], "Specify Valid Amount"));
                }
            }
            else
            {
                challan.Others = 0;
            }

            inputValue = Convert.ToString(dtChallan.Rows[rowNo][9]).Trim();
            // The total must be above 0. It must also equal the seven components, rounded to the
            // paise. For example, 100 + 10 + 3 + 0 + 0 + 0 + 0 must be given as 113.
            if (Common.ConvertToDouble(inputValue) > 0)
            {
                if (ValidateDecimalNumber(inputValue))
                {
                    // The seven components are rounded to two places before the exact equality
                    // test, which absorbs floating-point drift. For example, 0.1 + 0.2 gives
                    // 0.30000000000000004, which rounds to 0.3 and matches a total of 0.3.
                    if (Math.Round(challan.IncomeTax + challan.Surcharge + challan.EducationCess + challan.Interest + challan.Penalty + challan.Others + challan.Fee, 2) == Convert.ToDouble(inputValue))
                    {
                        // TotalChallanAmount is set only when the sum matches; otherwise it stays
                        // unset and an error is recorded.
                        challan.TotalChallanAmount = Convert.ToDouble(inputValue);
                    }
                    else
                    {
                        isErrors = true;
                        challanErrorList.Add(CreateError(rowNo + headerRow, 9, Form27EColumnList.ChallanColumnNames[9], "Total Tax Amount should be equal to sum of TaxAmounts"));
                    }
                }
                else
                {
                    isErrors = true;
                    challanErrorList.Add(CreateError(rowNo + headerRow, 9, Form27EColumnList.ChallanColumnNames[9], "Specify Valid Amount"));
                }
            }
            else
            {
                isErrors = true;
                challanErrorList.Add(CreateError(rowNo + headerRow, 9, Form27EColumnList.ChallanColumnNames[9], "Total Challan Amount Should be Greater Than 0"));
            }


            inputValue = Convert.ToString(dtChallan.Rows[rowNo][10]).Trim();
            if (inputValue.Length > 0)
            {
                // Only these two exact texts set MinorHead. Any other non-blank text is
                // rejected.
                switch (inputValue)
                {
                    case "200-Payable by Taxpayer":
                        challan.MinorHead = 200;
                        break;									
                    case "400-Regular Assessment (Raised by I. T. Dept.)":
					    challan.MinorHead = 400;
					    break;
		            default:
		                isErrors = true;
		                challanErrorList.Add(CreateError(rowNo + headerRow, 10, Form27EColumnList.ChallanColumnNames[10], "Specify valid Type of Payment."));
		                break;
                }
            }
            else 
            {
                isErrors = true;
                challanErrorList.Add(CreateError(rowNo + headerRow, 10, Form27EColumnList.ChallanColumnNames[10], "Specify Type of Payment."));
            }
            
            inputValue = Convert.ToString(dtChallan.Rows[rowNo][14]).Trim();   // this is to check the payment type only importing for the current form & quarter
            if (inputValue.Length > 0)
            {
                // With a status of 1, any non-blank mode text is kept. With any other status, text
                // equal to the human-readable name of TransferVoucher is rejected and every other
                // text is kept. Column 14 is read before column 13 because the column 13 rule
                // depends on the mode.
                if (statusID == 1)
                {
                    challan.ModeOfPaymentExport = inputValue;
                }
                else if (!inputValue.Equals(EnumToHumanReadable.StringFor(ModeOfPayment.TransferVoucher)))
                {
                    challan.ModeOfPaymentExport = inputValue;
                }
                else
                {
                    isErrors = true;
                    challanErrorList.Add(CreateError(rowNo + headerRow, 14, Form27EColumnList.ChallanColumnNames[14], "For current Form and Quarter Transfer Voucher payment is not allowed"));
                }
            }
            else
            {
                isErrors = true;
                challanErrorList.Add(CreateError(rowNo + headerRow, 14, Form27EColumnList.ChallanColumnNames[14], "Specify Payment Mode"));
            }

            // Column 13 depends on year and mode. In 2009 a Transfer Voucher must leave it blank.
            // In 2009 for other modes, and in any later year, it must be exactly 7 characters. A
            // 2009 Transfer Voucher with a blank cell, or any year before 2009, passes with no
            // check.
            inputValue = Convert.ToString(dtChallan.Rows[rowNo][13]).Trim();
            // Uses the literal "Transfer Voucher" text of ModeOfPaymentExport, not the enum helper
            // used in the column 14 check.
            bool transferVoucher = challan.ModeOfPaymentExport == "Transfer Voucher";
            if (inputValue.Length > 0 && transferVoucher && intFinYear == 2009)
            {
                challanErrorList.Add(CreateError(rowNo + headerRow, 13, Form27EColumnList.ChallanColumnNames[13], "Bank Branch Code should not be specified for Transfer Voucher for Financial year 2009-10"));
            }
            else if ((intFinYear == 2009 && !transferVoucher) || intFinYear > 2009)
            {
                if (inputValue.Length == 7)
                {
                    if (transferVoucher)
                    {
                        // For a Transfer Voucher, the 7 characters must be digits. They are kept
                        // as TVReceiptNo, and BankID and LastBankID are both set to -1 instead of
                        // a bank's ID.
                        if (ValidateNumber(inputValue))
                        {
                            challan.BankID = -1;
                            challan.LastBankID = -1;
                            challan.TVReceiptNo = inputValue;
                        }
                        else
                        {
                            challanErrorList.Add(CreateError(rowNo + headerRow, 13, Form27EColumnList.ChallanColumnNames[13], "Specify valid receipt number"));
                        }
                    }
                    else
                    {
                        // For other modes, the 7 characters are taken as a bank BSR code. The
                        // first bank whose BankCode equals it exactly supplies BankID and
                        // LastBankID, and TVReceiptNo is emptied.
                        int bankIndex = banks.FindIndex(item => item.BankCode == inputValue);
                        if (bankIndex != -1)
                        {
                            challan.BankID = banks[bankIndex].BankId;
                            challan.LastBankID = banks[bankIndex].BankId;
                            challan.TVReceiptNo = "";
                        }
                        else
                        {
                            isErrors = true;
                            challanErrorList.Add(CreateError(rowNo + headerRow, 13, Form27EColumnList.ChallanColumnNames[13], "Bank does not exists with the entered BankBSR Code"));
                        }
                    }
                }
                else
                {
                    isErrors = true;
                    challanErrorList.Add(CreateError(rowNo + headerRow, 13, Form27EColumnList.ChallanColumnNames[13], (transferVoucher ? "Transfer Voucher Receipt No. " : "Bank Branch Code ") + "Should be 7 characters "));
                }
            }

            // ModeOfPayment decides which of the three blocks reads columns 11, 12 and 15 to 17.
            // Each block also empties the fields that belong to the other modes. If no block
            // matches, none of these columns are read.
            if (challan.ModeOfPayment == ModeOfPayment.Cheque)
            {
                // Cheque: column 11 must be numeric and at most 5 characters, so "00123" passes
                // and "123456" fails. The value is stored as both BankChallanNumber and
                // LastBankChallanNumber.
                inputValue = Convert.ToString(dtChallan.Rows[rowNo][11]).Trim();
                if (ValidateNumber(inputValue))
                {
                    if (inputValue.Length <= 5)
                    {
                        challan.BankChallanNumber = inputValue;
                        challan.LastBankChallanNumber = inputValue;
                    }
                    else
                    {
                        isErrors = true;
                        challanErrorList.Add(CreateError(rowNo + headerRow, 11, Form27EColumnList.ChallanColumnNames[11], "Bank/TransferVoucher Number should be less than or equal to 5 characters"));
                    }
                }
                else
                {
                    isErrors = true;
                    challanErrorList.Add(CreateError(rowNo + headerRow, 11, Form27EColumnList.ChallanColumnNames[11], "Specify only Number"));
                }

                inputValue = Convert.ToString(dtChallan.Rows[rowNo][12]).Trim();
                // A real date cell arrives from Excel as a double serial number. It is turned into
                // dd/MM/yyyy text so the same string checks apply; for example, 39448 becomes
                // 01/01/2008. A text cell is validated as typed.
                if (dtChallan.Rows[rowNo][12].GetType().ToString().ToUpper() == "SYSTEM.DOUBLE")
                {
                    inputValue = DateTime.FromOADate(Common.ConvertToDouble(inputValue)).ToString("dd/MM/yyyy");
                }
                if (ValidateDate(inputValue))
                {
                    // ValidateDate is called a second time with two extra flags. Only a date that
                    // passes both calls sets ChallanPaidDate and LastChallanPaidDate; otherwise
                    // the financial-year error is reported.
                    if (ValidateDate(inputValue, true, true))
                    {
                        challan.ChallanPaidDate = Common.ConvertToDateTime(inputValue);
                        challan.LastChallanPaidDate = Common.ConvertToDateTime(inputValue);
                    }
                    else
                    {
                        isErrors = true;
                        challanErrorList.Add(CreateError(rowNo + headerRow, 12, Form27EColumnList.ChallanColumnNames[12], "Bank/TransferVoucher Date should be in current financial year"));
                    }
                }
                else
                {
                    isErrors = true;
                    challanErrorList.Add(CreateError(rowNo + headerRow, 12, Form27EColumnList.ChallanColumnNames[12], "Specify Valid Date"));
                }

                // Column 15, the cheque or DD number, is mandatory for cheques. It must be
                // numeric, and it must pass ValidateLength with 16; on failure that helper's own
                // message is reported.
                inputValue = Convert.ToString(dtChallan.Rows[rowNo][15]).Trim();
                if (inputValue.Length > 0)
                {
                    if (ValidateNumber(inputValue))
                    {
                        if (ValidateLength(inputValue, 16, true, out strError))
                        {
                            challan.ChequeNumber = inputValue;
                        }
                        else
                        {
                            isErrors = true;
                            challanErrorList.Add(CreateError(rowNo + headerRow, 15, Form27EColumnList.ChallanColumnNames[15], strError));
                        }
                    }
                    else
                    {
                        isErrors = true;
                        challanErrorList.Add(CreateError(rowNo + headerRow, 15, Form27EColumnList.ChallanColumnNames[15], "Specify only Number"));
                    }
                }
                else
                {
                    isErrors = true;
                    challanErrorList.Add(CreateError(rowNo + headerRow, 15, Form27EColumnList.ChallanColumnNames[15], "Cheque/DD Number is mandatory"));
                }

                inputValue = Convert.ToString(dtChallan.Rows[rowNo][16]).Trim();
                // The cheque date goes through the same serial-number conversion as column 12.
                if (dtChallan.Rows[rowNo][16].GetType().ToString().ToUpper() == "SYSTEM.DOUBLE")
                {
                    inputValue = DateTime.FromOADate(Common.ConvertToDouble(inputValue)).ToString("dd/MM/yyyy");
                }
                if (ValidateDate(inputValue))
                {
                    // The cheque date is compared with the ChallanPaidDate set from column 12. If
                    // column 12 failed, the comparison uses whatever value ChallanPaidDate already
                    // holds.
                    if (ValidateDate(inputValue, challan.ChallanPaidDate.ToString()))
                    {
                        challan.ChequeDate = Common.ConvertToDateTime(inputValue);
                    }
                    else
                    {
                        isErrors = true;
                        challanErrorList.Add(CreateError(rowNo + headerRow, 16, Form27EColumnList.ChallanColumnNames[16], "Cheque/DD Date should be before Challan Paid Date"));
                    }
                }
                else
                {
                    isErrors = true;
                    challanErrorList.Add(CreateError(rowNo + headerRow, 16, Form27EColumnList.ChallanColumnNames[16], "Specify Valid Date"));
                }

                inputValue = Convert.ToString(dtChallan.Rows[rowNo][17]).Trim();
                // The drawn-on text goes through ValidateLength with 75. The helper decides
                // whether a blank value is accepted, and its message is reported on failure.
                if (ValidateLength(inputValue, 75, true, out strError))
                {
                    challan.ChequeDrawnOn = inputValue;
                }
                else
                {
                    isErrors = true;
                    challanErrorList.Add(CreateError(rowNo + headerRow, 17, Form27EColumnList.ChallanColumnNames[17], strError));
                }
                // Cheque challans carry no Transfer Voucher number, so both voucher fields are
                // emptied.
                challan.TransferVoucherNumber = "";
                challan.LastTransferVoucherNumber = "";
            }
            else if (challan.ModeOfPayment == ModeOfPayment.Direct)
            {
                // Direct payment reads the same bank challan number and paid date as a cheque,
                // with the same limits. It reads no cheque columns.
                inputValue = Convert.ToString(dtChallan.Rows[rowNo][11]).Trim();
                if (ValidateNumber(inputValue))
                {
                    if (inputValue.Length <= 5)
                    {
                        challan.BankChallanNumber = inputValue;
                        challan.LastBankChallanNumber = inputValue;
                    }
                    else
                    {
                        isErrors = true;
                        challanErrorList.Add(CreateError(rowNo + headerRow, 11, Form27EColumnList.ChallanColumnNames[11], "Bank/TransferVoucher Number should be of length 5"));
                    }
                }
                else
                {
                    isErrors = true;
                    challanErrorList.Add(CreateError(rowNo + headerRow, 11, Form27EColumnList.ChallanColumnNames[11], "Specify only Number"));
                }

                inputValue = Convert.ToString(dtChallan.Rows[rowNo][12]).Trim();
                if (dtChallan.Rows[rowNo][12].GetType().ToString().ToUpper() == "SYSTEM.DOUBLE")
                {
                    inputValue = DateTime.FromOADate(Common.ConvertToDouble(inputValue)).ToString("dd/MM/yyyy");
                }
                if (ValidateDate(inputValue))
                {
                    if (ValidateDate(inputValue, true, true))
                    {
                        challan.ChallanPaidDate = Common.ConvertToDateTime(inputValue);
                        challan.LastChallanPaidDate = Common.ConvertToDateTime(inputValue);
                    }
                    else
                    {
                        isErrors = true;
                        challanErrorList.Add(CreateError(rowNo + headerRow, 12, Form27EColumnList.ChallanColumnNames[12], "Bank/TransferVoucher Date should be in current financial year"));
                    }
                }
                else
                {
                    isErrors = true;
                    challanErrorList.Add(CreateError(rowNo + headerRow, 12, Form27EColumnList.ChallanColumnNames[12], "Specify Valid Date"));
                }

                // Cheque fields are emptied and ChequeDate takes Common.DefaultDate, so a direct
                // challan carries no cheque data.
                challan.ChequeNumber = "";
                challan.ChequeDate = Common.DefaultDate;
                challan.ChequeDrawnOn = "";
                challan.TransferVoucherNumber = "";
                challan.LastTransferVoucherNumber = "";
            }
            else if (challan.ModeOfPayment == ModeOfPayment.TransferVoucher)
            {
                // A Transfer Voucher has no bank challan number; column 11 holds the voucher
                // number instead.
                challan.BankChallanNumber = "";
                challan.LastBankChallanNumber = "";

                inputValue = Convert.ToString(dtChallan.Rows[rowNo][11]).Trim();
                if (ValidateNumber(inputValue))
                {
                    // The voucher number may have up to 9 digits in 2009 but must have exactly 5
                    // in later years. For example, "1234567" passes for 2009 and fails for 2010.
                    if ((intFinYear == 2009))
                    {
                        if (inputValue.Length <= 9)
                        {
                            challan.TransferVoucherNumber = inputValue;
                            challan.LastTransferVoucherNumber = inputValue;
                        }
                        else
                        {
                            isErrors = true;
                            challanErrorList.Add(CreateError(rowNo + headerRow, 11, Form27EColumnList.ChallanColumnNames[11], "Bank/TransferVoucher Number should not be more than 9"));
                        }
                    }
                    else
                    {
                        if (inputValue.Length == 5)
                        {
                            challan.TransferVoucherNumber = inputValue;
                            challan.LastTransferVoucherNumber = inputValue;
                        }
                        else
                        {
                            isErrors = true;
                            challanErrorList.Add(CreateError(rowNo + headerRow, 11, Form27EColumnList.ChallanColumnNames[11], "Bank/TransferVoucher Number length should be 5"));
                        }
                    }
                }
                else
                {
                    isErrors = true;
                    challanErrorList.Add(CreateError(rowNo + headerRow, 11, Form27EColumnList.ChallanColumnNames[11], "Specify only Number"));
                }

                // The paid date follows the same conversion and financial-year checks as in the
                // other two modes.
                inputValue = Convert.ToString(dtChallan.Rows[rowNo][12]).Trim();
                if (dtChallan.Rows[rowNo][12].GetType().ToString().ToUpper() == "SYSTEM.DOUBLE")
                {
                    inputValue = DateTime.FromOADate(Common.ConvertToDouble(inputValue)).ToString("dd/MM/yyyy");
                }
                if (ValidateDate(inputValue))
                {
                    if (ValidateDate(inputValue, true, true))
                    {
                        challan.ChallanPaidDate = Common.ConvertToDateTime(inputValue);
                        challan.LastChallanPaidDate = Common.ConvertToDateTime(inputValue);
                    }
                    else
                    {
                        isErrors = true;
                        challanErrorList.Add(CreateError(rowNo + headerRow, 12, Form27EColumnList.ChallanColumnNames[12], "Bank/TransferVoucher Date should be in current financial year"));
                    }
                }
                else
                {
                    isErrors = true;
                    challanErrorList.Add(CreateError(rowNo + headerRow, 12, Form27EColumnList.ChallanColumnNames[12], "Specify Valid Date"));
                }

                challan.ChequeNumber = "";
                challan.ChequeDate = Common.DefaultDate;
                challan.ChequeDrawnOn = "";
            }

            // Every challan gets these fixed values whatever its mode: ChallanID -1, IsNillChallan
            // "Y", the branch, form and quarter from the page, DateOfDebit at the default date,
            // and an empty transaction reference.
            challan.ChallanID = -1;
            challan.IsNillChallan = "Y";
            challan.BranchID = SessionHelper.Current.SelectedBranchID;
            challan.FormType = (FormType)Convert.ToInt32(cmbForm.SelectedItem.Value);
            challan.Quarter = (Quarter)Convert.ToInt32(cmbQuarter.SelectedItem.Value);
            challan.DateOfDebit = Common.DefaultDate;
            challan.TransactionReferenceNumber = "";
            

            // Rows with the same serial number collapse to one entry, and the later row replaces
            // the earlier one. With serials 1, 2, 1 the list holds two challans, and serial 1
            // carries the third row's values.
            int rec = challanCollection.FindIndex(item => item.ChallanSerialNo == challan.ChallanSerialNo);
            if (rec == -1)
            {
                challanCollection.Add(challan);
            }
            else
            {
                challanCollection[rec] = challan;
            }
            #endregion
        }

        // Any challan error leaves ChallansForm27 empty and challanCollection null. The deduction
        // pass then finds no challan to link to, and the flag stays set for the deduction rows
        // too.
        if (isErrors)
        {
            form27Import.ChallansForm27 = new List<Challan>();
            challanCollection = null;
        }
        else
        {
            form27Import.ChallansForm27 = challanCollection;
        }

        List<DeductionForm27> deductionForm27Collection = new List<DeductionForm27>();
        List<ErrorList> deductionErrorList = new List<ErrorList>();

        List<int> lstPartPaymentIDs = null;
        bool partPaymentExist = false;

        // Part-payment serial numbers are fetched only when existing records are kept. When the
        // delete box is checked, the list stays null, and the part-payment test below is skipped
        // under the same condition.
        if (!chkDeleteRecords.Checked)
        {
            lstPartPaymentIDs = new List<int>();
            lstPartPaymentIDs = new ImportExportFacade().GetPartPaymentID(SessionHelper.Current.SelectedBranchID, Convert.ToInt32(cmbForm.SelectedItem.Value), Convert.ToInt32(cmbQuarter.SelectedItem.Value));
        }

        // Deduction rows also start at index 2. They continue until the sheet ends or columns 0, 1
        // and 2 are all blank in the same row.
        rowNo = 2;
        for (; rowNo < dtDeduction.Rows.Count && (Convert.ToString(dtDeduction.Rows[rowNo][0]).Trim() != "" || Convert.ToString(dtDeduction.Rows[rowNo][1]).Trim() != "" || Convert.ToString(dtDeduction.Rows[rowNo][2]).Trim() != ""); rowNo++)
        {
            #region Excel Master Reading
            var deductionForm27 = new DeductionForm27();

            // RowNo keeps the sheet index without the +1 used in error rows. TCSCertDate,
            // ValueOfPurchase and EntryType start with fixed values that later columns may
            // overwrite.
            deductionForm27.RowNo = rowNo;
            deductionForm27.TCSCertDate = Common.DefaultDate;
            deductionForm27.ValueOfPurchase = 0;
            deductionForm27.EntryType = 3;

            // Columns 0 and 1 hold the deduction and deductee serial numbers. Both must pass
            // ValidateNumber, and a failure leaves the field unset.
            inputValue = Convert.ToString(dtDeduction.Rows[rowNo][0]).Trim();
            if (ValidateNumber(inputValue))
            {
                deductionForm27.DeductionSerialNo = Convert.ToInt32(inputValue);
            }
            else
            {
                isErrors = true;
                deductionErrorList.Add(CreateError(rowNo + headerRow, 0, Form27EColumnList.ColumnNames[0], "Specify only numbers and must be greater than 0"));
            }

            inputValue = Convert.ToString(dtDeduction.Rows[rowNo][1]).Trim();
            if (ValidateNumber(inputValue))
            {
                deductionForm27.DeducteeSerialNo = Convert.ToInt32(inputValue);
            }
            else
            {
                isErrors = true;
                deductionErrorList.Add(CreateError(rowNo + headerRow, 1, Form27EColumnList.ColumnNames[1], "Specify only numbers and must be greater than 0"));
            }

            inputValue = Convert.ToString(dtDeduction.Rows[rowNo][2]).Trim();
            if (inputValue.Length > 0)
            {
                deductionForm27.TitleExportImport = inputValue;
            }
            else
            {
                deductionForm27.TitleExportImport = "";
            }

            // The name gets two independent checks, so one cell can log two errors. It is stored
            // whenever ValidateDelimiter passes, even if the length check failed.
            inputValue = Convert.ToString(dtDeduction.Rows[rowNo][3]).Trim();
            if (!ValidateLength(inputValue, 75, true, out strError))
            {
                isErrors = true;
                deductionErrorList.Add(CreateError(rowNo + headerRow, 3, Form27EColumnList.ColumnNames[3], strError));
            }

            if (ValidateDelimiter(inputValue))
            {
                deductionForm27.DeducteeName = inputValue;
            }
            else
            {
                isErrors = true;
                deductionErrorList.Add(CreateError(rowNo + headerRow, 3, Form27EColumnList.ColumnNames[3], "Specify valid Name."));
            }

            inputValue = Convert.ToString(dtDeduction.Rows[rowNo][4]).Trim();
            // These three exact texts are stored as the PAN and get a reference from
            // GetMaxPanReference. Any other text must make ValidatePAN return an empty string, and
            // then PANREFERENCE is empty; a non-empty result is reported as the error text.
            if (inputValue == "PANAPPLIED" || inputValue == "PANINVALID" || inputValue == "PANNOTAVBL")
            {
                deductionForm27.PAN = inputValue;
                deductionForm27.PANREFERENCE = GetMaxPanReference(maxPanReference);
            }
            else
            {
                strError = ValidatePAN(inputValue);
                if (strError.Length == 0)
                {
                    deductionForm27.PAN = inputValue;
                    deductionForm27.PANREFERENCE = "";
                }
                else
                {

                    isErrors = true;
                    deductionErrorList.Add(CreateError(rowNo + headerRow, 4, Form27EColumnList.ColumnNames[4], strError));
                }
            }

            // The deductee code gets two separate checks. ValidateLength uses 20, and
            // ValidateAlphaNumeric alone decides whether the code is stored.
            inputValue = Convert.ToString(dtDeduction.Rows[rowNo][5]).Trim();
            if (!ValidateLength(inputValue, 20, false, out strError))
            {
                isErrors = true;
                deductionErrorList.Add(CreateError(rowNo + headerRow, 5, Form27EColumnList.ColumnNames[5], strError));
            }

            if (ValidateAlphaNumeric(inputValue))
            {
                deductionForm27.DeducteeCodeString = inputValue.Trim();
            }
            else
            {
                isErrors = true;
                deductionErrorList.Add(CreateError(rowNo + headerRow, 5, Form27EColumnList.ColumnNames[5], "Specify valid Code"));
            }

            // Columns 6 to 9 are optional address lines. A blank cell gives an empty string, and
            // any text that fails ValidateDelimiter is rejected with the '^' message.
            inputValue = Convert.ToString(dtDeduction.Rows[rowNo][6]).Trim();
            if (inputValue.Trim().Length > 0)
            {
                if (ValidateDelimiter(inputValue))
                {
                    deductionForm27.FlatDoorBlockNo = inputValue.Trim();
                }
                else
                {
                    isErrors = true;
                    deductionErrorList.Add(CreateError(rowNo + headerRow, 6, Form27EColumnList.ColumnNames[6], "Character '^' not allowed."));
                }
            }
            else
            {
                deductionForm27.FlatDoorBlockNo = "";
            }

            inputValue = Convert.ToString(dtDeduction.Rows[rowNo][7]).Trim();
            if (inputValue.Trim().Length > 0)
            {
                if (ValidateDelimiter(inputValue))
                {
                    deductionForm27.NameOfBuilding = inputValue.Trim();
                }
                else
                {
                    isErrors = true;
                    deductionErrorList.Add(CreateError(rowNo + headerRow, 7, Form27EColumnList.ColumnNames[7], "Character '^' not allowed."));
                }
            }
            else
            {
                deductionForm27.NameOfBuilding = "";
            }

            inputValue = Convert.ToString(dtDeduction.Rows[rowNo][8]).Trim();
            if (inputValue.Length > 0)
            {
                if (ValidateDelimiter(inputValue))
                {
                    deductionForm27.StreetRoadName = inputValue;
                }
                else
                {
                    isErrors = true;
                    deductionErrorList.Add(CreateError(rowNo + headerRow, 8, Form27EColumnList.ColumnNames[8], "Character '^' not allowed."));
                }
            }
            else
            {
                deductionForm27.StreetRoadName = "";
            }

            inputValue = Convert.ToString(dtDeduction.Rows[rowNo][9]).Trim();
            if (inputValue.Length > 0)
            {
                if (ValidateDelimiter(inputValue))
                {
                    deductionForm27.Area = inputValue;
                }
                else
                {
                    isErrors = true;
                    deductionErrorList.Add(CreateError(rowNo + headerRow, 9, Form27EColumnList.ColumnNames[9], "Character '^' not allowed."));
                }
            }
            else
            {
                deductionForm27.Area = "";
            }

            // City is optional, but when given it must pass ValidateAlphaNumeric.
            inputValue = Convert.ToString(dtDeduction.Rows[rowNo][10]).Trim();
            if (inputValue.Length > 0)
            {
                if (ValidateAlphaNumeric(inputValue))
                {
                    deductionForm27.City = inputValue;
                }
                else
                {
                    isErrors = true;
                    deductionErrorList.Add(CreateError(rowNo + headerRow, 10, Form27EColumnList.ColumnNames[10], "Specify Only alphanumeric characters"));
                }
            }
            else
            {
                deductionForm27.City = "";
            }

            inputValue = Convert.ToString(dtDeduction.Rows[rowNo][11]).Trim();
            // State is mandatory and must match a state name exactly. A blank cell and an unknown
            // name give different messages.
            if (inputValue.Length > 0)
            {
                deductionForm27.StateName = inputValue;
                int stateId;
                if (states.TryGetValue(deductionForm27.StateName, out stateId))
                {
                    deductionForm27.StateID = stateId;
                }
                else
                {
                    isErrors = true;
                    deductionErrorList.Add(CreateError(rowNo + headerRow, 11, Form27EColumnList.ColumnNames[11], "Select State from list"));
                }
            }
            else
            {
                isErrors = true;
                deductionErrorList.Add(CreateError(rowNo + headerRow, 11, Form27EColumnList.ColumnNames[11], "Specify State from list"));
            }

            // Pincode is optional. When given it must be numeric and pass ValidateLength with 7.
            inputValue = Convert.ToString(dtDeduction.Rows[rowNo][12]).Trim();
            if (inputValue.Length > 0)
            {
                if (ValidateNumber(inputValue))
                {
                    if (ValidateLength(inputValue, 7, false, out strError))
                    {
                        deductionForm27.Pincode = inputValue;
                    }
                    else
                    {
                        isErrors = true;
                        deductionErrorList.Add(CreateError(rowNo + headerRow, 12, Form27EColumnList.ColumnNames[12], strError));
                    }
                }
                else
                {
                    isErrors = true;
                    deductionErrorList.Add(CreateError(rowNo + headerRow, 12, Form27EColumnList.ColumnNames[12], "Specify Only Numbers"));
                }
            }
            else
            {
                deductionForm27.Pincode = "";
            }

            // Phone is optional. When given it must pass ValidatePhoneNumber and ValidateLength
            // with 11.
            inputValue = Convert.ToString(dtDeduction.Rows[rowNo][13]).Trim();
            if (inputValue.Length > 0)
            {
                if (ValidatePhoneNumber(inputValue))
                {
                    if (ValidateLength(inputValue, 11, false, out strError))
                    {
                        deductionForm27.Phone = inputValue;
                    }
                    else
                    {
                        isErrors = true;
                        deductionErrorList.Add(CreateError(rowNo + headerRow, 13, Form27EColumnList.ColumnNames[13], strError));
                    }
                }
                else
                {
                    isErrors = true;
                    deductionErrorList.Add(CreateError(rowNo + headerRow, 13, Form27EColumnList.ColumnNames[13], "Specify Only Numbers"));
                }
            }
            else
            {
                deductionForm27.Phone = "";
            }

            // Email is optional, but any text must pass ValidateEmail.
            inputValue = Convert.ToString(dtDeduction.Rows[rowNo][14]).Trim();
            if (inputValue.Length > 0)
            {
                if (ValidateEmail(inputValue))
                {
                    deductionForm27.Email = inputValue;
                }
                else
                {
                    isErrors = true;
                    deductionErrorList.Add(CreateError(rowNo + headerRow, 14, Form27EColumnList.ColumnNames[14], "Specify Valid Email"));
                }
            }
            else
            {
                deductionForm27.Email = "";
            }

            inputValue = Convert.ToString(dtDeduction.Rows[rowNo][15]).Trim();
            // Section is mandatory. An unknown name leaves SectionID unset, and the
            // linked-deduction check still runs with that value.
            if (inputValue.Length > 0)
            {
                deductionForm27.SectionName = inputValue;
                int sectionId;
                if (taxSections.TryGetValue(deductionForm27.SectionName, out sectionId))
                {
                    deductionForm27.SectionID = sectionId;
                }
                else
                {
                    isErrors = true;
                    deductionErrorList.Add(CreateError(rowNo + headerRow, 15, Form27EColumnList.ColumnNames[15], "Section is not valid"));
                }
               
                // This is to check whether Section can be updated or not
                if (deducAlreadyLinkedWithPayment.Where(item => item.DeductionSerialNo == deductionForm27.DeductionSerialNo).Count() > 0)
                {
                    // The first linked entry with this deduction serial number supplies the stored
                    // section. A different SectionID from the sheet is rejected with that
                    // section's name.
                    var objDeduction = deducAlreadyLinkedWithPayment.Where(item => item.DeductionSerialNo == deductionForm27.DeductionSerialNo).First();
                    if (deductionForm27.SectionID != objDeduction.SectionID)
                    {
                        isErrors = true;
                        deductionErrorList.Add(CreateError(rowNo + headerRow, 15, Form27EColumnList.ColumnNames[15], "Deduction is already linked with section " + objDeduction.SectionName + "; Section can not be updated"));
                    }
                }
            }
            else
            {
                isErrors = true;
                deductionErrorList.Add(CreateError(rowNo + headerRow, 15, Form27EColumnList.ColumnNames[15], "Specify Section"));
            }

            // Column 17 (amount of payment) is read before column 16 (value of purchase). Both are
            // mandatory decimals, and a blank cell in either is an error.
            inputValue = Convert.ToString(dtDeduction.Rows[rowNo][17]).Trim();
            if (inputValue.Length > 0)
            {
                if (ValidateDecimalNumber(inputValue))
                {
                    deductionForm27.AmountOfPayment = Convert.ToDouble(inputValue);
                }
                else
                {
                    isErrors = true;
                    deductionErrorList.Add(CreateError(rowNo + headerRow, 17, Form27EColumnList.ColumnNames[17], "Specify Valid Amount"));
                }
            }
            else
            {
                isErrors = true;
                deductionErrorList.Add(CreateError(rowNo + headerRow, 17, Form27EColumnList.ColumnNames[17], "Specify Amountof payment "));
            }

            inputValue = Convert.ToString(dtDeduction.Rows[rowNo][16]).Trim();
            if (inputValue.Length > 0)
            {
                if (ValidateDecimalNumber(inputValue))
                {
                    deductionForm27.ValueOfPurchase = Convert.ToDouble(inputValue);
                }
                else
                {
                    isErrors = true;
                    deductionErrorList.Add(CreateError(rowNo + headerRow, 16, Form27EColumnList.ColumnNames[16], "Specify Valid Amount"));
                }
            }
            else
            {
                isErrors = true;
                deductionErrorList.Add(CreateError(rowNo + headerRow, 16, Form27EColumnList.ColumnNames[16], "Specify Value of Purchase. "));
            }

            // The credited date is converted from a serial number before the blank test, so a
            // numeric cell always counts as given.
            inputValue = Convert.ToString(dtDeduction.Rows[rowNo][18]).Trim();
            if (dtDeduction.Rows[rowNo][18].GetType().ToString().ToUpper() == "SYSTEM.DOUBLE")
            {
                inputValue = DateTime.FromOADate(Common.ConvertToDouble(inputValue)).ToString("dd/MM/yyyy");
            }
            if (inputValue.Length > 0)
            {
                if (ValidateDate(inputValue))
                {
                    // The date must pass ValidateDate with the extra flag, which checks the
                    // financial year. ValidateCreditedDateQuarter must then return false; a true
                    // result means the date lies after the current quarter.
                    if (ValidateDate(inputValue, true))
                    {
                        if (!ValidateCreditedDateQuarter(inputValue))
                        {
                            deductionForm27.AmountPaidCreditedDate = Convert.ToDateTime(inputValue);
                        }
                        else
                        {
                            isErrors = true;
                            deductionErrorList.Add(CreateError(rowNo + headerRow, 18, Form27EColumnList.ColumnNames[18], "Date should not be greater than that of current quarter"));
                        }
                    }
                    else
                    {
                        isErrors = true;
                        deductionErrorList.Add(CreateError(rowNo + headerRow, 18, Form27EColumnList.ColumnNames[18], "Date should be with in financial year"));
                    }
                }
                else
                {
                    isErrors = true;
                    deductionErrorList.Add(CreateError(rowNo + headerRow, 18, Form27EColumnList.ColumnNames[18], "Specify Valid Date"));
                }
            }
            else
            {
                isErrors = true;
                deductionErrorList.Add(CreateError(rowNo + headerRow, 18, Form27EColumnList.ColumnNames[18], "Specify AmountPaid/Credited Date "));
            }

            inputValue = Convert.ToString(dtDeduction.Rows[rowNo][19]).Trim();
            // Rates in columns 19, 21 and 23 are optional decimals below 100: 99.99 is accepted
            // and 100 is rejected. A blank rate means 0.
            if (inputValue.Length > 0)
            {
                if (ValidateDecimalNumber(inputValue))
                {
                    if (Convert.ToDouble(inputValue) < 100)
                    {
                        deductionForm27.IncomeTaxRate = Convert.ToDouble(inputValue);
                    }
                    else
                    {
                        isErrors = true;
                        deductionErrorList.Add(CreateError(rowNo + headerRow, 19, Form27EColumnList.ColumnNames[19], "Rate cannot be more than or equal to 100"));
                    }
                }
                else
                {
                    isErrors = true;
                    deductionErrorList.Add(CreateError(rowNo + headerRow, 19, Form27EColumnList.ColumnNames[19], "Specify Valid Rate"));
                }
            }
            else
            {
                deductionForm27.IncomeTaxRate = 0;
            }

            // Amounts in columns 20, 22 and 24 are optional decimals that default to 0. They must
            // be read before column 25, whose rule depends on their sum.
            inputValue = Convert.ToString(dtDeduction.Rows[rowNo][20]).Trim();
            if (inputValue.Length > 0)
            {
                if (ValidateDecimalNumber(inputValue))
                {
                    deductionForm27.IncomeTaxAmount = Convert.ToDouble(inputValue);
                }
                else
                {
                    isErrors = true;
                    deductionErrorList.Add(CreateError(rowNo + headerRow, 20, Form27EColumnList.ColumnNames[20], "Specify Valid Amount"));
                }
            }
            else
            {
                deductionForm27.IncomeTaxAmount = 0;
            }

            inputValue = Convert.ToString(dtDeduction.Rows[rowNo][21]).Trim();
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
                        isErrors = true;
                        deductionErrorList.Add(CreateError(rowNo + headerRow, 21, Form27EColumnList.ColumnNames[21], "Rate cannot be more than or equal to 100"));
                    }
                }
                else
                {
                    isErrors = true;
                    deductionErrorList.Add(CreateError(rowNo + headerRow, 21, Form27EColumnList.ColumnNames[21], "Specify Valid Rate"));
                }
            }
            else
            {
                deductionForm27.SurchargeRate = 0;
            }

            inputValue = Convert.ToString(dtDeduction.Rows[rowNo][22]).Trim();
            if (inputValue.Length > 0)
            {
                if (ValidateDecimalNumber(inputValue))
                {
                    deductionForm27.SurchargeAmount = Convert.ToDouble(inputValue);
                }
                else
                {
                    isErrors = true;
                    deductionErrorList.Add(CreateError(rowNo + headerRow, 22, Form27EColumnList.ColumnNames[22], "Specify Valid Amount"));
                }
            }
            else
            {
                deductionForm27.SurchargeAmount = 0;
            }

            inputValue = Convert.ToString(dtDeduction.Rows[rowNo][23]).Trim();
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
                        isErrors = true;
                        deductionErrorList.Add(CreateError(rowNo + headerRow, 23, Form27EColumnList.ColumnNames[23], "Rate cannot be more than or equal to 100"));
                    }
                }
                else
                {
                    isErrors = true;
                    deductionErrorList.Add(CreateError(rowNo + headerRow, 23, Form27EColumnList.ColumnNames[23], "Specify Valid Rate"));
                }
            }
            else
            {
                deductionForm27.CessRate = 0;
            }

            inputValue = Convert.ToString(dtDeduction.Rows[rowNo][24]).Trim();
            if (inputValue.Length > 0)
            {
                if (ValidateDecimalNumber(inputValue))
                {
                    deductionForm27.CessAmount = Convert.ToDouble(inputValue);
                }
                else
                {
                    isErrors = true;
                    deductionErrorList.Add(CreateError(rowNo + headerRow, 24, Form27EColumnList.ColumnNames[24], "Specify Valid Amount"));
                }
            }
            else
            {
                deductionForm27.CessAmount = 0;
            }

            inputValue = Convert.ToString(dtDeduction.Rows[rowNo][25]).Trim();
            if (inputValue.Length > 0)
            {
                if (dtDeduction.Rows[rowNo][25].GetType().ToString().ToUpper() == "SYSTEM.DOUBLE")
                {
                    inputValue = DateTime.FromOADate(Common.ConvertToDouble(inputValue)).ToString("dd/MM/yyyy");
                }
                // A deduction date may be given only when income tax, surcharge and cess add up to
                // a non-zero amount. The date must then be valid and must not make
                // ValidateTaxDedDateQuarter true. It must also not be later than the server's
                // current time.
                if ((deductionForm27.IncomeTaxAmount + deductionForm27.SurchargeAmount + deductionForm27.CessAmount) != 0)
                {
                    if (ValidateDate(inputValue))
                    {
                        if (!ValidateTaxDedDateQuarter(inputValue))
                        {
                            if (Convert.ToDateTime(inputValue) <= DateTime.Now)
                            {
                                deductionForm27.TaxDeductedDate = Convert.ToDateTime(inputValue);
                            }
                            else
                            {
                                isErrors = true;
                                deductionErrorList.Add(CreateError(rowNo + headerRow, 25, Form27EColumnList.ColumnNames[25], "Date should be less than or equal to current Date."));
                            }
                        }
                        else
                        {
                            isErrors = true;
                            deductionErrorList.Add(CreateError(rowNo + headerRow, 25, Form27EColumnList.ColumnNames[25], "Date of deduction should not be that of previous quarter"));
                        }
                    }
                    else
                    {
                        isErrors = true;
                        deductionErrorList.Add(CreateError(rowNo + headerRow, 25, Form27EColumnList.ColumnNames[25], "Specify Valid Date"));
                    }
                }
                else
                {
                    isErrors = true;
                    deductionErrorList.Add(CreateError(rowNo + headerRow, 25, Form27EColumnList.ColumnNames[25], "Taxdeducted Amount is zero.So,no need to specify taxdeducted date."));
                }
            }
            else if ((deductionForm27.IncomeTaxAmount + deductionForm27.SurchargeAmount + deductionForm27.CessAmount) > 0)
            {
                isErrors = true;
                deductionErrorList.Add(CreateError(rowNo + headerRow, 25, Form27EColumnList.ColumnNames[25], "TaxDeducted amount is entered; TaxDeducted date is mandatory"));
            }
            else
            {
                deductionForm27.TaxDeductedDate = Common.ConvertToDateTime(null);
            }

            // The certificate date is optional. ValidateDateQuarter returning true means accepted,
            // which is the opposite of the two quarter helpers used above.
            inputValue = Convert.ToString(dtDeduction.Rows[rowNo][26]).Trim();
            if (inputValue.Trim().Length > 0)
            {
                if (dtDeduction.Rows[rowNo][26].GetType().ToString().ToUpper() == "SYSTEM.DOUBLE")
                {
                    inputValue = DateTime.FromOADate(Common.ConvertToDouble(inputValue)).ToString("dd/MM/yyyy");
                }
                if (ValidateDate(inputValue))
                {
                    if (ValidateDateQuarter(inputValue))
                    {
                        deductionForm27.TCSCertDate = Convert.ToDateTime(inputValue);
                    }
                    else
                    {
                        isErrors = true;
                        deductionErrorList.Add(CreateError(rowNo + headerRow, 26, Form27EColumnList.ColumnNames[26], "Date should be with in the quarter of financial year"));
                    }
                }
                else
                {
                    isErrors = true;
                    deductionErrorList.Add(CreateError(rowNo + headerRow, 26, Form27EColumnList.ColumnNames[26], "Specify Valid Date"));
                }
            }

            // Book entry and non-deduction reason are kept as raw text, with blank stored as an
            // empty string.
            inputValue = Convert.ToString(dtDeduction.Rows[rowNo][27]).Trim();
            if (inputValue.Length > 0)
            {
                deductionForm27.BookEntryString = inputValue;
            }
            else
            {
                deductionForm27.BookEntryString = "";
            }

            inputValue = Convert.ToString(dtDeduction.Rows[rowNo][28]).Trim();
            if (inputValue.Trim().Length > 0)
            {
                deductionForm27.NonDedReasonString = inputValue;
            }
            else
            {
                deductionForm27.NonDedReasonString = "";
            }

            // Certificate number is stored in upper case and must be alphanumeric. A blank cell is
            // an error only when NonDedReason equals NON_DEDUCTION_CERTIFICATE.
            inputValue = Convert.ToString(dtDeduction.Rows[rowNo][29]).Trim();
            if (inputValue.Length > 0)
            {
                if (ValidateAlphaNumeric(inputValue))
                {
                    deductionForm27.CertNo = inputValue.ToUpper();
                }
                else
                {
                    isErrors = true;
                    deductionErrorList.Add(CreateError(rowNo + headerRow, 29, Form27EColumnList.ColumnNames[29], "Special characters are not allowed for certificate no."));
                }
            }
            else
            {
                if (deductionForm27.NonDedReason == NonDeductionReasonForForm27E.NON_DEDUCTION_CERTIFICATE)
                {
                    isErrors = true;
                    deductionErrorList.Add(CreateError(rowNo + headerRow, 29, Form27EColumnList.ColumnNames[29], "For selected NonCollection Reason Certificate No is mandatory."));
                }
            }

            inputValue = Convert.ToString(dtDeduction.Rows[rowNo][30]).Trim();
            // A blank or "0" link leaves the deduction unlinked with ChallanSerialNo -1. Any other
            // value must be numeric and name a challan imported above that has the same SectionID.
            // A section mismatch is reported against column 15, not column 30.
            if (inputValue.Length > 0 && inputValue != "0")
            {
                if ((deductionForm27.IncomeTaxAmount + deductionForm27.SurchargeAmount + deductionForm27.CessAmount) >= 0)
                {
                    if (ValidateNumber(inputValue))
                    {
                        // When the challan sheet had errors, ChallansForm27 is empty, so every
                        // link falls into the "doesnt Exists" error.
                        if (form27Import.ChallansForm27.Count > 0)
                        {
                            var challanIndex = form27Import.ChallansForm27.FindIndex(item => item.ChallanSerialNo == Convert.ToInt32(inputValue));

                            if (challanIndex != -1)
                            {
                                if (deductionForm27.SectionID == form27Import.ChallansForm27[challanIndex].SectionID)
                                {
                                    deductionForm27.ChallanSerialNo = Convert.ToInt32(inputValue);
                                }
                                else
                                {
                                    isErrors = true;
                                    deductionErrorList.Add(CreateError(rowNo + headerRow, 15, Form27EColumnList.ColumnNames[15], "Section should be same for both deduction and challan"));
                                }
                            }
                            else
                            {
                                isErrors = true;
                                deductionErrorList.Add(CreateError(rowNo + headerRow, 30, Form27EColumnList.ColumnNames[30], "Challan Serial No doesnt Exists"));
                            }
                        }
                        else
                        {
                            isErrors = true;
                            deductionErrorList.Add(CreateError(rowNo + headerRow, 30, Form27EColumnList.ColumnNames[30], "Challan Serial No doesnt Exists"));
                        }
                    }
                    else
                    {
                        isErrors = true;
                        deductionErrorList.Add(CreateError(rowNo + headerRow, 30, Form27EColumnList.ColumnNames[30], "Specify only Number"));
                    }
                }
            }
            else
            {
                deductionForm27.ChallanSerialNo = -1;
            }
            
            #endregion

            #region validations
            // Rates and amounts must be given in pairs. For example, an income tax rate of 10 with
            // an amount of 0 flags column 20, and an amount of 500 with a rate of 0 flags column
            // 19. Surcharge and cess follow the same rule.
            if (deductionForm27.IncomeTaxRate > 0 || deductionForm27.IncomeTaxAmount > 0)
            {
                if (deductionForm27.IncomeTaxRate == 0)
                {
                    isErrors = true;
                    deductionErrorList.Add(CreateError(rowNo + headerRow, 19, Form27EColumnList.ColumnNames[19], "IncomeTax Amount is specified;IncomeTax Rate should be specified"));
                }

                if (deductionForm27.IncomeTaxAmount == 0)
                {
                    isErrors = true;
                    deductionErrorList.Add(CreateError(rowNo + headerRow, 20, Form27EColumnList.ColumnNames[20], "IncomeTax Rate is specified;IncomeTax Amount should be specified"));
                }
            }

            if (deductionForm27.SurchargeRate > 0 || deductionForm27.SurchargeAmount > 0)
            {
                if (deductionForm27.SurchargeRate == 0)
                {
                    isErrors = true;
                    deductionErrorList.Add(CreateError(rowNo + headerRow, 21, Form27EColumnList.ColumnNames[21], "Surcharge Amount is specified;Surcharge Rate should be specified"));
                }
                if (deductionForm27.SurchargeAmount == 0)
                {
                    isErrors = true;
                    deductionErrorList.Add(CreateError(rowNo + headerRow, 22, Form27EColumnList.ColumnNames[22], "Surcharge Rate is specified;Surcharge Amount should be specified"));
                }
            }

            if (deductionForm27.CessRate > 0 || deductionForm27.CessAmount > 0)
            {
                if (deductionForm27.CessRate == 0)
                {
                    isErrors = true;
                    deductionErrorList.Add(CreateError(rowNo + headerRow, 23, Form27EColumnList.ColumnNames[23], "Cess Amount is specified;Cess Rate should be specified"));
                }

                if (deductionForm27.CessAmount == 0)
                {
                    isErrors = true;
                    deductionErrorList.Add(CreateError(rowNo + headerRow, 24, Form27EColumnList.ColumnNames[24], "Cess Rate is specified;Cess Amount should be specified"));
                }
            }
            #endregion

            #region Inserting Deductions in List Template

            // Branch, quarter and form come from the page, and Mode is fixed to "O" for every
            // imported deduction.
            deductionForm27.BranchID = SessionHelper.Current.SelectedBranchID;
            deductionForm27.Quarter = Convert.ToInt32(cmbQuarter.SelectedItem.Value);
            deductionForm27.FormID = Convert.ToInt32(cmbForm.SelectedItem.Value);
            deductionForm27.Mode = "O";
            partPaymentExist = false;
            // A deduction whose serial number already has part payments is marked so that it is
            // left out below. This applies only when existing records are kept.
            if (!chkDeleteRecords.Checked)
            {
                if (lstPartPaymentIDs.Count > 0)
                {
                if (lstPartPaymentIDs.Exists(item => item == deductionForm27.DeductionSerialNo))
                {
                    partPaymentExist = true;
                }
                }
            }
            #region Inserting Deductions in List Template
            // A row is kept only while isErrors is still false. Because the flag never resets, the
            // first failure anywhere stops all later rows from being kept. Rows with part payments
            // go to listOfPartPaymentErrors instead, and duplicate DeductionSerialNo values keep
            // the last row.
            if (!isErrors)
            {
                if (!partPaymentExist)
                {
                    int rec = deductionForm27Collection.FindIndex(item => item.DeductionSerialNo == deductionForm27.DeductionSerialNo);
                    if (rec == -1)
                    {
                        deductionForm27Collection.Add(deductionForm27);
                    }
                    else
                    {
                        deductionForm27Collection[rec] = deductionForm27;
                    }
                }
                else
                {
                    listOfPartPaymentErrors.Add(CreateError(rowNo + headerRow, 0, Form27EColumnList.ColumnNames[0], "Deduction consists of partpayment;So,deduction is not imported"));
                }

            }
            #endregion
            #endregion
        }

        // Any deduction or challan error leaves DeductionsForm27 empty and the local collection
        // null.
        if (isErrors)
        {
            form27Import.DeductionsForm27 = new List<DeductionForm27>();
            deductionForm27Collection = null;
        }
        else
        {
            form27Import.DeductionsForm27 = deductionForm27Collection;
        }

        #region Errors

        // Deduction and challan errors go into one DataSet with two named tables. An empty list
        // still yields a table, because both lists are always converted.
        if (deductionErrorList.Count > 0 || challanErrorList.Count > 0)
        {
            // ConvertToDataSet receives the list's element type, ErrorList, read from the generic
            // argument by reflection.
            var dsDeductionErrors = ListConvertor.ConvertToDataSet(deductionErrorList.GetType().GetGenericArguments()[0], deductionErrorList);
            var dsChallanErrors = ListConvertor.ConvertToDataSet(challanErrorList.GetType().GetGenericArguments()[0], challanErrorList);
            var dsTemp = new DataSet();

            // Copy detaches each table from its source DataSet. A DataTable can belong to only one
            // DataSet, so adding the original would throw.
            var dt1 = dsDeductionErrors.Tables[0].Copy();
            var dt2 = dsChallanErrors.Tables[0].Copy();

            dt1.TableName = "DeductionErrorList";
            dt2.TableName = "ChallanErrorList";

            dsTemp.Tables.Add(dt1);
            dsTemp.Tables.Add(dt2);


            GenerateErrorFile(dsTemp, filepath);

            errorMessage = "Invalid data found in uploaded file";
            return false;
        }

        // Deductions that pass every cell check are then checked for duplicates by
        // ValidateDuplicateRecords. Its errors go out as a single DeductionErrorList table.
        if (form27Import.DeductionsForm27.Count() > 0)
        {
            deductionErrorList = ValidateDuplicateRecords(form27Import.DeductionsForm27);
            if (deductionErrorList.Count > 0)
            {
                var errorDataset = ListConvertor.ConvertToDataSet(deductionErrorList.GetType().GetGenericArguments()[0], deductionErrorList);
                errorDataset.Tables[0].TableName = "DeductionErrorList";
                GenerateErrorFile(errorDataset, filepath);
                errorMessage = "Invalid data found in uploaded file";
                return false;
            }
        }

        #endregion

        // Each challan is compared with the deductions linked to it. i counts challans in list
        // order from 1 and is used as the error row, so it is not the sheet row. For example, a
        // challan income tax of 1000 with linked deductions of 600 and 500 (sum 1100) records an
        // error.
        int i = 0;
        foreach (var challan in challanCollection)
        {
            i = i + 1;
            var lstDeductionForm27 = deductionForm27Collection.FindAll(e => e.ChallanSerialNo == challan.ChallanSerialNo);
            if (lstDeductionForm27.Count > 0)
            {
                double incomeTax = lstDeductionForm27.Select(ded => ded.IncomeTaxAmount).Sum();
                double surcharge = lstDeductionForm27.Select(ded => ded.SurchargeAmount).Sum();
                double educationCess = lstDeductionForm27.Select(ded => ded.CessAmount).Sum();

                if (challan.IncomeTax < incomeTax)
                {
                    challanErrorList.Add(CreateError(i, 2, Form27EColumnList.ChallanColumnNames[2], "Specified Income Tax Amount is less than Sum of Deductions Income Tax amount linked "));
                }
                if (challan.Surcharge < surcharge)
                {
                    challanErrorList.Add(CreateError(i, 4, Form27EColumnList.ChallanColumnNames[4], "Specified Surcharge  Amount is less than Sum of Deductions Surcharge linked "));
                }
                if (challan.EducationCess < educationCess)
                {
                    challanErrorList.Add(CreateError(i, 5, Form27EColumnList.ChallanColumnNames[5], "Specified Cess Amount  is less than Sum of Deductions Cess amount linked "));
                }
            }
        }

        #region Errors

        #region challan
        // Only the challan-versus-deduction total errors can reach this point. They are written as
        // a single ChallanErrorList table.
        if (challanErrorList.Count > 0)
        {
            var errorDataset = ListConvertor.ConvertToDataSet(challanErrorList.GetType().GetGenericArguments()[0], challanErrorList);
            errorDataset.Tables[0].TableName = "ChallanErrorList";
            GenerateErrorFile(errorDataset, filepath);
            errorMessage = "Invalid data found in uploaded file";
            return false;
        }
        #endregion

        // All checks passed: form27Import already holds both lists and errorMessage is cleared.
        errorMessage = string.Empty;
        return true;

        #endregion

    }
#endregion
}
