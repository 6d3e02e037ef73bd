/*
 * Validates an uploaded Form26 Excel workbook and turns its challan and deduction sheets into
 * Challan and DeductionForm26 objects for import. ImportExcelForm26 first checks both header rows
 * against the expected column lists. It then walks the challan rows and, only if every challan
 * passed, the deduction rows, reading cells through a running column counter whose positions shift
 * with the financial year, the IsKB flag and license features. Lookups loaded once at the start
 * (states, tax sections, banks, linked challans and deductions, the branch deductee master) feed
 * the row checks. Problems are gathered as ErrorList entries and written to error or warning
 * files, and any error makes the method return false.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Win32;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Jalsano.TDS.BusinessLayer;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.BusinessLayer.Facade;
using Jalsano.Framework;
using Jalsano.Framework.Utils;
using Jalsano.WebLicense;
using Excel;
using System.Web.SessionState;
using System.Linq;
using System.Text.RegularExpressions;

public partial class Import : BasePage, IRequiresSessionState
{
    #region Excel Import
    private bool ImportExcelForm26(DataTable deductionSNo, DataTable challanSNo, string filepath, out ImportExportForm26 form26Import, out string errorMessage, out List<ErrorList> listOfPartPaymentErrors)
    {
        // The out parameters are assigned first so that every early return, including the template
        // rejections, leaves the caller with a non-null import object and an empty part-payment
        // list.
        form26Import = new ImportExportForm26();
        listOfPartPaymentErrors = new List<ErrorList>();
        List<string> columnNames = null;
        List<string> challanColumnNames = null;
        // Data rows start at index 2 because row 0 holds the headers and row 1 is never read.
        // Error rows are reported as rowNo + headerRow, so index 2 appears as row 3 in the error
        // file.
        int rowNo = 2;
        // colNo is the zero-based cell index within the current row. Every field step advances it,
        // so the cell a later field is read from depends on which optional columns (Fee, Type of
        // Payment, Reference No., Certificate No.) earlier steps consumed.
        int colNo = 0;
        // Added to the zero-based row index when an error is reported, so the row numbers in the
        // error file line up with the rows the user sees in the sheet.
        int headerRow = 1;
        bool hasErrors = false;
        int columnIndex = 1;
        int index = 0;
        int statusid = 0;
        // Holds absolute cell positions for the challan cells that are read out of sequence
        // (payment mode, bank branch code, cheque details), independent of colNo.
        int fixedColNo = 0;
        int stateID;
        int taxSectionID;
        string inputValue = string.Empty;
        string dateFormatError = string.Empty;
        string challanHeaderValue;
        // Fetched once per import, not once per row. Every placeholder PAN in the sheet gets its
        // PANREFERENCE from GetMaxPanReference applied to this value.
        string maxpanref = new DeducteeFacade().GetMaxPanReference(SessionHelper.Current.SelectedBranchID, false);
        // Deductions already linked for this branch, form and quarter. A row with the same
        // deduction serial number may not change its section.
        List<Deduction> linkedDeductions = new ImportExportFacade().GetLinkedDeductions(SessionHelper.Current.SelectedBranchID, Convert.ToInt32(cmbForm.SelectedItem.Value), Convert.ToInt32(cmbQuarter.SelectedItem.Value));
        // Keyed by exact state name. ToDictionary throws if two states share a name, and
        // TryGetValue later uses the default case-sensitive string comparison, so the sheet must
        // match the stored spelling and case.
        Dictionary<string, int> states = new StateFacade().GetStates().ToDictionary(n => n.StateName, n => n.StateID);
        // Section names available for the selected form and quarter, mapped to their IDs. Both the
        // challan and the deduction section cells must match a key exactly, for example "194N".
        Dictionary<string, int> taxSections = new DeductionFacade().GetTaxSections(SessionHelper.Current.SelectedBranchID, Convert.ToInt32(cmbForm.SelectedItem.Value), Convert.ToInt32(cmbQuarter.SelectedItem.Value)).ToDictionary(n => n.SectionName, n => n.SectionId);

        // The branch's deductee master. It is queried only in the IsFENNORIX block, to compare a
        // row's Customer ID against the stored name and PAN.
        DataTable dtdeductee = new F006_ImportFacade().GetBranchDeductorsList(branchCode);
        DataTable dtDeductions = new DataTable("deduction");
        // Both sheets come from the same workbook through ConvertToDataTable, selected by
        // ImportExportType. Row 0 of each table is expected to hold the column captions.
        dtDeductions = ConvertToDataTable(filepath, (int)ImportExportType.Deduction);

        DataTable dtChallans = new DataTable("challan");


        dtChallans = ConvertToDataTable(filepath, (int)ImportExportType.Challan);

        // Rejected when either sheet fails to convert. The header checks below index row 0 of
        // each table directly.
        if (dtDeductions == null || dtChallans == null)
        {
            errorMessage = "Invalid excel";
            return false;
        }

        //Deduction Header Validation
        columnNames = Form26ColumnList.ColumnNames.ToList();
        ////Remove Custom Id for NonKB.
        if (!IsKB)
        {
            columnNames.Remove("ReferenceNo");
        }
        if (Common.ConvertToInt(SessionHelper.Current.FinYear) <= 2012)
        {
            columnNames.Remove("Certificate No.");
        }

        //General varifications start here
        string excelHeaderValue = string.Empty;
        bool isWithdrawal = false;
        // Compares exactly columnNames.Count cells of header row 0 in order. Extra trailing
        // columns in the sheet are ignored, and a missing column surfaces as an exception when
        // colNo runs past the table's column count.
        while (columnIndex < columnNames.Count + 1)
        {
            excelHeaderValue = Convert.ToString(dtDeductions.Rows[0][colNo]).Trim();
            // Runs of whitespace collapse to a single space on both sides before the
            // case-insensitive comparison, so a header typed as "Deductee   name" still matches
            // "Deductee Name".
            excelHeaderValue = Regex.Replace(excelHeaderValue, @"\s+", " ");
            inputValue = Regex.Replace(columnNames[colNo], @"\s+", " ");

            // isWithdrawal is never reset. Once the cash-withdrawal caption is found, that column
            // and every column after it pass the comparison regardless of text.
            if (excelHeaderValue.Equals("Amount of Cash Withdrawal in excess of Rs. 1 Crore", StringComparison.OrdinalIgnoreCase))
                isWithdrawal = true;

            if (!excelHeaderValue.Equals(inputValue, StringComparison.OrdinalIgnoreCase) && isWithdrawal != true)
            {
                // Only a deduction-header mismatch hides and clears the master checkbox. A
                // challan-header mismatch returns the same message but leaves chkMaster as it was.
                chkMaster.Visible = false;
                chkMaster.Checked = false;
                errorMessage = "Invalid Form26 template uploaded.";
                return false;
            }
            columnIndex++;
            colNo++;
        }
        //Challan Header Validation
        challanColumnNames = Form24ColumnList.ChallanColumnNames.ToList();
        if (Common.ConvertToInt(SessionHelper.Current.FinYear) <= 2012)
        {
            challanColumnNames.Remove("Fee u/s 234E");
            challanColumnNames.Remove("MinorHead");
            challanColumnNames.Remove("Type of Payment");
        }
        colNo = 0;
        columnIndex = 1;
        while (columnIndex < challanColumnNames.Count + 1)
        {
            challanHeaderValue = Convert.ToString(dtChallans.Rows[0][colNo]);
            challanHeaderValue = Regex.Replace(challanHeaderValue, @"\s+", " ");
            inputValue = Regex.Replace(challanColumnNames[colNo], @"\s+", " ");
            if (!challanHeaderValue.Equals(inputValue, StringComparison.OrdinalIgnoreCase))
            {
                errorMessage = "Invalid Form26 template uploaded.";
                return false;
            }
            colNo++;
            columnIndex++;
        }
        //General varifications end here
        List<DeductionForm26> deductionForm26Collection = new List<DeductionForm26>();

        List<ErrorList> errorlist = new List<ErrorList>();
        List<ErrorList> warningerrorlist = new List<ErrorList>();

        DataRow[] result = null;

        int bankIndex;
        List<Challan> linkedChallans = new List<Challan>();
        // When existing records are to be deleted, linkedChallans stays empty. FindIndex then
        // always returns -1, and the section-change check on challans never triggers.
        if (!chkDeleteRecords.Checked)
        {
            linkedChallans = new ImportExportFacade().GetLinkedChallans(SessionHelper.Current.SelectedBranchID, Convert.ToInt16(cmbForm.SelectedItem.Value), Convert.ToInt16(cmbQuarter.SelectedItem.Value));
        }
        List<Bank> bankCodes = new BankFacade().GetBanksDetail();

        List<Challan> challanCollection = new List<Challan>();
        List<ErrorList> challanErrors = new List<ErrorList>();
        // The deductor status is read only when the challan sheet has rows. Otherwise statusid
        // stays 0, which the payment-mode check treats like any status other than 1.
        if (dtChallans.Rows.Count > 0)
        {
            Deductor DeductorDetailsObj = new DeductorFacade().GetDeductorDetail(SessionHelper.Current.SelectedBranchID, Convert.ToInt16(cmbForm.SelectedItem.Value), (Quarter)Convert.ToInt16(cmbQuarter.SelectedItem.Value));
            statusid = DeductorDetailsObj.StatusID;
            List<DeductorType> lstTypeOfDeductor = new DeductorFacade().GetDeductorType();
            string deductorcatgcode = lstTypeOfDeductor.Find(item => item.DeductorTypeID == DeductorDetailsObj.DeductorTypeID).CategoryCode;
        }

        int selectedfinyear = Convert.ToInt32(SessionHelper.Current.FinYear);

        //Import Challans
        for (rowNo = 2; rowNo < dtChallans.Rows.Count && Convert.ToString(dtChallans.Rows[rowNo][0]).Trim() != ""; rowNo++)
        {
            // The components start at zero so that blank amount cells count as 0 in the
            // total-amount comparison further down.
            Challan challan = new Challan();
            challan.IncomeTax = 0;
            challan.Surcharge = 0;
            challan.EducationCess = 0;
            challan.Interest = 0;
            challan.Penalty = 0;
            challan.Others = 0;
            challan.Fee = 0;
            //Validate Challan Serial No Mandatory and Number
            colNo = 0;
            inputValue = Convert.ToString(dtChallans.Rows[rowNo][colNo]).Trim();
            // A failed parse leaves ChallanSerialNo at its default and records an error. The row
            // then cannot be added, because hasErrors is already set.
            if (ValidateNumber(inputValue))
            {
                challan.ChallanSerialNo = Convert.ToInt32(inputValue);
            }
            else
            {
                hasErrors = true;
                challanErrors.Add(CreateError(rowNo + headerRow, colNo, challanColumnNames[colNo], "Specify only numbers and must be greater than 0"));
            }
            colNo++;

            //Validate Section Mandatory

            inputValue = Convert.ToString(dtChallans.Rows[rowNo][colNo]).Trim();
            // Section is mandatory. A name missing from taxSections is an error, but the
            // linked-challan check below still runs using whatever SectionID the challan holds.
            if (inputValue.Length > 0)
            {
                challan.SectionName = inputValue;
                //Check Section exists

                if (taxSections.TryGetValue(challan.SectionName, out sectionID))
                {
                    challan.SectionID = sectionID;
                }
                else
                {
                    hasErrors = true;
                    challanErrors.Add(CreateError(rowNo + headerRow, colNo, challanColumnNames[colNo], "Section is not valid"));
                }
                // For a serial number already linked to deductions in the database, the section
                // read from the sheet must equal the stored one.
                index = linkedChallans.FindIndex(item => item.ChallanSerialNo == challan.ChallanSerialNo);
                if (index != -1)
                {
                    if (challan.SectionID != linkedChallans[index].SectionID)
                    {
                        hasErrors = true;
                        challanErrors.Add(CreateError(rowNo + headerRow, colNo, challanColumnNames[colNo], "Challan is already linked with section" + linkedChallans[index].SectionName + "; Section can not be updated"));
                    }
                }
            }
            else
            {
                hasErrors = true;
                challanErrors.Add(CreateError(rowNo + headerRow, colNo, challanColumnNames[colNo], "Specify Section"));
            }
            colNo++;

            //Validate Income Tax
            inputValue = Convert.ToString(dtChallans.Rows[rowNo][colNo]).Trim();
            if (inputValue.Length > 0)
            {
                if (ValidateDecimalNumber(inputValue))
                {
                    challan.IncomeTax = Convert.ToDouble(inputValue);
                }
                else
                {
                    hasErrors = true;
                    challanErrors.Add(CreateError(rowNo + headerRow, colNo, challanColumnNames[colNo], "Specify Valid Amount"));
                }
            }
            colNo++;
            // The Fee column exists only after 2012, so colNo advances past it only in that case.
            // Every later challan column therefore sits one position further right for those
            // years.
            if (Common.ConvertToInt(SessionHelper.Current.FinYear) > 2012)
            {
                inputValue = Convert.ToString(dtChallans.Rows[rowNo][colNo]).Trim();
                if (inputValue.Length > 0)
                {
                    if (ValidateDecimalNumber(inputValue))
                    {
                        challan.Fee = Convert.ToDouble(inputValue);
                    }
                    else
                    {
                        hasErrors = true;
                        challanErrors.Add(CreateError(rowNo + headerRow, colNo, challanColumnNames[colNo], "Specify Valid Amount"));
                    }
                }
                colNo++;
            }
            //Validate Surcharge
            inputValue = Convert.ToString(dtChallans.Rows[rowNo][colNo]).Trim();
            // Blank means zero. Non-numeric text is rejected, and a valid number becomes the
            // surcharge.
            if (inputValue.Length > 0 && !ValidateDecimalNumber(inputValue))
            {
                hasErrors = true;
                challanErrors.Add(CreateError(rowNo + headerRow, colNo, challanColumnNames[colNo], "Surcharge amount should not be specified for Form26"));
            }
            else if (inputValue.Length > 0)
            {
                challan.Surcharge = Convert.ToDouble(inputValue);
            }
            colNo++;
            //Validate Cess
            inputValue = Convert.ToString(dtChallans.Rows[rowNo][colNo]).Trim();
            if (inputValue.Length > 0)
            {
                if (ValidateDecimalNumber(inputValue))
                {
                    challan.EducationCess = Convert.ToDouble(inputValue);
                }
                else
                {
                    hasErrors = true;
                    challanErrors.Add(CreateError(rowNo + headerRow, colNo, challanColumnNames[colNo], "Education Cess amount should not be specified for Form26"));
                }
            }
            colNo++;
            //Validate Interest
            inputValue = Convert.ToString(dtChallans.Rows[rowNo][colNo]).Trim();
            if (inputValue.Length > 0)
            {
                if (ValidateDecimalNumber(inputValue))
                {
                    challan.Interest = Convert.ToDouble(inputValue);
                }
                else
                {
                    hasErrors = true;
                    challanErrors.Add(CreateError(rowNo + headerRow, colNo, challanColumnNames[colNo], "Specify Valid Amount"));
                }
            }
            colNo++;
            //Validate Penalty
            inputValue = Convert.ToString(dtChallans.Rows[rowNo][colNo]).Trim();
            if (inputValue.Length > 0)
            {
                if (ValidateDecimalNumber(inputValue))
                {
                    challan.Penalty = Convert.ToDouble(inputValue);
                }
                else
                {
                    hasErrors = true;
                    challanErrors.Add(CreateError(rowNo + headerRow, colNo, challanColumnNames[colNo], "Specify Valid Amount"));
                }
            }
            colNo++;
            //Validate Other
            inputValue = Convert.ToString(dtChallans.Rows[rowNo][colNo]).Trim();
            if (inputValue.Length > 0)
            {
                if (ValidateDecimalNumber(inputValue))
                {
                    challan.Others = Convert.ToDouble(inputValue);
                }
                else
                {
                    hasErrors = true;
                    challanErrors.Add(CreateError(rowNo + headerRow, colNo, challanColumnNames[colNo], "Specify Valid Amount"));
                }
            }
            colNo++;

            //Validate TotalChallanAmount
            inputValue = Convert.ToString(dtChallans.Rows[rowNo][colNo]).Trim();
            // A blank, zero or negative total (ConvertToDouble of the text not above 0) is
            // rejected outright, before the numeric format and the sum are checked.
            if (Common.ConvertToDouble(inputValue) > 0)
            {
                if (ValidateDecimalNumber(inputValue))
                {
                    // The total must equal the component sum, rounded to the paise. For example,
                    // 1000 + 20 + 0 + 0 + 0 + 0 (income tax, fee, cess and the rest) must be
                    // entered as 1020.
                    if (Math.Round(challan.IncomeTax + challan.Surcharge + challan.EducationCess + challan.Interest + challan.Penalty + challan.Others + challan.Fee, 2) == Convert.ToDouble(inputValue))
                    {
                        // Rounding matters because of floating-point sums. For example, 100.10 +
                        // 0.20 adds to 100.30000000000001, which Math.Round(..., 2) turns into
                        // 100.3, so an entered 100.30 matches. The entered value itself is not
                        // rounded, so 100.301 fails.
                        challan.TotalChallanAmount = Convert.ToDouble(inputValue);
                    }
                    else
                    {
                        hasErrors = true;
                        challanErrors.Add(CreateError(rowNo + headerRow, colNo, challanColumnNames[colNo], "Total Tax Amount should be equal to sum of TaxAmounts"));
                    }
                }
                else
                {
                    hasErrors = true;
                    challanErrors.Add(CreateError(rowNo + headerRow, colNo, challanColumnNames[colNo], "Specify Valid Amount"));
                }
            }
            else
            {
                hasErrors = true;
                challanErrors.Add(CreateError(rowNo + headerRow, colNo, challanColumnNames[colNo], "Total Challan Amount Should be Greater Than 0"));
            }
            colNo++;

            // Type of Payment exists only after 2012 and is mandatory there. Its recognised text
            // maps to MinorHead 200 or 400.
            if (Common.ConvertToInt(SessionHelper.Current.FinYear) > 2012)
            {
                inputValue = Convert.ToString(dtChallans.Rows[rowNo][colNo]).Trim();
                if (inputValue.Length > 0)
                {
                    // Only these two exact strings set MinorHead. Any other non-empty text is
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
                            hasErrors = true;
                            challanErrors.Add(CreateError(rowNo + headerRow, colNo, challanColumnNames[colNo], "Specify valid Type of Payment."));
                            break;
                    }
                }
                else
                {
                    hasErrors = true;
                    challanErrors.Add(CreateError(rowNo + headerRow, colNo, challanColumnNames[colNo], "Specify Type of Payment."));
                }
                colNo++;
            }
            //Validate Payment Mode
            fixedColNo = Common.ConvertToInt(SessionHelper.Current.FinYear) > 2012 ? 14 : 12;
            inputValue = Convert.ToString(dtChallans.Rows[rowNo][fixedColNo]).Trim();
            if (inputValue.Length > 0)
            {
                // With deductor status 1, any payment-mode text is stored. With any other status,
                // the Transfer Voucher label is rejected and every other text is stored.
                if (statusid == 1)
                {
                    challan.ModeOfPaymentExport = inputValue;
                }
                else if (!inputValue.Equals(EnumToHumanReadable.StringFor(ModeOfPayment.TransferVoucher)))
                {
                    challan.ModeOfPaymentExport = inputValue;
                }
                else
                {
                    hasErrors = true;
                    challanErrors.Add(CreateError(rowNo + headerRow, fixedColNo, challanColumnNames[fixedColNo], "For current Form and Quarter Transfer Voucher payment is not allowed"));
                }
            }
            else
            {
                hasErrors = true;
                challanErrors.Add(CreateError(rowNo + headerRow, fixedColNo, challanColumnNames[fixedColNo], "Specify Payment Mode"));
            }
            // The branch is chosen by ModeOfPayment after ModeOfPaymentExport was set above. The
            // mode-specific cells are read from colNo, which now points at the challan-number
            // column (11 after 2012, 9 otherwise).
            if (challan.ModeOfPayment == ModeOfPayment.Bank)
            {
                inputValue = Convert.ToString(dtChallans.Rows[rowNo][colNo]).Trim();
                if (ValidateNumber(inputValue))
                {
                    // The bank challan number must be digits only and at most 5 characters long,
                    // so "12345" is accepted and "123456" is rejected.
                    if (inputValue.Length <= 5)
                    {
                        challan.BankChallanNumber = inputValue;
                        challan.LastBankChallanNumber = inputValue;
                    }
                    else
                    {
                        hasErrors = true;
                        challanErrors.Add(CreateError(rowNo + headerRow, colNo, challanColumnNames[colNo], "Bank/TransferVoucher Number should be less than or equal to 5 characters"));
                    }
                }
                else
                {
                    hasErrors = true;
                    challanErrors.Add(CreateError(rowNo + headerRow, colNo, challanColumnNames[colNo], "Specify only Number"));
                }
                colNo++;
                inputValue = Convert.ToString(dtChallans.Rows[rowNo][colNo]).Trim();
                // Excel often delivers a date cell as a double serial number. DateTime.FromOADate
                // turns it into a date, and the date is re-rendered as dd/MM/yyyy text for the
                // validators. For example, 43831 becomes 01/01/2020.
                if (dtChallans.Rows[rowNo][colNo].GetType().ToString().ToUpper() == "SYSTEM.DOUBLE")
                {
                    inputValue = DateTime.FromOADate(Common.ConvertToDouble(inputValue)).ToString("dd/MM/yyyy");
                }
                if (ValidateDate(inputValue))
                {
                    // The second ValidateDate overload, called with both flags set, is the one
                    // whose failure is reported as the paid date not being earlier than today.
                    if (ValidateDate(inputValue, true, true))
                    {
                        challan.ChallanPaidDate = Common.ConvertToDateTime(inputValue);
                        challan.LastChallanPaidDate = Common.ConvertToDateTime(inputValue);
                    }
                    else
                    {
                        hasErrors = true;
                        challanErrors.Add(CreateError(rowNo + headerRow, colNo, challanColumnNames[colNo], "Bank/TransferVoucher Date should be less than current date"));
                    }
                }
                else
                {
                    hasErrors = true;
                    challanErrors.Add(CreateError(rowNo + headerRow, colNo, challanColumnNames[colNo], "Specify Valid Date"));
                }
                colNo++;
                // The cheque cells sit right after the bank branch code and the payment mode: 15,
                // 16 and 17 after 2012, or 13, 14 and 15 otherwise. They are addressed through
                // fixedColNo, not colNo.
                fixedColNo = Common.ConvertToInt(SessionHelper.Current.FinYear) > 2012 ? 15 : 13;
                inputValue = Convert.ToString(dtChallans.Rows[rowNo][fixedColNo]).Trim();
                if (inputValue.Length > 0)
                {
                    if (ValidateNumber(inputValue))
                    {
                        // The cheque number is mandatory for bank mode and must be digits only,
                        // with ValidateLength bounding it at 16. The length error text comes back
                        // through dateFormatError.
                        if (ValidateLength(inputValue, 16, true, out dateFormatError))
                        {
                            challan.ChequeNumber = inputValue;
                        }
                        else
                        {
                            hasErrors = true;
                            challanErrors.Add(CreateError(rowNo + headerRow, fixedColNo, challanColumnNames[fixedColNo], dateFormatError));
                        }
                    }
                    else
                    {
                        hasErrors = true;
                        challanErrors.Add(CreateError(rowNo + headerRow, fixedColNo, challanColumnNames[fixedColNo], "Specify only Number"));
                    }
                }
                else
                {
                    hasErrors = true;
                    challanErrors.Add(CreateError(rowNo + headerRow, fixedColNo, challanColumnNames[fixedColNo], "Cheque/DD Number is mandatory"));
                }
                fixedColNo++;
                inputValue = Convert.ToString(dtChallans.Rows[rowNo][fixedColNo]).Trim();
                if (dtChallans.Rows[rowNo][fixedColNo].GetType().ToString().ToUpper() == "SYSTEM.DOUBLE")
                {
                    inputValue = DateTime.FromOADate(Common.ConvertToDouble(inputValue)).ToString("dd/MM/yyyy");
                }
                if (ValidateDate(inputValue))
                {
                    // The cheque date is checked against ChallanPaidDate set two steps earlier.
                    // The paid-date step must therefore stay before this one, or the comparison
                    // would use an unset date.
                    if (ValidateDate(inputValue, challan.ChallanPaidDate.ToString()))
                    {
                        challan.ChequeDate = Common.ConvertToDateTime(inputValue);
                    }
                    else
                    {
                        hasErrors = true;
                        challanErrors.Add(CreateError(rowNo + headerRow, fixedColNo, challanColumnNames[fixedColNo], "Cheque/DD Date should be before Challan Paid Date"));
                    }
                }
                else
                {
                    hasErrors = true;
                    challanErrors.Add(CreateError(rowNo + headerRow, fixedColNo, challanColumnNames[fixedColNo], "Specify Valid Date"));
                }
                fixedColNo++;
                inputValue = Convert.ToString(dtChallans.Rows[rowNo][fixedColNo]).Trim();
                if (ValidateLength(inputValue, 75, true, out dateFormatError))
                {
                    challan.ChequeDrawnOn = inputValue;
                }
                else
                {
                    hasErrors = true;
                    challanErrors.Add(CreateError(rowNo + headerRow, fixedColNo, challanColumnNames[fixedColNo], dateFormatError));
                }
                // Bank payments carry no transfer voucher, so both voucher fields are blanked for
                // the saved challan.
                challan.TransferVoucherNumber = "";
                challan.LastTransferVoucherNumber = "";
            }
            else if (challan.ModeOfPayment == ModeOfPayment.OTC)
            {
                // Over-the-counter mode reads the same challan number and date cells as bank mode,
                // but with no cheque. The cheque fields are reset to empty text and
                // Common.DefaultDate.
                inputValue = Convert.ToString(dtChallans.Rows[rowNo][colNo]).Trim();
                if (ValidateNumber(inputValue))
                {
                    if (inputValue.Length <= 5)
                    {
                        challan.BankChallanNumber = inputValue;
                        challan.LastBankChallanNumber = inputValue;
                    }
                    else
                    {
                        hasErrors = true;
                        challanErrors.Add(CreateError(rowNo + headerRow, colNo, challanColumnNames[colNo], "Bank/TransferVoucher Number should be of length 5"));
                    }
                }
                else
                {
                    hasErrors = true;
                    challanErrors.Add(CreateError(rowNo + headerRow, colNo, challanColumnNames[colNo], "Specify only Number"));
                }
                colNo++;
                inputValue = Convert.ToString(dtChallans.Rows[rowNo][colNo]).Trim();
                if (dtChallans.Rows[rowNo][colNo].GetType().ToString().ToUpper() == "SYSTEM.DOUBLE")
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
                        hasErrors = true;
                        challanErrors.Add(CreateError(rowNo + headerRow, colNo, challanColumnNames[colNo], "Bank/TransferVoucher Date should be in less than current date"));
                    }
                }
                else
                {
                    hasErrors = true;
                    challanErrors.Add(CreateError(rowNo + headerRow, colNo, challanColumnNames[colNo], "Specify Valid Date"));
                }
                colNo++;
                challan.ChequeNumber = "";
                challan.ChequeDate = Common.DefaultDate;
                challan.ChequeDrawnOn = "";
                challan.TransferVoucherNumber = "";
                challan.LastTransferVoucherNumber = "";
            }
            else if (challan.ModeOfPayment == ModeOfPayment.TransferVoucher)
            {
                challan.BankChallanNumber = "";
                challan.LastBankChallanNumber = "";
                inputValue = Convert.ToString(dtChallans.Rows[rowNo][colNo]).Trim();
                // Transfer voucher numbers must be digits. For financial year 2009 up to 9 digits
                // are allowed; every other year needs exactly 5, so "1234" is rejected outside
                // 2009.
                if (ValidateNumber(inputValue))
                {
                    if (selectedfinyear == 2009)
                    {
                        if (inputValue.Length <= 9)
                        {
                            challan.TransferVoucherNumber = inputValue;
                            challan.LastTransferVoucherNumber = inputValue;
                        }
                        else
                        {
                            hasErrors = true;
                            challanErrors.Add(CreateError(rowNo + headerRow, colNo, challanColumnNames[colNo], "Bank/TransferVoucher Number should not be more than 9"));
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
                            hasErrors = true;
                            challanErrors.Add(CreateError(rowNo + headerRow, colNo, challanColumnNames[colNo], "Bank/TransferVoucher Number length should be 5"));
                        }
                    }
                }
                else
                {
                    hasErrors = true;
                    challanErrors.Add(CreateError(rowNo + headerRow, colNo, challanColumnNames[colNo], "Specify only Number"));
                }
                colNo++;
                inputValue = Convert.ToString(dtChallans.Rows[rowNo][colNo]).Trim();
                if (dtChallans.Rows[rowNo][colNo].GetType().ToString().ToUpper() == "SYSTEM.DOUBLE")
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
                        hasErrors = true;
                        challanErrors.Add(CreateError(rowNo + headerRow, colNo, challanColumnNames[colNo], "Bank/TransferVoucher Date should be in current financial year"));
                    }
                }
                else
                {
                    hasErrors = true;
                    challanErrors.Add(CreateError(rowNo + headerRow, colNo, challanColumnNames[colNo], "Specify Valid Date"));
                }
                colNo++;
                challan.ChequeNumber = "";
                challan.ChequeDate = Common.DefaultDate;
                challan.ChequeDrawnOn = "";

            }
            //Check for Bank Branch Code

            fixedColNo = Common.ConvertToInt(SessionHelper.Current.FinYear) > 2012 ? 13 : 11;
            inputValue = Convert.ToString(dtChallans.Rows[rowNo][fixedColNo]).Trim();
            bool isTransferVoucher = challan.ModeOfPaymentExport == "Transfer Voucher";
            // This error goes into challanErrors without setting hasErrors, so the row is still
            // collected. The import still fails later, because any entry in challanErrors leads to
            // the error file and a false return.
            if (inputValue.Length > 0 && isTransferVoucher && selectedfinyear == 2009)
            {
                challanErrors.Add(CreateError(rowNo + headerRow, fixedColNo, challanColumnNames[fixedColNo], "Bank Branch Code should not be specified for Transfer Voucher for Financial year 2009-10"));
            }
            else if (selectedfinyear == 2009 && !isTransferVoucher || selectedfinyear > 2009)
            {
                // The code must be exactly 7 characters. For a transfer voucher it is taken as a
                // numeric receipt number and BankID is set to -1. For other modes it must match a
                // BankCode in the bank list, which supplies BankID.
                if (inputValue.Length == 7)
                {
                    if (isTransferVoucher)
                    {
                        if (ValidateNumber(inputValue))
                        {
                            challan.BankID = -1;
                            challan.LastBankID = -1;
                            challan.TVReceiptNo = inputValue;
                        }
                        else
                        {
                            // Like the 2009 voucher case above, an invalid receipt number is
                            // recorded without setting hasErrors; the resulting challanErrors
                            // entry still fails the import at the error-file step.
                            challanErrors.Add(CreateError(rowNo + headerRow, fixedColNo, challanColumnNames[fixedColNo], "Specify valid receipt number"));
                        }
                    }
                    else
                    {
                        bankIndex = bankCodes.FindIndex(item => item.BankCode == inputValue);

                        if (bankIndex != -1)
                        {
                            challan.BankID = bankCodes[bankIndex].BankId;
                            challan.LastBankID = bankCodes[bankIndex].BankId;
                            challan.TVReceiptNo = "";
                        }
                        else
                        {
                            hasErrors = true;
                            challanErrors.Add(CreateError(rowNo + headerRow, fixedColNo, challanColumnNames[fixedColNo], "Bank does not exists with the entered BankBSR Code"));
                        }
                    }
                }
                else
                {
                    hasErrors = true;
                    challanErrors.Add(CreateError(rowNo + headerRow, fixedColNo, challanColumnNames[fixedColNo], (isTransferVoucher ? "Transfer Voucher Receipt No. " : "Bank Branch Code ") + "Should be 7 characters "));
                }
            }
            //Assign Common Values
            challan.ChallanID = -1;
            challan.IsNillChallan = "Y";

            //Assign System Generated Values
            challan.BranchID = SessionHelper.Current.SelectedBranchID;
            challan.FormType = (FormType)Convert.ToInt32(cmbForm.SelectedItem.Value);
            challan.Quarter = (Quarter)Convert.ToInt32(cmbQuarter.SelectedItem.Value);
            challan.DateOfDebit = Common.DefaultDate;
            challan.TransactionReferenceNumber = "";

            // hasErrors is never reset between rows, so after the first failing row no later row
            // is collected. A repeated serial number replaces the earlier collected challan, so
            // the last row with that serial wins.
            if (!hasErrors)
            {
                index = challanCollection.FindIndex(item => item.ChallanSerialNo == challan.ChallanSerialNo);
                if (index == -1)
                {
                    challanCollection.Add(challan);
                }
                else
                {
                    challanCollection[index] = challan;
                }
            }
        }
        // Any challan error leaves ChallansForm26 empty and skips the whole deduction sheet. The
        // user then sees challan errors only.
        if (hasErrors)
        {
            form26Import.ChallansForm26 = new List<Challan>();
            challanCollection = null;
        }
        else
        {
            form26Import.ChallansForm26 = challanCollection;
        }
        //Import Deductions
        if (!hasErrors)
        {
            // Part-payment serial numbers are loaded only when existing records are kept. The
            // later lookup is guarded by the same checkbox test, so the null value is never read.
            List<int> Partpaymentlist = null;//To get Partpaymentlist to Avoid duplicate records
            bool partpaymentcheck = false;
            bool validpan = true;
            if (!chkDeleteRecords.Checked)
            {
                Partpaymentlist = new List<int>();
                Partpaymentlist = new ImportExportFacade().GetPartPaymentID(SessionHelper.Current.SelectedBranchID, Convert.ToInt32(cmbForm.SelectedItem.Value), Convert.ToInt32(cmbQuarter.SelectedItem.Value));
            }
            rowNo = 2;

            DataTable existingserial = null;
            // Existing deduction serial numbers are loaded only when the FixDeductionNumber
            // feature is licensed. The per-row duplicate test is behind the same feature check, so
            // existingserial is non-null wherever it is queried.
            if (Jalsano.ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.FixDeductionNumber])
            {
                existingserial = new ImportExportFacade().existingSerialNos(SessionHelper.Current.SelectedBranchID, Convert.ToInt32(cmbForm.SelectedItem.Value), Convert.ToInt32(cmbQuarter.SelectedItem.Value), "4");
            }

            // A deduction row is read while either its deduction serial or its deductee serial
            // cell is non-blank. The first row with both blank ends the sheet.
            while (rowNo < dtDeductions.Rows.Count && (Convert.ToString(dtDeductions.Rows[rowNo][0]).Trim() != "" || Convert.ToString(dtDeductions.Rows[rowNo][1]).Trim() != ""))
            {
                validpan = true;
                colNo = 0;
                DeductionForm26 deductionForm26 = new DeductionForm26();
                // Optional text fields start as empty strings and amounts as zero, so blank cells
                // leave defined values rather than nulls. ChallanSerialNo -1 marks a row with no
                // challan link.
                deductionForm26.EntryType = 3;


                deductionForm26.RowNo = rowNo;

                //Below fields may or may not be provided in UI

                deductionForm26.TitleExportImport = "";
                deductionForm26.FlatDoorBlockNo = "";
                deductionForm26.NameOfBuilding = "";
                deductionForm26.StreetRoadName = "";
                deductionForm26.Area = "";
                deductionForm26.City = "";
                deductionForm26.Pincode = "";
                deductionForm26.Phone = "";
                deductionForm26.Email = "";

                deductionForm26.IncomeTaxRate = 0;
                deductionForm26.IncomeTaxAmount = 0;
                deductionForm26.CessRate = 0;
                deductionForm26.CessAmount = 0;
                deductionForm26.SurchargeRate = 0;
                deductionForm26.SurchargeAmount = 0;

                deductionForm26.TaxDeductedDate = Common.ConvertToDateTime(null);
                deductionForm26.NonDeductionReasonString = "";
                deductionForm26.CertNo = "";
                deductionForm26.ChallanSerialNo = -1;
                deductionForm26.BookEntryString = "";

                deductionForm26.TransporterString = "";
                deductionForm26.BranchID = SessionHelper.Current.SelectedBranchID;
                deductionForm26.Quarter = Convert.ToInt32(cmbQuarter.SelectedItem.Value);
                deductionForm26.FormID = Convert.ToInt32(cmbForm.SelectedItem.Value);
                deductionForm26.Mode = "O";

                //Validate Deduction Serial Number
                inputValue = Convert.ToString(dtDeductions.Rows[rowNo][colNo]).Trim();
                if (ValidateNumber(inputValue))
                {
                    deductionForm26.DeductionSerialNo = Convert.ToInt32(inputValue);
                    // With fixed deduction numbers licensed, a serial already stored for this form
                    // and quarter is rejected. For example, if SERIALNO 12 exists, a row with
                    // serial 12 fails.
                    if (Jalsano.ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.FixDeductionNumber])
                    {
                        var drlist = from item in existingserial.AsEnumerable()
                                     where item.Field<int>("SERIALNO") == Common.ConvertToInt(inputValue)
                                     select item;
                        if (drlist.Count() > 0)
                        {
                            hasErrors = true;
                            errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Deduction Sl No '" + deductionForm26.DeductionSerialNo + "' is already exists for selected Form and Quarter."));
                        }
                    }
                }
                else
                {
                    hasErrors = true;
                    errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Specify only numbers and must be greater than 0"));
                }
                colNo++;

                //Validate Deductee SrNo
                inputValue = Convert.ToString(dtDeductions.Rows[rowNo][colNo]).Trim();
                if (ValidateNumber(inputValue))
                {
                    deductionForm26.DeducteeSerialNo = Convert.ToInt32(inputValue);
                }
                else
                {
                    hasErrors = true;
                    errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Specify only numbers and must be greater than 0"));
                }
                colNo++;

                //Deductee Customer Id
                if (IsKB)
                {
                    inputValue = Convert.ToString(dtDeductions.Rows[rowNo][colNo]).Trim();
                    if (!string.IsNullOrEmpty(inputValue))
                    {
                        if (!ValidateLength(inputValue, 20, true, out dateFormatError))
                        {
                            hasErrors = true;
                            errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], dateFormatError));
                        }
                        else
                        {
                            if (ValidateDelimiter(inputValue))
                            {
                                deductionForm26.CustID = inputValue;
                            }
                            else
                            {
                                hasErrors = true;
                                errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Specify valid Reference No./Customer ID."));
                            }
                        }
                    }
                    else
                    {
                        errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Specify Reference No./Customer ID."));
                    }
                    colNo++;
                }
                //Validate TitleExportImport 
                inputValue = Convert.ToString(dtDeductions.Rows[rowNo][colNo]).Trim();
                if (inputValue.Length > 0)
                {
                    deductionForm26.TitleExportImport = inputValue;
                }
                colNo++;

                //Validate Deductee Name Mandatory
                inputValue = Convert.ToString(dtDeductions.Rows[rowNo][colNo]).Trim();
                // The name is checked against a 75-character limit, with the error text coming
                // from ValidateLength, and then by ValidateDelimiter before it is stored.
                if (!ValidateLength(inputValue, 75, true, out dateFormatError))
                {
                    hasErrors = true;
                    errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], dateFormatError));
                }
                else
                {
                    if (ValidateDelimiter(inputValue))
                    {
                        deductionForm26.DeducteeName = inputValue;
                    }
                    else
                    {
                        hasErrors = true;
                        errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Specify valid Name."));
                    }
                }
                colNo++;

                //Validate PAN Mandatory
                inputValue = Convert.ToString(dtDeductions.Rows[rowNo][colNo]).Trim();
                string errorvalue = string.Empty;
                // The three placeholder values bypass ValidatePAN. They mark validpan false, which
                // the 15G/15H certificate, transporter and software-vendor rules read later, and
                // they get a generated PAN reference.
                if (inputValue == "PANAPPLIED" || inputValue == "PANINVALID" || inputValue == "PANNOTAVBL")
                {
                    validpan = false;
                    deductionForm26.PAN = inputValue;
                    deductionForm26.PANREFERENCE = GetMaxPanReference(maxpanref);
                }
                else
                {
                    // ValidatePAN returns an empty string for an accepted PAN and the error text
                    // otherwise. A real PAN clears PANREFERENCE.
                    errorvalue = ValidatePAN(inputValue);
                    if (errorvalue.Length == 0)
                    {
                        deductionForm26.PAN = inputValue;
                        deductionForm26.PANREFERENCE = "";
                    }
                    else
                    {
                        hasErrors = true;
                        errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], errorvalue));
                    }
                }
                colNo++;

                //Validate Deductee Code
                inputValue = Convert.ToString(dtDeductions.Rows[rowNo][colNo]).Trim();
                // The deductee code is length-checked at 20 and must be alphanumeric. Both
                // failures are reported with fixed messages rather than the length error text.
                if (!ValidateLength(inputValue, 20, false, out dateFormatError))
                {
                    hasErrors = true;
                    errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Specify Code"));
                }
                else
                {
                    if (ValidateAlphaNumeric(inputValue))
                    {
                        deductionForm26.DeducteeCodeString = inputValue;
                    }
                    else
                    {
                        hasErrors = true;
                        errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Specify valid Code"));
                    }
                }
                colNo++;

                //Validate FlatDoorBlockNo
                inputValue = Convert.ToString(dtDeductions.Rows[rowNo][colNo]).Trim();
                dateFormatError = "";
                // The address fields are optional, up to 25 characters each. Success is judged by
                // ValidateLength leaving dateFormatError empty, not by its return value. A
                // ValidateDelimiter failure is reported as the '^' character being disallowed.
                if (inputValue.Length > 0)
                {
                    if (ValidateDelimiter(inputValue))
                    {
                        ValidateLength(inputValue, 25, false, out dateFormatError);
                        if (dateFormatError.Trim().Length == 0)
                        {
                            deductionForm26.FlatDoorBlockNo = inputValue;
                        }
                        else
                        {
                            hasErrors = true;
                            errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], dateFormatError));
                        }
                    }
                    else
                    {
                        hasErrors = true;
                        errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Character '^' not allowed."));
                    }
                }
                colNo++;

                //Validate NameOfBuilding
                inputValue = Convert.ToString(dtDeductions.Rows[rowNo][colNo]).Trim();
                dateFormatError = "";
                if (inputValue.Length > 0)
                {
                    if (ValidateDelimiter(inputValue))
                    {
                        ValidateLength(inputValue, 25, false, out dateFormatError);
                        if (dateFormatError.Trim().Length == 0)
                        {
                            deductionForm26.NameOfBuilding = inputValue;
                        }
                        else
                        {
                            hasErrors = true;
                            errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], dateFormatError));
                        }
                    }
                    else
                    {
                        hasErrors = true;
                        errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Character '^' not allowed."));
                    }
                }
                colNo++;

                //Validate StreetRoadName
                inputValue = Convert.ToString(dtDeductions.Rows[rowNo][colNo]).Trim();
                dateFormatError = "";
                if (inputValue.Length > 0)
                {
                    if (ValidateDelimiter(inputValue))
                    {
                        ValidateLength(inputValue, 25, false, out dateFormatError);
                        if (dateFormatError.Trim().Length == 0)
                        {
                            deductionForm26.StreetRoadName = inputValue;
                        }
                        else
                        {
                            hasErrors = true;
                            errorlist.Add(CreateError(rowNo + headerRow, 13, Form24ColumnList.ColumnNames[11], dateFormatError));
                        }
                    }
                    else
                    {
                        hasErrors = true;
                        errorlist.Add(CreateError(rowNo + headerRow, 13, Form24ColumnList.ColumnNames[13], "Character '^' not allowed."));
                    }
                }
                colNo++;

                //Validate Area
                dateFormatError = "";
                inputValue = Convert.ToString(dtDeductions.Rows[rowNo][colNo]).Trim();
                if (inputValue.Length > 0)
                {
                    if (ValidateDelimiter(inputValue))
                    {
                        ValidateLength(inputValue, 25, false, out dateFormatError);
                        if (dateFormatError.Trim().Length == 0)
                        {
                            deductionForm26.Area = inputValue;
                        }
                        else
                        {
                            hasErrors = true;
                            errorlist.Add(CreateError(rowNo + headerRow, 14, Form24ColumnList.ColumnNames[11], dateFormatError));
                        }
                    }
                    else
                    {
                        hasErrors = true;
                        errorlist.Add(CreateError(rowNo + headerRow, 14, Form24ColumnList.ColumnNames[14], "Character '^' not allowed."));
                    }
                }
                colNo++;

                //Validate City
                inputValue = Convert.ToString(dtDeductions.Rows[rowNo][colNo]).Trim();
                if (inputValue.Length > 0)
                {
                    // City uses ValidateAlphaNumeric instead of the delimiter check, then the same
                    // 25-character limit.
                    if (ValidateAlphaNumeric(inputValue))
                    {
                        ValidateLength(inputValue, 25, false, out dateFormatError);
                        if (dateFormatError.Trim().Length == 0)
                        {
                            deductionForm26.City = inputValue;
                        }
                        else
                        {
                            hasErrors = true;
                            errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], dateFormatError));
                        }
                    }
                    else
                    {
                        hasErrors = true;
                        errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Specify Only alphanumeric characters"));
                    }
                }
                colNo++;

                //Validate State
                inputValue = Convert.ToString(dtDeductions.Rows[rowNo][colNo]).Trim();
                // State is mandatory and must be an exact key in the states dictionary, which
                // supplies StateID.
                if (inputValue.Length > 0)
                {
                    deductionForm26.StateName = inputValue;

                    if (states.TryGetValue(deductionForm26.StateName, out stateID))
                    {
                        deductionForm26.StateID = stateID;
                    }
                    else
                    {
                        hasErrors = true;
                        errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Select State from list"));
                    }
                }
                else
                {
                    hasErrors = true;
                    errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Specify State from list"));
                }
                colNo++;

                //Validate Pin Code
                inputValue = Convert.ToString(dtDeductions.Rows[rowNo][colNo]).Trim();
                if (inputValue.Length > 0)
                {
                    // Pincode must be digits, pass the 7-character bound and then be exactly 6
                    // long. So "56001" fails with the 6-digit message and "5600011" passes the
                    // bound but fails the same test.
                    if (ValidateNumber(inputValue))
                    {
                        if (ValidateLength(inputValue, 7, false, out dateFormatError))
                        {
                            if (inputValue.Length == 6)
                            {
                                deductionForm26.Pincode = inputValue;
                            }
                            else
                            {
                                hasErrors = true;
                                errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Pincode should have 6 digits"));
                            }
                        }
                        else
                        {
                            hasErrors = true;
                            errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], dateFormatError));
                        }
                    }
                    else
                    {
                        hasErrors = true;
                        errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Specify Only Numbers"));
                    }
                }
                colNo++;

                //Validate Phone
                inputValue = Convert.ToString(dtDeductions.Rows[rowNo][colNo]).Trim();
                if (inputValue.Length > 0)
                {
                    // Phone must satisfy ValidatePhoneNumber and an 11-character bound. A blank
                    // phone leaves the default empty string.
                    if (ValidatePhoneNumber(inputValue))
                    {
                        if (ValidateLength(inputValue, 11, false, out dateFormatError))
                        {
                            deductionForm26.Phone = inputValue;
                        }
                        else
                        {
                            hasErrors = true;
                            errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], dateFormatError));
                        }
                    }
                    else
                    {
                        hasErrors = true;
                        errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Specify Only Numbers"));
                    }
                }
                colNo++;

                //Validate Email
                inputValue = Convert.ToString(dtDeductions.Rows[rowNo][colNo]).Trim();
                if (inputValue.Length > 0)
                {
                    if (ValidateEmail(inputValue))
                    {
                        deductionForm26.Email = inputValue;
                    }
                    else
                    {
                        hasErrors = true;
                        errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Specify Valid Email"));
                    }
                }
                colNo++;

                // When chkMaster is checked, only the deductee master columns up to Email are
                // validated. Section, amounts, dates, reasons, certificate and challan link are
                // skipped, but the row still goes through the part-payment and collection steps.
                if (!chkMaster.Checked)
                {
                    //Validate SectionName Mandatory
                    inputValue = Convert.ToString(dtDeductions.Rows[rowNo][colNo]).Trim();
                    if (inputValue.Length > 0)
                    {
                        deductionForm26.SectionName = inputValue;
                        if (taxSections.TryGetValue(deductionForm26.SectionName, out taxSectionID))
                        {
                            // When the OnlyDeducteeExclusionRegister feature is licensed and the
                            // user is not exempted through IsExcludeChallan, only section IDs 5
                            // and 3 are accepted. Any other section is rejected even though it
                            // exists in taxSections.
                            if (Jalsano.ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.OnlyDeducteeExclusionRegister] && !(new DeductionFacade().IsExcludeChallan(SessionHelper.Current.AuthenticationService.AuthenticatedUser.UserID)))
                            {
                                if (taxSectionID != 5 && taxSectionID != 3)
                                {
                                    hasErrors = true;
                                    errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Section should be either 193 or 194A."));
                                }
                                else
                                    deductionForm26.SectionID = taxSectionID;
                            }
                            else
                                deductionForm26.SectionID = taxSectionID;

                            // The payment date is read from fixed column 18 (19 with the IsKB
                            // ReferenceNo column) rather than colNo, to test whether 194N is used
                            // before 01/09/2019.
                            if (Common.ConvertToDateTime(dtDeductions.Rows[rowNo][IsKB ? 19 : 18]) < Common.ConvertToDateTime("01/09/2019") && inputValue == "194N")
                            {
                                hasErrors = true;
                                errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Section " + inputValue + " is applicable from 01/09/2019 onwards."));
                            }
                        }
                        else
                        {
                            hasErrors = true;
                            errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Section is not valid"));
                        }
                        // If this deduction serial number is already linked in the database, the
                        // section from the sheet must match the linked one. A failed section
                        // lookup leaves SectionID at its default, which then also trips this
                        // check.
                        Deduction linkedDeduction = linkedDeductions.Where(item => item.DeductionSerialNo == deductionForm26.DeductionSerialNo).Count() > 0 ? linkedDeductions.Where(item => item.DeductionSerialNo == deductionForm26.DeductionSerialNo).First() : null;
                        if (linkedDeduction != null)
                        {
                            if (deductionForm26.SectionID != linkedDeduction.SectionID)
                            {
                                hasErrors = true;
                                errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Deduction is already linked with section " + linkedDeduction.SectionName + "; Section can not be updated"));
                            }
                        }
                    }
                    else
                    {
                        hasErrors = true;
                        errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Specify Section"));
                    }
                    colNo++;

                    //Validate Amount of Cash Withdrawal (applicable for Section 194N)
                    if (deductionForm26.SectionName.Equals("194N") && ((Convert.ToInt32(SessionHelper.Current.FinYear) == 2019 && Common.ConvertToInt(cmbQuarter.SelectedItem.Value) >= 2) || Convert.ToInt32(SessionHelper.Current.FinYear) > 2019))
                    {
                        inputValue = dtDeductions.Rows[rowNo][colNo].ToString().Trim();
                        if (inputValue.Length > 0)
                        {
                            if (deductionForm26.SectionName.Equals("194N") && ((Convert.ToInt32(SessionHelper.Current.FinYear) == 2019 && Common.ConvertToInt(cmbQuarter.SelectedItem.Value) >= 2) || Convert.ToInt32(SessionHelper.Current.FinYear) > 2019))
                            {
                                if (ValidateDecimalNumber(inputValue))
                                {
                                    deductionForm26.AMTCASHDRAWN = inputValue;
                                }
                                else
                                {
                                    hasErrors = true;
                                    errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Specify Valid Amount"));
                                }
                            }
                            else
                            {
                                hasErrors = true;
                                errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Allowed for Section 194N only"));
                            }
                        }
                        else
                        {
                            // A blank cash-withdrawal amount for 194N is an error only for Form26Q
                            // and Form27Q within the applicable period.
                            if (((Convert.ToInt32(SessionHelper.Current.FinYear) == 2019 && Common.ConvertToInt(cmbQuarter.SelectedItem.Value) >= 2) || Convert.ToInt32(SessionHelper.Current.FinYear) > 2019) && (Common.ConvertToInt(cmbForm.SelectedItem.Value) == (int)FormName.Form26Q || Common.ConvertToInt(cmbForm.SelectedItem.Value) == (int)FormName.Form27Q) && deductionForm26.SectionName.Equals("194N"))
                            {
                                hasErrors = true;
                                errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Specify 'Amt. of Cash Withdrawal'."));
                            }
                        }
                    }
                    else
                    {
                        // Outside the 194N window, any value in the cash-withdrawal cell is an
                        // error. The message depends on whether the section is 194N.
                        inputValue = dtDeductions.Rows[rowNo][colNo].ToString().Trim();
                        if (inputValue.Length > 0)
                        {
                            if (deductionForm26.SectionName.Equals("194N"))
                            {
                                hasErrors = true;
                                errorlist.Add(CreateError(rowNo + headerRow, 15, columnNames[15], "Section 194N is applicable from 01/09/2019 onwards."));
                            }
                            else
                            {
                                hasErrors = true;
                                errorlist.Add(CreateError(rowNo + headerRow, 15, columnNames[15], "Amount of Cash Withdrawal is allowed for Section 194N only"));
                            }
                        }
                    }
                    colNo++;

                    //Validate Amount
                    inputValue = Convert.ToString(dtDeductions.Rows[rowNo][colNo]).Trim();
                    // Amount of payment is mandatory and must be a valid decimal. It is stored as
                    // a double.
                    if (inputValue.Length > 0)
                    {
                        if (ValidateDecimalNumber(inputValue))
                        {
                            deductionForm26.AmountOfPayment = Convert.ToDouble(inputValue);
                        }
                        else
                        {
                            hasErrors = true;
                            errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Specify Valid Amount"));
                        }
                    }
                    else
                    {
                        hasErrors = true;
                        errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Specify Amount of payment "));
                    }
                    colNo++;
                    //Cash withdrawal amount should not exceed the amount of payment
                    if (deductionForm26.SectionName.Equals("194N") && Common.ConvertToDouble(deductionForm26.AmountOfPayment) < Common.ConvertToDouble(deductionForm26.AMTCASHDRAWN))
                    {
                        hasErrors = true;
                        errorlist.Add(CreateError(rowNo + headerRow, 16, columnNames[16], "Value must be less or equal to Amount of Payment."));
                    }

                    //Validate Amount Paid/Credited Date
                    inputValue = Convert.ToString(dtDeductions.Rows[rowNo][colNo]).Trim();
                    // The paid/credited date goes through three stages: a parseable date, the
                    // single-flag ValidateDate reported as within the current financial year, and
                    // ValidateCreditedDateQuarter, whose true result means the date lies beyond
                    // the selected quarter. The invalid-date and missing-date errors do not set
                    // hasErrors but still fail the import at the error-file step.
                    if (inputValue.Length > 0)
                    {
                        if (dtDeductions.Rows[rowNo][colNo].GetType().ToString().ToUpper() == "SYSTEM.DOUBLE")
                        {
                            inputValue = DateTime.FromOADate(Common.ConvertToDouble(inputValue)).ToString("dd/MM/yyyy");
                        }
                        if (ValidateDate(inputValue))
                        {
                            if (ValidateDate(inputValue, true))
                            {
                                if (!ValidateCreditedDateQuarter(inputValue))
                                {
                                    deductionForm26.AmountPaidCreditedDate = Convert.ToDateTime(inputValue);
                                }
                                else
                                {
                                    hasErrors = true;
                                    errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Date should not be greater than that of current quarter"));
                                }
                            }
                            else
                            {
                                hasErrors = true;
                                errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Date should be in current financial year"));
                            }
                        }
                        else
                        {
                            errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Specify Valid Date"));
                        }
                    }
                    else
                    {
                        errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Specify Amount Paid/Credited Date "));
                    }
                    colNo++;

                    //Validate Income Tax Rate
                    inputValue = Convert.ToString(dtDeductions.Rows[rowNo][colNo]).Trim();
                    if (inputValue.Length > 0)
                    {
                        if (ValidateDecimalNumber(inputValue))
                        {
                            // Rates must be below 100, so 99.99 is accepted and 100 is rejected.
                            // The same bound applies to the surcharge and cess rates below.
                            if (Convert.ToDouble(inputValue) < 100)
                            {
                                deductionForm26.IncomeTaxRate = Convert.ToDouble(inputValue);
                            }
                            else
                            {
                                hasErrors = true;
                                errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Rate cannot be more than or equal to 100"));
                            }

                        }
                        else
                        {
                            hasErrors = true;
                            errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Specify Valid Rate"));
                        }
                    }
                    colNo++;

                    //Validate Income Tax Amount
                    inputValue = Convert.ToString(dtDeductions.Rows[rowNo][colNo]).Trim();
                    if (inputValue.Length > 0)
                    {
                        if (ValidateDecimalNumber(inputValue))
                        {
                            deductionForm26.IncomeTaxAmount = Convert.ToDouble(inputValue);
                        }
                        else
                        {
                            hasErrors = true;
                            errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Specify Valid Amount"));
                        }
                    }
                    colNo++;

                    //Validate Surcharge Rate
                    inputValue = Convert.ToString(dtDeductions.Rows[rowNo][colNo]).Trim();
                    if (inputValue.Length > 0)
                    {
                        if (ValidateDecimalNumber(inputValue))
                        {
                            if (Convert.ToDouble(inputValue) < 100)
                            {
                                deductionForm26.SurchargeRate = Convert.ToDouble(inputValue);
                            }
                            else
                            {
                                hasErrors = true;
                                errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Rate cannot be more than or equal to 100"));
                            }
                        }
                        else
                        {
                            hasErrors = true;
                            errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Specify Valid Rate"));
                        }
                    }
                    colNo++;

                    //Validate Surcharge Amount
                    inputValue = Convert.ToString(dtDeductions.Rows[rowNo][colNo]).Trim();
                    if (inputValue.Length > 0)
                    {
                        if (ValidateDecimalNumber(inputValue))
                        {
                            deductionForm26.SurchargeAmount = Convert.ToDouble(inputValue);
                        }
                        else
                        {
                            hasErrors = true;
                            errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Specify Valid Amount"));
                        }
                    }
                    colNo++;

                    //Validate Cess Rate
                    inputValue = Convert.ToString(dtDeductions.Rows[rowNo][colNo]).Trim();
                    if (inputValue.Length > 0)
                    {
                        if (ValidateDecimalNumber(inputValue))
                        {
                            if (Convert.ToDouble(inputValue) < 100)
                            {
                                deductionForm26.CessRate = Convert.ToDouble(inputValue);
                            }
                            else
                            {
                                hasErrors = true;
                                errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Cess Rate cannot be more than or equal to 100"));
                            }
                        }
                        else
                        {
                            errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Specify Valid Amount"));
                        }
                    }
                    colNo++;

                    //Validate Cess
                    inputValue = Convert.ToString(dtDeductions.Rows[rowNo][colNo]).Trim();
                    if (inputValue.Length > 0)
                    {
                        if (ValidateDecimalNumber(inputValue))
                        {
                            deductionForm26.CessAmount = Convert.ToDouble(inputValue);
                        }
                        else
                        {
                            hasErrors = true;
                            errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Specify Valid Amount"));
                        }
                    }
                    colNo++;

                    //Validate Tax Deducted Date
                    inputValue = Convert.ToString(dtDeductions.Rows[rowNo][colNo]).Trim();
                    if (inputValue.Length > 0)
                    {
                        if (dtDeductions.Rows[rowNo][colNo].GetType().ToString().ToUpper() == "SYSTEM.DOUBLE")
                        {
                            inputValue = DateTime.FromOADate(Common.ConvertToDouble(inputValue)).ToString("dd/MM/yyyy");
                        }
                        // A tax deducted date is allowed only when income tax, surcharge and cess
                        // add up to something other than zero. It must parse and must not fall in
                        // a previous quarter according to ValidateTaxDedDateQuarter.
                        if (deductionForm26.IncomeTaxAmount + deductionForm26.SurchargeAmount + deductionForm26.CessAmount != 0)
                        {
                            if (ValidateDate(inputValue))
                            {
                                if (!ValidateTaxDedDateQuarter(inputValue))
                                {
                                    deductionForm26.TaxDeductedDate = Convert.ToDateTime(inputValue);
                                }
                                else
                                {
                                    hasErrors = true;
                                    errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Date of deduction should not be that of previous quarter"));
                                }
                            }
                            else
                            {
                                hasErrors = true;
                                errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Specify Valid Date"));
                            }
                        }
                        else
                        {

                            hasErrors = true;
                            errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Taxdeducted Amount is zero.So,no need to specify taxdeducted date."));
                        }
                    }
                    else if (deductionForm26.IncomeTaxAmount + deductionForm26.CessAmount + deductionForm26.SurchargeAmount > 0)
                    {
                        hasErrors = true;
                        errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "TaxDeducted amount is entered; TaxDeducted date is mandatory"));
                    }
                    colNo++;

                    //Validate Book Entry 
                    inputValue = Convert.ToString(dtDeductions.Rows[rowNo][colNo]).Trim();
                    if (inputValue.Length > 0)
                    {
                        deductionForm26.BookEntryString = inputValue;
                    }
                    colNo++;

                    //Validate NonDeductionReason
                    inputValue = Convert.ToString(dtDeductions.Rows[rowNo][colNo]).Trim();
                    // The reason rules depend on the section. The 194N reason needs section 194N
                    // and only warns when tax was deducted. The transporter reasons are rejected
                    // for 2009. TransporterWithPAN needs a positive deducted amount, and the other
                    // transporter reasons need 194C. The remaining reasons are filtered by section
                    // and by nil amounts before being stored.
                    if (inputValue.Length > 0)
                    {
                        if (inputValue.Equals(EnumToHumanReadable.StringFor(NonDeductionReasonForForm26.NoDeduction194N)))
                        {
                            if (deductionForm26.SectionName != "194N")
                            {
                                hasErrors = true;
                                errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Remarks '" + inputValue + "' is applicable for 194N only."));
                            }
                            // This is a warning, not an error. It goes to the warnings file and
                            // does not block the import.
                            if (deductionForm26.IncomeTaxAmount + deductionForm26.CessAmount + deductionForm26.SurchargeAmount > 0)
                            {
                                warningerrorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Remarks '" + inputValue + "', deduction amount should be zero."));
                            }
                        }
                        if ((inputValue.Equals(EnumToHumanReadable.StringFor(NonDeductionReasonForForm26.TransporterWithPAN)) || inputValue.Equals(EnumToHumanReadable.StringFor(NonDeductionReasonForForm26.TransporterWithoutPAN)) || inputValue.Equals(EnumToHumanReadable.StringFor(NonDeductionReasonForForm26.TransporterNA))) && SessionHelper.Current.FinYear.Equals("2009"))
                        {
                            hasErrors = true;
                            errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], inputValue + " is not applicable for Financial Year 2009-10"));
                        }
                        else if (inputValue.Equals(EnumToHumanReadable.StringFor(NonDeductionReasonForForm26.TransporterWithPAN)))
                        {
                            if (deductionForm26.IncomeTaxAmount + deductionForm26.SurchargeAmount + deductionForm26.CessAmount == 0)
                            {
                                hasErrors = true;
                                errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "For selected NonDeduction Reason TotalDeducted amount should be greater than 0"));
                            }
                            else
                                deductionForm26.NonDeductionReasonString = inputValue;
                        }
                        else if (!inputValue.Equals(EnumToHumanReadable.StringFor(NonDeductionReasonForForm26.TransporterWithoutPAN)))
                        {
                            // For these sections only the section 197 lower/no deduction reason is
                            // accepted. 194D is in the list only for financial years before 2017.
                            if (deductionForm26.SectionName == "194B" || deductionForm26.SectionName == "194BB" || deductionForm26.SectionName == "194C" || deductionForm26.SectionName == "194I" || (Common.ConvertToInt(SessionHelper.Current.FinYear) < 2017 && deductionForm26.SectionName == "194D") || deductionForm26.SectionName == "194F" || deductionForm26.SectionName == "194G" || deductionForm26.SectionName == "194H" || deductionForm26.SectionName == "194LA")
                            {
                                if (inputValue.Equals(EnumToHumanReadable.StringFor(NonDeductionReasonForForm26.LowerOrNoDeductionU197)))
                                {
                                    deductionForm26.NonDeductionReasonString = inputValue;
                                }
                                else
                                {
                                    hasErrors = true;
                                    errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "For the selected section 'Non Deduction Reason' can only be 'LOWER DEDUCTION/NO DEDUCTION U/S 197'"));
                                }
                            }
                            else if (deductionForm26.SectionName == "194J")
                            {
                                if (inputValue.Equals(EnumToHumanReadable.StringFor(NonDeductionReasonForForm26.NoDeductionSoftwareVendor)))
                                {
                                    // Nil means either sum is zero. For example, rate 10 with
                                    // amount 0 passes, because the amount sum is zero.
                                    if ((deductionForm26.IncomeTaxAmount + deductionForm26.SurchargeAmount + deductionForm26.CessAmount == 0 || deductionForm26.IncomeTaxRate + deductionForm26.SurchargeRate + deductionForm26.CessRate == 0))
                                    {
                                        deductionForm26.NonDeductionReasonString = inputValue;
                                    }
                                    else
                                    {
                                        hasErrors = true;
                                        errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "For the selected NonDeduction Reason TotalDeducted/TotalDeducted Rate should be Nil."));
                                    }
                                }
                                else
                                {
                                    deductionForm26.NonDeductionReasonString = inputValue;
                                }
                            }
                            else if (inputValue.Equals(EnumToHumanReadable.StringFor(NonDeductionReasonForForm26.NoDeductionU194)))
                            {
                                if ((deductionForm26.IncomeTaxAmount + deductionForm26.SurchargeAmount + deductionForm26.CessAmount == 0 || deductionForm26.IncomeTaxRate + deductionForm26.SurchargeRate + deductionForm26.CessRate == 0))
                                {
                                    deductionForm26.NonDeductionReasonString = inputValue;
                                }
                                else
                                {
                                    hasErrors = true;
                                    errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "For the selected NonDeduction Reason TotalDeducted/TotalDeducted Rate should be Nil."));
                                }
                            }
                            else if ((inputValue.Equals(EnumToHumanReadable.StringFor(NonDeductionReasonForForm26.NoDeductionSoftwareVendor))) && deductionForm26.SectionID != 16)
                            {
                                if (deductionForm26.TaxDeductedDate < new DateTime(2012, 7, 1) && deductionForm26.TaxDeductedDate != Common.DefaultDate)
                                {
                                    hasErrors = true;
                                    errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "NonDeduction Reason 'Software Vendor Transaction' is Applicable from '01/07/2012'."));
                                }
                                else
                                {
                                    hasErrors = true;
                                    errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "For the selected section 'Non Deduction Reason' cannot be '" + inputValue + "'"));
                                }
                            }
                            else if ((inputValue.Equals(EnumToHumanReadable.StringFor(NonDeductionReasonForForm26.NoDeductionSeniorCitizens))))
                            {
                                // The senior citizens reason is accepted only for section 194A in
                                // financial years after 2017.
                                if (deductionForm26.SectionName != "194A" || Convert.ToInt32(SessionHelper.Current.FinYear) <= 2017)
                                {
                                    hasErrors = true;
                                    errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Deduction Remarks 'Deduction on Interest Income for Senior Citizens' is applicable for Section 194A Only."));
                                }
                                else
                                {
                                    deductionForm26.NonDeductionReasonString = inputValue;
                                }
                            }
                            else
                            {
                                deductionForm26.NonDeductionReasonString = inputValue;
                            }
                        }
                        else
                        {
                            if (deductionForm26.SectionName != "194C")
                            {
                                hasErrors = true;
                                errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "For selected section Nondeduction reason Transporter is not applicable"));
                            }
                            else
                            {
                                deductionForm26.NonDeductionReasonString = inputValue;
                            }
                        }
                    }
                    colNo++;

                    //Validate Transporter                 
                    inputValue = Convert.ToString(dtDeductions.Rows[rowNo][colNo]).Trim();
                    if (inputValue.Length > 0)
                    {
                        // The transporter flag text is stored for every year except 2009.
                        if (SessionHelper.Current.FinYear != "2009")
                        {
                            deductionForm26.TransporterString = inputValue;
                        }
                        else
                        {
                            hasErrors = true;
                            errorlist.Add(CreateError(rowNo + headerRow, 29, Form26ColumnList.ColumnNames[29], "IsTransporter is not applicable for financial year 2009-10"));
                        }
                    }
                    colNo++;

                    // The certificate number column exists only after 2012. Earlier years leave
                    // CertNo as the empty default, and colNo does not advance.
                    if (Common.ConvertToInt(SessionHelper.Current.FinYear) > 2012)
                    {
                        //Validate CertNo
                        inputValue = Convert.ToString(dtDeductions.Rows[rowNo][colNo]).Trim();
                        if (inputValue.Length > 0)
                        {
                            // For the 197A reason, a certificate number (15G/15H UIN) is allowed
                            // only from FY 2015 quarter 3 onward, needs a valid PAN and must pass
                            // ValidationFor15Gor15H.
                            if (deductionForm26.NonDeductionReasonString == "NO DEDUCTION U/S 197A")
                            {
                                if ((Common.ConvertToInt(SessionHelper.Current.FinYear) == 2015 && Common.ConvertToInt(cmbQuarter.SelectedItem.Value) >= 3) || Common.ConvertToInt(SessionHelper.Current.FinYear) > 2015)
                                {
                                    if (validpan == false)
                                    {
                                        hasErrors = true;
                                        errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Valid PAN is mandatory for 15G or 15H."));
                                    }
                                    else
                                    {
                                        if (ValidationFor15Gor15H(inputValue))
                                        {
                                            if (deductionForm26Collection != null)
                                            {
                                                if (deductionForm26Collection.Count() >= 1)
                                                {
                                                    // The check looks only at rows already collected. If
                                                    // an earlier row with the same PAN holds UIN "A", a
                                                    // new row with "B" is rejected, while "A" is
                                                    // accepted, and so is a new value when the earlier
                                                    // rows have a blank CertNo.
                                                    var allpanlist = deductionForm26Collection.Where(item => item.PAN == deductionForm26.PAN);
                                                    var sameCertpanlist = deductionForm26Collection.Where(item => item.PAN == deductionForm26.PAN && (item.CertNo == inputValue || item.CertNo == ""));
                                                    if (allpanlist.Count() > 0)
                                                    {
                                                        if (sameCertpanlist.Count() == allpanlist.Count())
                                                            deductionForm26.CertNo = inputValue.ToUpper();
                                                        else
                                                        {
                                                            hasErrors = true;
                                                            errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "A 15G/15H UIN is already assigned to this Deductee/Customer/Vendor."));
                                                        }

                                                    }
                                                    else
                                                    {
                                                        deductionForm26.CertNo = inputValue.ToUpper();
                                                    }
                                                }
                                                else
                                                {
                                                    deductionForm26.CertNo = inputValue.ToUpper();
                                                }
                                            }
                                            else
                                            {
                                                deductionForm26.CertNo = inputValue.ToUpper();
                                            }
                                        }
                                        else
                                        {
                                            hasErrors = true;
                                            errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Specify a valid certificate no."));
                                        }
                                    }
                                }
                                else
                                {
                                    hasErrors = true;
                                    errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "15G/15H UIN is applicable from FY 2015-16 Quarter 3."));
                                }

                            }
                            else
                            {
                                // For other reasons, any alphanumeric certificate number is stored
                                // in upper case.
                                if (ValidateAlphaNumeric(inputValue))
                                {
                                    deductionForm26.CertNo = inputValue.ToUpper();
                                }
                                else
                                {
                                    hasErrors = true;
                                    errorlist.Add(CreateError(rowNo + headerRow, colNo + 1, columnNames[colNo], "Special characters are not allowed for certificate no."));
                                }
                            }
                        }
                        else
                        {
                            deductionForm26.CertNo = "";
                        }
                        colNo++;
                    }

                    //Validate Challan Serial Number
                    inputValue = Convert.ToString(dtDeductions.Rows[rowNo][colNo]).Trim();
                    // A blank or "0" challan serial leaves ChallanSerialNo at -1, meaning no link.
                    // Otherwise the serial must match a challan imported from the challan sheet of
                    // this same file.
                    if (inputValue.Length > 0 && inputValue != "0" && (deductionForm26.IncomeTaxAmount + deductionForm26.SurchargeAmount + deductionForm26.CessAmount >= 0))
                    {
                        if (ValidateNumber(inputValue))
                        {
                            if (form26Import.ChallansForm26.Count > 0)
                            {
                                index = form26Import.ChallansForm26.FindIndex(item => item.ChallanSerialNo == Convert.ToInt32(inputValue));
                                if (index != -1)
                                {
                                    int sectionID = deductionForm26.SectionID;
                                    if (sectionID == form26Import.ChallansForm26[index].SectionID)
                                    {
                                        deductionForm26.ChallanSerialNo = Convert.ToInt32(inputValue);
                                    }
                                    else
                                    {
                                        // The sections must match, except that a deduction with
                                        // section ID 24 or 23 may link to a challan with section
                                        // ID 15.
                                        if ((sectionID == 24 || sectionID == 23) && form26Import.ChallansForm26[index].SectionID == 15)
                                        {
                                            deductionForm26.ChallanSerialNo = Convert.ToInt32(inputValue);
                                        }
                                        else
                                        {
                                            hasErrors = true;
                                            errorlist.Add(CreateError(rowNo + headerRow, 20, Form24ColumnList.ColumnNames[20], "Section should be same for both deduction and challan"));
                                        }
                                    }
                                }
                                else
                                {
                                    hasErrors = true;
                                    errorlist.Add(CreateError(rowNo + headerRow, 29, Form24ColumnList.ColumnNames[29], "Challan Serial No doesnt Exists"));
                                }
                            }
                            else
                            {
                                hasErrors = true;
                                errorlist.Add(CreateError(rowNo + headerRow, 29, Form24ColumnList.ColumnNames[29], "Challan Serial No doesnt Exists"));
                            }
                        }
                        else
                        {
                            hasErrors = true;
                            errorlist.Add(CreateError(rowNo + headerRow, 29 + custIDColumnOffset, Form24ColumnList.ColumnNames[29], "Specify only Number"));
                        }
                    }

                    // With IsFENNORIX, three extra columns follow the challan serial. An
                    // additional field is truncated to 25 characters, a mandatory Customer ID may
                    // be at most 20, and a transaction sequence number is truncated to 20.
                    if ((IsFENNORIX))
                    {
                        colNo++;
                        inputValue = Convert.ToString(dtDeductions.Rows[rowNo][colNo]).Trim();
                        if (inputValue.Length > 0)
                        {
                            deductionForm26.ADDITIONALFIELD1 = inputValue.Length > 25 ? inputValue.Substring(0, 25) : inputValue;
                        }

                        colNo++;
                        inputValue = Convert.ToString(dtDeductions.Rows[rowNo][colNo]).Trim();
                        if (inputValue.Length == 0)
                        {
                            hasErrors = true;
                            errorlist.Add(CreateError(rowNo + headerRow, colNo, "Customer ID", "Specify valid Customer ID"));
                        }
                        else if (inputValue.Length > 20)
                        {
                            hasErrors = true;
                            errorlist.Add(CreateError(rowNo + headerRow, colNo, "Customer ID", "Customer ID cannot be more than 20 characters."));
                        }
                        else
                        {
                            deductionForm26.CustID = inputValue;
                        }
                        //Check the Reference No. against the deductee master
                        string custIdFilter = (deductionForm26.CustID ?? "").Replace("'", "''");
                        if (!(deductionForm26.PAN.ToUpper() == "PANAPPLIED" || deductionForm26.PAN.ToUpper() == "PANINVALID" || deductionForm26.PAN.ToUpper() == "PANNOTAVBL"))
                        {
                            result = dtdeductee.Select("BRANCHCODE = '" + branchCode + "' AND REFERENCENO = '" + custIdFilter + "'").ToArray();
                            if (result.Count() > 0)
                            {
                                // For a real PAN, the row conflicts with the master entry only
                                // when both the name (item 3) and the PAN (item 4) differ. A match
                                // on either one is accepted.
                                if (deductionForm26.DeducteeName.ToString() != result[0].ItemArray[3].ToString() && deductionForm26.PAN != result[0].ItemArray[4].ToString())
                                {
                                    hasErrors = true;
                                    errorlist.Add(CreateError(rowNo + headerRow, colNo, "Customer ID", String.Format("Reference Number :{0} in row {1}, already exist for Deductee :'{2}' and PAN :'{3}' in master", deductionForm26.CustID, rowNo + 1, result[0].ItemArray[3].ToString(), result[0].ItemArray[4].ToString())));
                                }
                            }
                        }
                        else
                        {
                            result = dtdeductee.Select("BRANCHCODE = '" + branchCode + "' AND REFERENCENO = '" + custIdFilter + "'").ToArray();
                            if (result.Count() > 0)
                            {
                                // For a placeholder PAN, the PAN stored in the master for this
                                // Customer ID must be the same placeholder text.
                                if (deductionForm26.PAN != result[0].ItemArray[4].ToString())
                                {
                                    hasErrors = true;
                                    errorlist.Add(CreateError(rowNo + headerRow, colNo, "Customer ID", "For given Reference No., the PAN given in file is " + deductionForm26.PAN.ToUpper() + ". PAN present in master is " + result[0].ItemArray[4].ToString()));
                                }
                            }
                        }

                        colNo++;
                        inputValue = Convert.ToString(dtDeductions.Rows[rowNo][colNo]).Trim();
                        if (inputValue.Length > 0)
                        {
                            deductionForm26.TRANSACTIONSEQNO = inputValue.Length > 20 ? inputValue.Substring(0, 20) : inputValue;
                        }
                        colNo++;
                    }
                    // colNo is set to a fixed position here and is used only as the column
                    // reported by the transporter and software-vendor errors below.
                    colNo = Common.ConvertToInt(SessionHelper.Current.FinYear) > 2012 ? 27 : 28;
                    // Transporter rules: a transporter with a valid PAN must have nothing
                    // deducted, and one without a valid PAN must have a positive deduction.
                    if (deductionForm26.IsTransporter)
                    {
                        if (validpan)
                        {
                            if (deductionForm26.IncomeTaxAmount + deductionForm26.SurchargeAmount + deductionForm26.CessAmount > 0)
                            {
                                hasErrors = true;
                                errorlist.Add(CreateError(rowNo + headerRow, colNo, columnNames[colNo], "Deductee is transporter and valid pan is provided;So,deduction amount shoud be zero"));
                            }
                        }
                        else
                        {
                            if (deductionForm26.IncomeTaxAmount + deductionForm26.SurchargeAmount + deductionForm26.CessAmount == 0)
                            {
                                hasErrors = true;
                                errorlist.Add(CreateError(rowNo + headerRow, colNo, columnNames[colNo], "Deductee is transporter and invalid pan is provided;So,deduction amount shoud be greater than zero"));
                            }
                        }
                    }
                    else
                    {
                        if (validpan == false)
                        {
                            if (deductionForm26.SectionID == 16)
                            {
                                if (deductionForm26.NonDeductionReason == NonDeductionReasonForForm26.NoDeductionSoftwareVendor)
                                {
                                    hasErrors = true;
                                    errorlist.Add(CreateError(rowNo + headerRow, colNo - 1, columnNames[colNo - 1], "Deductee does not have 'Structurally Valid PAN'.Non Deduction reason as 'Software Vendor Transaction' should not be given."));
                                }
                            }
                        }
                    }
                    // Rate and amount must be given together for income tax, surcharge and cess.
                    // For example, rate 10 with amount 0 reports the missing amount, and amount
                    // 500 with rate 0 reports the missing rate.
                    if (deductionForm26.IncomeTaxRate > 0 || deductionForm26.IncomeTaxAmount > 0)
                    {
                        if (deductionForm26.IncomeTaxRate == 0)
                        {
                            hasErrors = true;
                            errorlist.Add(CreateError(rowNo + headerRow, 20, Form26ColumnList.ColumnNames[20], "IncomeTax Amount is specified;IncomeTax Rate should be specified"));
                        }
                        if (deductionForm26.IncomeTaxAmount == 0)
                        {
                            hasErrors = true;
                            errorlist.Add(CreateError(rowNo + headerRow, 21, Form26ColumnList.ColumnNames[21], "IncomeTax Rate is specified;IncomeTax Amount should be specified"));
                        }
                    }
                    if (deductionForm26.SurchargeRate > 0 || deductionForm26.SurchargeAmount > 0)
                    {
                        if (deductionForm26.SurchargeRate == 0)
                        {
                            hasErrors = true;
                            errorlist.Add(CreateError(rowNo + headerRow, 22, Form26ColumnList.ColumnNames[22], "Surcharge Amount is specified;Surcharge Rate should be specified"));
                        }
                        if (deductionForm26.SurchargeAmount == 0)
                        {
                            hasErrors = true;
                            errorlist.Add(CreateError(rowNo + headerRow, 23, Form26ColumnList.ColumnNames[23], "Surcharge Rate is specified;Surcharge Amount should be specified"));
                        }
                    }
                    if (deductionForm26.CessRate > 0 || deductionForm26.CessAmount > 0)
                    {
                        if (deductionForm26.CessRate == 0)
                        {
                            hasErrors = true;
                            errorlist.Add(CreateError(rowNo + headerRow, 24, Form26ColumnList.ColumnNames[24], "Cess Amount is specified;Cess Rate should be specified"));
                        }
                        if (deductionForm26.CessAmount == 0)
                        {
                            hasErrors = true;
                            errorlist.Add(CreateError(rowNo + headerRow, 25, Form26ColumnList.ColumnNames[25], "Cess Rate is specified;Cess Amount should be specified"));
                        }
                    }
                }

                // partpaymentcheck is assigned only when the list is non-empty and keeps its last
                // value between rows. When it is true, the row is reported in
                // listOfPartPaymentErrors and left out of the import.
                if (!chkDeleteRecords.Checked)
                {
                    if (Partpaymentlist.Count() > 0)
                    {
                        partpaymentcheck = Partpaymentlist.Exists(item => item == deductionForm26.DeductionSerialNo);
                    }
                }
                // Same accumulation as for challans. hasErrors stays set once any row fails, and a
                // repeated deduction serial number replaces the earlier collected row.
                if (!hasErrors)
                {
                    if (!partpaymentcheck)
                    {
                        index = deductionForm26Collection.FindIndex(item => item.DeductionSerialNo == deductionForm26.DeductionSerialNo);
                        if (index == -1)
                        {
                            deductionForm26Collection.Add(deductionForm26);
                        }
                        else
                        {
                            deductionForm26Collection[index] = deductionForm26;
                        }
                    }
                    else
                    {
                        listOfPartPaymentErrors.Add(CreateError(rowNo + headerRow, 1, columnNames[0], "Deduction consists of partpayment;So,deduction is not imported"));
                    }
                }
                rowNo++;
            }
            // Any deduction error empties DeductionsForm26. The errors reach the caller through
            // the error file below.
            if (hasErrors)
            {
                form26Import.DeductionsForm26 = new List<DeductionForm26>();
                deductionForm26Collection = null;
            }
            else
            {
                form26Import.DeductionsForm26 = deductionForm26Collection;

                // Collected deductions whose serial number appears in deductionSNo cannot be
                // updated. For example, if SERIALNO 7 is listed, a sheet row with deduction serial
                // 7 fails, and it is reported at its stored RowNo.
                var deduction = from d in deductionForm26Collection
                                join o in deductionSNo.AsEnumerable() on d.DeductionSerialNo equals o.Field<int>("SERIALNO")
                                select d;
                if (deduction.Count() > 0)
                {
                    foreach (DeductionForm26 i in deduction)
                    {
                        hasErrors = true;
                        errorlist.Add(CreateError(i.RowNo, 1, columnNames[0], "Deduction SerialNo " + i.DeductionSerialNo + " is linked with autogenerated challan. Cannot update."));
                    }
                }
            }
        }
        //Generate warning and error files
        if (warningerrorlist.Count() > 0)
        {
            var warningSet = Jalsano.Framework.Utils.ListConvertor.ConvertToDataSet(warningerrorlist.GetType().GetGenericArguments()[0], warningerrorlist);
            DataSet dsfinalerrors = new DataSet();
            DataTable warningTable = warningSet.Tables[0].Copy();
            warningTable.TableName = "DeductionWarningList";
            dsfinalerrors.Tables.Add(warningTable);
            GenerateWarningsFile(dsfinalerrors, filepath);
            errorMessage = "Warnings : Some Error found in uploaded file";
        }
        // Deduction and challan errors go into one DataSet with two named tables, written as a
        // single error file, and the method stops.
        if (errorlist.Count > 0 || challanErrors.Count > 0)
        {
            var deductionErrorSet = Jalsano.Framework.Utils.ListConvertor.ConvertToDataSet(errorlist.GetType().GetGenericArguments()[0], errorlist);
            var challanErrorSet = Jalsano.Framework.Utils.ListConvertor.ConvertToDataSet(challanErrors.GetType().GetGenericArguments()[0], challanErrors);
            DataSet dsfinalerrors = new DataSet();
            DataTable deductionErrorTable = deductionErrorSet.Tables[0].Copy();
            DataTable challanErrorTable = challanErrorSet.Tables[0].Copy();
            deductionErrorTable.TableName = "DeductionErrorList";
            challanErrorTable.TableName = "ChallanErrorList";
            dsfinalerrors.Tables.Add(deductionErrorTable);
            dsfinalerrors.Tables.Add(challanErrorTable);
            GenerateErrorFile(dsfinalerrors, filepath);
            errorMessage = "Invalid data found in uploaded file";
            return false;
        }
        if (form26Import.DeductionsForm26.Count > 0)
        {
            // Duplicate checks across the accepted deductions run only after every row passed
            // individually. Any duplicate found produces its own error file.
            errorlist = ValidateDuplicateRecords(form26Import.DeductionsForm26);
            if (errorlist.Count > 0)
            {
                var deductionErrorSet = Jalsano.Framework.Utils.ListConvertor.ConvertToDataSet(errorlist.GetType().GetGenericArguments()[0], errorlist);
                deductionErrorSet.Tables[0].TableName = "DeductionErrorList";
                GenerateErrorFile(deductionErrorSet, filepath);
                errorMessage = "Invalid data found in uploaded file";
                return false;
            }

        }

        //Challan amounts should cover the amounts of the linked deductions
        int rownum = 0;
        // Each challan must cover the deductions linked to it, component by component. For
        // example, a challan with income tax 1000 linked to deductions of 600 and 500 (sum 1100)
        // fails. rownum is the challan's 1-based position in the collection, not its sheet row.
        foreach (var challan in challanCollection)
        {
            rownum++;
            var dedlist = deductionForm26Collection.FindAll(e => e.ChallanSerialNo == challan.ChallanSerialNo);
            if (dedlist.Count > 0)
            {
                if (challan.IncomeTax < dedlist.Select(ded => ded.IncomeTaxAmount).Sum())
                {
                    challanErrors.Add(CreateError(rownum, 2, Form26ColumnList.ChallanColumnNames[2], "Specified Income Tax Amount is less than Sum of Deductions Income Tax amount linked "));
                }

                if (challan.Surcharge < dedlist.Select(ded => ded.SurchargeAmount).Sum())
                {
                    challanErrors.Add(CreateError(rownum, 4, Form26ColumnList.ChallanColumnNames[4], "Specified Surcharge  Amount is less than Sum of Deductions Surcharge linked "));
                }

                if (challan.EducationCess < dedlist.Select(ded => ded.CessAmount).Sum())
                {
                    challanErrors.Add(CreateError(rownum, 5, Form26ColumnList.ChallanColumnNames[5], "Specified Cess Amount  is less than Sum of Deductions Cess amount linked "));
                }
            }
        }
        // Only coverage errors can reach this point, since earlier challan errors already
        // returned. They are written as a challan-only error file.
        if (challanErrors.Count > 0)
        {
            DataSet challanErrorSet = Jalsano.Framework.Utils.ListConvertor.ConvertToDataSet(challanErrors.GetType().GetGenericArguments()[0], challanErrors);
            challanErrorSet.Tables[0].TableName = "ChallanErrorList";
            GenerateErrorFile(challanErrorSet, filepath);
            errorMessage = "Invalid data found in uploaded file";
            return false;
        }
        else
        {
            // Success clears errorMessage, which also drops any warning text set above.
            errorMessage = "";
        }
        return true;
    }
    #endregion
}
