/*
 * Imports a Form 24 workbook for the selected branch, form and quarter. The challan and deduction
 * sheets are read into DataTables. Their header rows are checked against expected columns that
 * vary with financial year and IsKB, and each data row is parsed cell by cell into Challan and
 * DeductionForm24 objects. Deductions are parsed only if every challan passed, because they link
 * to challans read in the same run. Failing cells add ErrorList entries and set one hasError flag
 * shared by both sheets, and the entries end in an error file through GenerateErrorFile. Otherwise
 * deductions are checked for duplicates, and challan amounts are checked against their linked
 * deductions.
 */
using System;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Jalsano;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.BusinessLayer;
using Jalsano.TDS.BusinessLayer.Facade;
using System.Data;
using Excel;
using System.Data.OleDb;
using System.Collections.Generic;
using Jalsano.Security;
using Jalsano.Framework;
using Jalsano.Framework.Utils;
using System.Text.RegularExpressions;
using Jalsano.WebLicense;

public partial class Import : BasePage
{

	#region Form24Import
	/// <summary>
	/// Returns true only when both sheets pass the header, cell, duplicate and
	/// challan-versus-deduction checks. On false, errorMessage holds a short reason. For cell-level
	/// failures, GenerateErrorFile has also been called with the error tables and the uploaded
	/// filepath.
	/// </summary>
	private bool ImportExcelForm24(string filepath, out ImportExportForm24 form24Import, out string errorMessage, out List<ErrorList> listOfPartPaymentErrors)
	{
		// The result object and the part-payment list are created before any check, so every early
		// return below still leaves them assigned. The part-payment list collects rows that were
		// skipped, and these do not count as import errors.
		form24Import = new ImportExportForm24();
		listOfPartPaymentErrors = new List<ErrorList>();
        // This is read once, before any row is parsed. Every PAN placeholder row below passes this
        // same starting value to GetMaxPanReference to get its PANREFERENCE.
        string maxPanRef = new DeducteeFacade().GetMaxPanReference(SessionHelper.Current.SelectedBranchID,true);
			// Data rows on both sheets start at table index 2. Index 0 holds the header row that
			// is validated below, and index 1 is never read.
			int _deductionrow = 2;
			int _chalLanRow = 2;
			errorMessage = string.Empty;
			int colNo = 0;
			string strColName = string.Empty;
			string inputValue = string.Empty;
			int statusID = 0;
			// headerRow turns a table index into the row number shown in the error lists. For
			// example, data at index 2 is reported as row 3.
			int headerRow = 1;
			bool hasError = false;
			// Allow92A92B stays false when no default settings exist. In that case the
			// section-must-match-status check below applies to both sheets.
			bool Allow92A92B = false;
			if (new DefaultSettingsFacade().GetDefaultSettings() != null)
			{
				Allow92A92B = new DefaultSettingsFacade().GetDefaultSettings().Allow92A92B;
			}
			List<Jalsano.TDS.BusinessObjects.Deduction> linkedDeductions =
						new List<Jalsano.TDS.BusinessObjects.Deduction>();

			// When chkDeleteRecords is checked, stored linked data is not fetched and these lists
			// stay empty. No 'already linked' check can then fire.
			if (!chkDeleteRecords.Checked)
			{
				linkedDeductions = new ImportExportFacade().GetLinkedDeductions(SessionHelper.Current.SelectedBranchID,
						Convert.ToInt32(cmbForm.SelectedItem.Value),
						Convert.ToInt32(cmbQuarter.SelectedItem.Value));
			}
			// Only deductee-wise TDS sections are accepted, and this filtered list serves both the
			// challan and the deduction section lookups.
			var taxSections = new TaxSectionFacade().GetTaxSections();
			taxSections = taxSections.Where(item => item.FormType == FormType.TDSDeducteeWise).ToList();
			// State names map to IDs for the State cell lookup, which is exact and case-sensitive
			// with the default dictionary comparer. ToDictionary throws if two states share a
			// name.
			var states = new StateFacade().GetStates().ToDictionary(n => n.StateName, n => n.StateID);
			DataTable deductionTable = new DataTable("deduction");
			deductionTable = ConvertToDataTable(filepath,(int)ImportExportType.Deduction);
			DataTable challanTable = new DataTable("challan");
			challanTable = ConvertToDataTable(filepath,(int)ImportExportType.Challan);
			// The import is refused when either sheet cannot be read.
			if ((deductionTable == null) || (challanTable == null))
			{
				errorMessage = "Invalid excel file";
				return false;
			}
			List<string> columnNames = null;
			List<string> columnNamesChallan = null;

			int _row = 1;
			// The expected header names are copied into a new list, so the optional removals below
			// do not change Form24ColumnList.ColumnNames.
			columnNames = (from a in Form24ColumnList.ColumnNames select a).ToList();
			// ReferenceNo is expected only for IsKB, and Certificate No. only after FinYear 2012.
			// The deduction row loop skips the same cells under the same conditions, so header
			// positions and read positions stay aligned.
			if (!IsKB)
			{
				columnNames.Remove("ReferenceNo");
			}
			if (Common.ConvertToInt(SessionHelper.Current.FinYear) <= 2012)
			{
				columnNames.Remove("Certificate No.");
			}
			int columnIndex = 0;
			string columName = string.Empty;        
			// Compares each header cell in table row 0 with the expected name at the same index.
			// Runs of whitespace are collapsed to one space and case is ignored, so 'Amount  Paid'
			// matches 'amount paid'. Cells to the right of the last expected name are not
			// examined.
			for (;_row < columnNames.Count + 1; _row++)
			{
				strColName = Common.ConvertToString(deductionTable.Rows[0][columnIndex]).Trim();
				strColName = Regex.Replace(strColName, @"\s+", " ");
				columName = Regex.Replace(columnNames[columnIndex], @"\s+", " ");
				if (strColName.Equals(columName, StringComparison.OrdinalIgnoreCase) == false)
				{
					errorMessage = "Invalid Form24 template uploaded.";
					return false;
				}
				columnIndex++;
			}
			columnIndex = 0;
			_row = 1;
			// For FinYear 2012 or earlier, the challan header has no fee, minor head or
			// payment-type names. The row loop below skips the fee and payment-type cells in those
			// years, which is why the payment-mode index drops from 14 to 12.
			columnNamesChallan = (from a in Form24ColumnList.ChallanColumnNames select a).ToList();
			if (Common.ConvertToInt(SessionHelper.Current.FinYear) <= 2012)
			{
				columnNamesChallan.Remove("Fee u/s 234E");
				columnNamesChallan.Remove("MinorHead");
				columnNamesChallan.Remove("Type of Payment");
			}

			for (;_row < columnNamesChallan.Count + 1; _row++)
			{
				strColName = Convert.ToString(challanTable.Rows[0][columnIndex]);
				strColName = Regex.Replace(strColName, @"\s+", " ");

				columName = Regex.Replace(columnNamesChallan[columnIndex], @"\s+", " ");
				if (strColName.Equals(columName, StringComparison.OrdinalIgnoreCase) == false)
				{
					errorMessage = "Invalid Form24 template uploaded.";
					return false;
				}

				columnIndex++;
			}

			_deductionrow = 2;
			List<DeductionForm24> deductionList = new List<DeductionForm24>();
			List<ErrorList> chalanErrorList = new List<ErrorList>();
			List<ErrorList> deductionErrorlist = new List<ErrorList>();
			bool isPPExist = false;
			List<Int32> partPaymentIDs = null;
			List<Challan> linkedChallans = new List<Challan>();
			if (!chkDeleteRecords.Checked)
			{
				// These are challans already linked in stored data for this branch, form and
				// quarter. A row that reuses one of their serial numbers may not change its
				// section.
				linkedChallans = new ImportExportFacade().GetLinkedChallans(SessionHelper.Current.SelectedBranchID,
						Convert.ToInt16(cmbForm.SelectedItem.Value),
						Convert.ToInt16(cmbQuarter.SelectedItem.Value));
			}
			//BankCorrection - Start
			var allBanks = new BankFacade().GetBanksDetail();
			//BankCorrection - End
			List<Challan> newChallanList = new List<Challan>();
			// Reading the header already needed row 0, so this block runs. It loads the deductor
			// for the chosen branch, form and quarter, and its StatusID is what section IDs are
			// compared with when Allow92A92B is false.
			if (challanTable.Rows.Count > 0)
			{ 
				var branchID = SessionHelper.Current.SelectedBranchID;
				var deductor = new DeductorFacade().GetDeductorDetail(
					branchID, Convert.ToInt16(cmbForm.SelectedItem.Value),
					(Quarter)Convert.ToInt16(cmbQuarter.SelectedItem.Value));
				statusID = deductor.StatusID;
				var deductorTypes = new DeductorFacade().GetDeductorType();
				var deductorType = deductorTypes.Find(item => item.DeductorTypeID == deductor.DeductorTypeID);
				var deductorCategoryCode = deductorType.CategoryCode;
			}

			int currentFinyear = Convert.ToInt32 (SessionHelper.Current.FinYear);

			// Reads challan rows from index 2 until the table ends or the serial-number cell is
			// blank. Rows below the first blank serial are never read.
			for (; _chalLanRow < challanTable.Rows.Count && Convert.ToString(challanTable.Rows[_chalLanRow][0]).Trim() != ""; _chalLanRow++)
			{
				// hasError is not reset per row. Once any cell on either sheet fails, it stays
				// true, so no later challan is added to newChallanList.
				Challan challan = new Challan();
				colNo = 0;

				// The amount components default to 0, so a blank cell adds nothing to the
				// total-amount comparison further down.
				challan.IncomeTax = 0;
				challan.Surcharge = 0;
				challan.EducationCess = 0;
				challan.Interest = 0;
				challan.Penalty = 0;
				challan.Others = 0;
				challan.Fee = 0;
				// colNo walks the challan columns from left to right. Each block reads one cell
				// and then advances colNo, so adding or removing a column shifts every later read.
				inputValue = Convert.ToString(challanTable.Rows[_chalLanRow][colNo]).Trim();
				if (ValidateNumber(inputValue))
				{
					challan.ChallanSerialNo = Convert.ToInt32(inputValue);
				}
				else
				{
					hasError = true;
					// Challan errors report colNo as the column number, while deduction errors
					// below report colNo + 1.
					chalanErrorList.Add(CreateError(_chalLanRow + headerRow, colNo, columnNamesChallan[colNo], "Specify only numbers and must be greater than 0"));
				}
				colNo++;
				inputValue = Convert.ToString(challanTable.Rows[_chalLanRow][colNo]).Trim();
				if (inputValue.Length > 0)
				{
					challan.SectionName = inputValue;
					int sectionIndex = 0;
					// The cell is upper-cased and compared with each section's upper-cased
					// SectionName joined by a hyphen to its TaxName. FindIndex gives -1 when
					// nothing matches, which leads to the 'Section is not valid' error.
					sectionIndex = taxSections.FindIndex(item => String.Concat(item.SectionName.ToUpper() , "-", item.TaxName) == inputValue.ToUpper());
					if (sectionIndex > -1)
					{
						sectionID = taxSections[taxSections.FindIndex(item => String.Concat(item.SectionName.ToUpper(), "-", item.TaxName) == inputValue.ToUpper())].SectionId;
						// When mixing is not allowed, the section ID must equal the deductor's
						// StatusID. The message names 92B for status 1 and 92A for any other
						// status.
						if (Allow92A92B == false)
						{
							if (sectionID != statusID)
							{
								hasError = true;
								string sectionName = statusID == 1 ? "92B" : "92A";
								chalanErrorList.Add(CreateError(_chalLanRow + headerRow, colNo, columnNamesChallan[colNo], "Since Allow92A92B is false in default Settings."
																					+ "You cannot import Challan with Section " + sectionName));
							}
							else
							{
								challan.SectionID = sectionID;
							}
						}
						else
						{
							challan.SectionID = sectionID;
						}
					}
					else
					{
						hasError = true;
						chalanErrorList.Add(CreateError(_chalLanRow + headerRow, colNo, columnNamesChallan[colNo], "Section is not valid"));
					}
					// If this serial number belongs to an already linked challan, the section
					// resolved above must equal the stored section. Otherwise the row is refused
					// because the link would change.
					var challanIndex = linkedChallans.FindIndex(item => item.ChallanSerialNo == challan.ChallanSerialNo);
          if (challanIndex != -1)
          {
            if (challan.SectionID != linkedChallans[challanIndex].SectionID)
            {
              hasError = true;
              chalanErrorList.Add(CreateError(_chalLanRow + headerRow, colNo, columnNamesChallan[colNo], "Challan is already linked with section" + linkedChallans[challanIndex].SectionName + "; Section can not be updated"));
            }
          }
				}
				else
				{
					hasError = true;
					chalanErrorList.Add(CreateError(_chalLanRow + headerRow, colNo, columnNamesChallan[colNo], "Specify Section"));
				}
				colNo++;
				// A blank amount cell is accepted and keeps the 0 default. Only a non-blank cell
				// that fails ValidateDecimalNumber is an error, and the same pattern repeats for
				// each component below.
				inputValue = Convert.ToString(challanTable.Rows[_chalLanRow][colNo]).Trim();
				{
					if (inputValue.Length > 0)
					{
						if (ValidateDecimalNumber(inputValue))
						{
							challan.IncomeTax = Convert.ToDouble(inputValue);
						}
						else
						{
							hasError = true;
							chalanErrorList.Add(CreateError(_chalLanRow + headerRow, colNo, columnNamesChallan[colNo], "Specify Valid Amount"));
						}
					}
				}
				colNo++;
				// The fee column exists only after FinYear 2012, so colNo steps past it only in
				// those years.
				if (Common.ConvertToInt(SessionHelper.Current.FinYear) > 2012)
				{
					inputValue = Convert.ToString(challanTable.Rows[_chalLanRow][colNo]).Trim();
					{
						if (inputValue.Length > 0)
						{
							if (ValidateDecimalNumber(inputValue))
							{
								challan.Fee = Convert.ToDouble(inputValue);
							}
							else
							{
								hasError = true;
								chalanErrorList.Add(CreateError(_chalLanRow + headerRow, colNo, columnNamesChallan[colNo], "Specify Valid Amount"));
							}
						}
					}
					colNo++;
				} 
			  inputValue = Convert.ToString(challanTable.Rows[_chalLanRow][colNo]).Trim();
			  {
					if (inputValue.Length > 0)
					{
						if (ValidateDecimalNumber(inputValue))
						{
							challan.Surcharge = Convert.ToDouble(inputValue);
						}
						else
						{
							hasError = true;
							chalanErrorList.Add(CreateError(_chalLanRow + headerRow, colNo, columnNamesChallan[colNo], "Specify Valid Amount"));
						}
					}
				}
				colNo++;
				inputValue = Convert.ToString(challanTable.Rows[_chalLanRow][colNo]).Trim();
				{
					if (inputValue.Length > 0)
					{
						if (ValidateDecimalNumber(inputValue))
						{
							challan.EducationCess = Convert.ToDouble(inputValue);
						}
						else
						{
							hasError = true;
							chalanErrorList.Add(CreateError(_chalLanRow + headerRow, colNo, columnNamesChallan[colNo], "Specify Valid Amount"));
						}
					}
				}
				colNo++;
				inputValue = Convert.ToString(challanTable.Rows[_chalLanRow][colNo]).Trim();
				{
					if (inputValue.Length > 0)
					{
						if (ValidateDecimalNumber(inputValue))
						{
							challan.Interest = Convert.ToDouble(inputValue);
						}
						else
						{
							hasError = true;
							chalanErrorList.Add(CreateError(_chalLanRow + headerRow, colNo, columnNamesChallan[colNo], "Specify Valid Amount"));
						}
					}
				}
				colNo++;
				inputValue = Convert.ToString(challanTable.Rows[_chalLanRow][colNo]).Trim();
				{
					if (inputValue.Length > 0)
					{
						if (ValidateDecimalNumber(inputValue))
						{
							challan.Penalty = Convert.ToDouble(inputValue);
						}
						else
						{
							hasError = true;
							chalanErrorList.Add(CreateError(_chalLanRow + headerRow, colNo, columnNamesChallan[colNo], "Specify Valid Amount"));
						}
					}
				}
				colNo++;
				inputValue = Convert.ToString(challanTable.Rows[_chalLanRow][colNo]).Trim();
				{
					if (inputValue.Length > 0)
					{
						if (ValidateDecimalNumber(inputValue))
						{
							challan.Others = Convert.ToDouble(inputValue);
						}
						else
						{
							hasError = true;
							chalanErrorList.Add(CreateError(_chalLanRow + headerRow, colNo, columnNamesChallan[colNo], "Specify Valid Amount"));
						}
					}
				}
				colNo++;
				inputValue = Convert.ToString(challanTable.Rows[_chalLanRow][colNo]).Trim();
					// The total is required. A cell that Common.ConvertToDouble reads as 0 or less
					// is rejected before its format is checked, so a blank total gets the 'greater
					// than 0' message.
					if (Common.ConvertToDouble(inputValue)> 0)
					{
						if (ValidateDecimalNumber(inputValue))
						{
							// The total must equal the sum of the component cells, rounded to the
							// paise. Example: 1000 + 100 + 20 must be entered as 1120.
							if (Math.Round(challan.IncomeTax + challan.Surcharge + challan.EducationCess + challan.Interest + challan.Penalty + challan.Others+ challan.Fee, 2) == Convert.ToDouble(inputValue))
							{
								challan.TotalChallanAmount = Convert.ToDouble(inputValue);
							}
							else
							{
								hasError = true;
								chalanErrorList.Add(CreateError(_chalLanRow + headerRow, colNo, columnNamesChallan[colNo], "Total Tax Amount should be equal to sum of TaxAmounts"));
							}
						}
						else
						{
							hasError = true;
							chalanErrorList.Add(CreateError(_chalLanRow + headerRow, colNo, columnNamesChallan[colNo], "Specify Valid Amount"));
						}
					}
					else
					{
						hasError = true;
						chalanErrorList.Add(CreateError(_chalLanRow + headerRow, colNo, columnNamesChallan[colNo], "Total Challan Amount Should be Greater Than 0"));
					}
				colNo++;
				// Type of payment exists only after FinYear 2012 and is mandatory there. Its text
				// decides MinorHead.
				if (Common.ConvertToInt(SessionHelper.Current.FinYear) > 2012)
				{
					inputValue = Convert.ToString(challanTable.Rows[_chalLanRow][colNo]).Trim();
					if (inputValue.Length > 0)
					{
						
                        // Only the two listed texts set MinorHead. Any other non-empty text is
                        // rejected.
                        switch (inputValue)
                        {
                            // The match is exact and case-sensitive, so a different case or extra
                            // spacing falls through to the default error.
                            case "200-Payable by Taxpayer":
                                challan.MinorHead = 200;
                                break;
                            case "400-Regular Assessment (Raised by I. T. Dept.)":
                                challan.MinorHead = 400;
                                break;
                            default:
                                hasError = true;
                                chalanErrorList.Add(CreateError(_chalLanRow + headerRow, colNo, columnNamesChallan[colNo], "Specify valid Type of Payment."));
                                break;
                        }
                    }
					else
					{
						hasError = true;
						chalanErrorList.Add(CreateError(_chalLanRow + headerRow, colNo, columnNamesChallan[colNo], "Specify Type of Payment."));
					}
					colNo++;
				}

				// The payment-mode cell is read at a fixed index rather than through colNo. The
				// index is 14 after FinYear 2012 and 12 otherwise, which is just past the three
				// cells that colNo reads next: number, date and branch code.
				int paymentColumn = Common.ConvertToInt(SessionHelper.Current.FinYear) > 2012 ? 14 : 12;

				inputValue = Convert.ToString(challanTable.Rows[_chalLanRow][paymentColumn]).Trim();
				if (inputValue.Length > 0)
				{
					// A deductor with StatusID 1 may use any mode text. Any other status refuses
					// the text that EnumToHumanReadable gives for TransferVoucher.
					if (statusID == 1)
					{
						challan.ModeOfPaymentExport = inputValue;
					}
					else
					{
						if (inputValue.Equals(EnumToHumanReadable.StringFor(ModeOfPayment.TransferVoucher)) == false)
						{
							challan.ModeOfPaymentExport = inputValue;
						}
						else
						{
							hasError = true;
							chalanErrorList.Add(CreateError(_chalLanRow + headerRow, paymentColumn, columnNamesChallan[paymentColumn], "For current Form and Quarter Transfer Voucher payment is not allowed"));
						}
					}
				}
				else
				{
					hasError = true;
					chalanErrorList.Add(CreateError(_chalLanRow + headerRow, paymentColumn, columnNamesChallan[paymentColumn], "Specify Payment Mode"));
				}
				// The branch is chosen from challan.ModeOfPayment. In each of the three branches
				// colNo ends on the bank-branch-code cell, so the shared code after the branches
				// reads the same cell whatever the mode.
				if (challan.ModeOfPayment == ModeOfPayment.ChequeDD)
				{
					paymentColumn = Common.ConvertToInt(SessionHelper.Current.FinYear) > 2012 ? 14 : 12;
					// The bank challan number and paid date are read through colNo. The cheque
					// number, cheque date and drawn-on cells lie after the payment-mode cell, so
					// they are read through paymentColumn instead.
					inputValue = Convert.ToString(challanTable.Rows[_chalLanRow][colNo]).Trim();
					if (ValidateNumber(inputValue))
					{
						// The number must pass ValidateNumber and have at most 5 characters. For
						// example, '12345' is stored, while '123456' is refused.
						if (inputValue.Length <= 5)
						{
							challan.BankChallanNumber = inputValue;
							challan.LastBankChallanNumber = inputValue;
						}
						else
						{
							hasError = true;
							chalanErrorList.Add(CreateError(_chalLanRow + headerRow, colNo, columnNamesChallan[colNo], "Bank/TransferVoucher Number should be less than or equal to 5 characters"));
						}
					}
					else
					{
						hasError = true;
						chalanErrorList.Add(CreateError(_chalLanRow + headerRow, colNo, columnNamesChallan[colNo], "Specify only Number"));
					}
					colNo++;
					inputValue = Convert.ToString(challanTable.Rows[_chalLanRow][colNo]).Trim();
					// A cell that the sheet stores as a double is treated as an OLE Automation
					// date and rewritten as dd/MM/yyyy text, so ValidateDate always receives a
					// string. Every date cell below repeats this conversion.
					if (challanTable.Rows[_chalLanRow][colNo].GetType().ToString().ToUpper() == "SYSTEM.DOUBLE")
					{
						inputValue = DateTime.FromOADate(Common.ConvertToDouble(inputValue)).ToString("dd/MM/yyyy");
					}

					// There are two checks. ValidateDate(text) checks the format.
					// ValidateDate(text, true, true) then runs, and its failure is reported as a
					// date not earlier than the current date.
					if (ValidateDate(inputValue))
					{
						if (ValidateDate(inputValue, true,true))
						{
							challan.ChallanPaidDate = Common.ConvertToDateTime(inputValue);
							challan.LastChallanPaidDate = Common.ConvertToDateTime(inputValue);
						}
						else
						{
							hasError = true;
							chalanErrorList.Add(CreateError(_chalLanRow + headerRow, colNo, columnNamesChallan[colNo], "Bank/TransferVoucher Date should be less than current date"));
						}
					}

					else
					{
						hasError = true;
						chalanErrorList.Add(CreateError(_chalLanRow + headerRow, colNo, columnNamesChallan[colNo], "Specify Valid Date"));
					}
					// From here paymentColumn moves right from the mode cell: +1 is the cheque
					// number, +2 the cheque date and +3 the drawn-on bank.
					paymentColumn++;
					inputValue = Convert.ToString(challanTable.Rows[_chalLanRow][paymentColumn]).Trim();
					if (inputValue.Length > 0)
					{
						if (ValidateNumber(inputValue))
						{
							string errMsg;
							// The cheque number must be numeric and pass ValidateLength with limit
							// 16. ValidateLength's out message is shown as the error text when it
							// fails.
							if (ValidateLength(inputValue, 16, true, out errMsg))
							{
								challan.ChequeNumber = inputValue;
							}
							else
							{
								hasError = true;
								chalanErrorList.Add(CreateError(_chalLanRow + headerRow, paymentColumn, columnNamesChallan[paymentColumn], errMsg));
							}
						}
						else
						{
							hasError = true;
							chalanErrorList.Add(CreateError(_chalLanRow + headerRow, paymentColumn, columnNamesChallan[paymentColumn], "Specify only Number"));
						}
					}
					else
					{
						hasError = true;
						chalanErrorList.Add(CreateError(_chalLanRow + headerRow, paymentColumn, columnNamesChallan[paymentColumn], "Cheque/DD Number is mandatory"));
					}
					paymentColumn++;
					inputValue = Convert.ToString(challanTable.Rows[_chalLanRow][paymentColumn]).Trim();
					if (challanTable.Rows[_chalLanRow][paymentColumn].GetType().ToString().ToUpper() == "SYSTEM.DOUBLE")
					{
						inputValue = DateTime.FromOADate(Common.ConvertToDouble(inputValue)).ToString("dd/MM/yyyy");
					}

					if (ValidateDate(inputValue))
					{
						// The cheque date is compared, as text, with the ChallanPaidDate set
						// above. A failure is reported as a cheque date that is not before the
						// paid date.
						if (ValidateDate(inputValue, challan.ChallanPaidDate.ToString()))
						{
							challan.ChequeDate = Common.ConvertToDateTime(inputValue);
						}
						else
						{
							hasError = true;
							chalanErrorList.Add(CreateError(_chalLanRow + headerRow, paymentColumn, columnNamesChallan[paymentColumn], "Cheque/DD Date should be before Challan Paid Date"));
						}
					}
					else
					{
						hasError = true;
						chalanErrorList.Add(CreateError(_chalLanRow + headerRow, paymentColumn, columnNamesChallan[paymentColumn], "Specify Valid Date"));
					}
					// colNo moves onto the branch-code cell here, matching where the other two
					// branches leave it.
					colNo++;
					paymentColumn++;
					inputValue = Convert.ToString(challanTable.Rows[_chalLanRow][paymentColumn]).Trim();
					var errmsg1 = "";
					// Drawn-on text is limited to 75 characters by ValidateLength. For cheque
					// challans the transfer-voucher fields are then blanked.
					if (ValidateLength(inputValue, 75, true, out errmsg1))
					{
						challan.ChequeDrawnOn = inputValue;
					}
					else
					{
						hasError = true;
						chalanErrorList.Add(CreateError(_chalLanRow + headerRow, paymentColumn, columnNamesChallan[paymentColumn], errmsg1));
					}
					challan.TransferVoucherNumber = "";
					challan.LastTransferVoucherNumber = "";
				}
				else if (challan.ModeOfPayment == ModeOfPayment.BankChallan)
				{
					// For bank challans the number and paid date follow the same rules as the
					// cheque branch. The cheque and voucher fields are cleared, and ChequeDate is
					// set to Common.DefaultDate.
					inputValue = Convert.ToString(challanTable.Rows[_chalLanRow][colNo]).Trim();
					if (ValidateNumber(inputValue))
					{
						if (inputValue.Length <= 5)
						{
							challan.BankChallanNumber = inputValue;
							challan.LastBankChallanNumber = inputValue;
						}
						else
						{
							hasError = true;
							chalanErrorList.Add(CreateError(_chalLanRow + headerRow, colNo, columnNamesChallan[colNo], "Bank/TransferVoucher Number should be of length 5"));
						}
					}
					else
					{
						hasError = true;
						chalanErrorList.Add(CreateError(_chalLanRow + headerRow, colNo, columnNamesChallan[colNo], "Specify only Number"));
					}
					colNo++;
					inputValue = Convert.ToString(challanTable.Rows[_chalLanRow][colNo]).Trim();
					if (challanTable.Rows[_chalLanRow][colNo].GetType().ToString().ToUpper() == "SYSTEM.DOUBLE")
					{
						inputValue = DateTime.FromOADate(Common.ConvertToDouble(inputValue)).ToString("dd/MM/yyyy");
					}

					if (ValidateDate(inputValue))
					{
						if (ValidateDate(inputValue, true,true))
						{
							challan.ChallanPaidDate = Common.ConvertToDateTime(inputValue);
							challan.LastChallanPaidDate = Common.ConvertToDateTime(inputValue);
						}
						else
						{
							hasError = true;
							chalanErrorList.Add(CreateError(_chalLanRow + headerRow, colNo, columnNamesChallan[colNo], "Bank/TransferVoucher Date should be in less than current date"));
						}
					}
					else
					{
						hasError = true;
						chalanErrorList.Add(CreateError(_chalLanRow + headerRow, colNo, columnNamesChallan[colNo], "Specify Valid Date"));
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
					inputValue = Convert.ToString(challanTable.Rows[_chalLanRow][colNo]).Trim();
					if (ValidateNumber(inputValue))
					{
						// For FinYear 2009 a transfer voucher number may have up to maxlength (9)
						// digits. For any other year it must have exactly 5, so '123' fails and
						// '12345' passes.
						int maxlength = 9;
						{
							//for 2009
							if ((currentFinyear == 2009))
							{
								if (inputValue.Length <= maxlength)
								{
									challan.TransferVoucherNumber = inputValue;
									challan.LastTransferVoucherNumber = inputValue;
								}
								else
								{
									hasError = true;
									chalanErrorList.Add(CreateError(_chalLanRow + headerRow, colNo, columnNamesChallan[colNo], "Bank/TransferVoucher Number should not be more than " + maxlength));
								}
							}
							else if(inputValue.Length == 5)
							{
								challan.TransferVoucherNumber = inputValue;
								challan.LastTransferVoucherNumber = inputValue;
							}
							else
							{
								hasError = true;
								chalanErrorList.Add(CreateError(_chalLanRow + headerRow, colNo, columnNamesChallan[colNo], "Bank/TransferVoucher Number length should be 5"));
							}
						}
						
					}
					else
					{
						hasError = true;
						chalanErrorList.Add(CreateError(_chalLanRow + headerRow, colNo, columnNamesChallan[colNo], "Specify only Number"));
					}
					colNo++;
					inputValue = Convert.ToString(challanTable.Rows[_chalLanRow][colNo]).Trim();
					if (challanTable.Rows[_chalLanRow][colNo].GetType().ToString().ToUpper() == "SYSTEM.DOUBLE")
					{
						inputValue = DateTime.FromOADate(Common.ConvertToDouble(inputValue)).ToString("dd/MM/yyyy");
					}

					if (ValidateDate(inputValue))
					{
						if (ValidateDate(inputValue, true,true))
						{
							challan.ChallanPaidDate = Common.ConvertToDateTime(inputValue);
							challan.LastChallanPaidDate = Common.ConvertToDateTime(inputValue);
						}
						else
						{
							hasError = true;
							chalanErrorList.Add(CreateError(_chalLanRow + headerRow, colNo, columnNamesChallan[colNo], "Bank/TransferVoucher Date should be in current financial year"));
						}
					}
					else
					{
						hasError = true;
						chalanErrorList.Add(CreateError(_chalLanRow + headerRow, colNo, columnNamesChallan[colNo], "Specify Valid Date"));
					}
					colNo++;
					challan.ChequeNumber = "";
					challan.ChequeDate = Common.DefaultDate;
					challan.ChequeDrawnOn = "";
				}
				inputValue = Convert.ToString(challanTable.Rows[_chalLanRow][colNo]).Trim();
				// Transfer voucher is detected here from the mode text in ModeOfPaymentExport, not
				// from the enum used to choose the branches above.
				bool isTransferVoucher = challan.ModeOfPaymentExport == "Transfer Voucher";

				// For FinYear 2009 a transfer voucher must leave the branch-code cell blank. A
				// blank cell for a 2009 voucher matches neither branch, and nothing is stored.
				if (inputValue.Length > 0 && isTransferVoucher && currentFinyear == 2009)
				{
					chalanErrorList.Add(CreateError(_chalLanRow + headerRow, colNo, columnNamesChallan[colNo], "Bank Branch Code should not be specified for Transfer Voucher for Financial year 2009-10"));
				}
                else if ((currentFinyear == 2009 && isTransferVoucher == false) ||
                    currentFinyear > 2009)
				{
					
					// After FinYear 2009, or for non-voucher modes in 2009, the cell must have
					// exactly 7 characters. A transfer voucher stores it as TVReceiptNo with
					// BankID -1, while other modes look it up as a BankCode.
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
                                chalanErrorList.Add(CreateError(_chalLanRow + headerRow, colNo, columnNamesChallan[colNo], "Specify valid receipt number"));
                            }
                        } 
                        else
                        {
                            var bankIndex = allBanks.FindIndex(item => item.BankCode == inputValue);
                            if (bankIndex != -1)
                            {
                                challan.BankID = allBanks[bankIndex].BankId;
                                challan.LastBankID = allBanks[bankIndex].BankId;
                                challan.TVReceiptNo = "";
                            }
                            else
                            {
                                hasError = true;
                                chalanErrorList.Add(CreateError(_chalLanRow + headerRow, colNo, columnNamesChallan[colNo], "Bank does not exists with the entered BankBSR Code"));
                            }
                        }
					}
					else
					{
						hasError = true;
                        chalanErrorList.Add(CreateError(_chalLanRow + headerRow, colNo, columnNamesChallan[colNo], (isTransferVoucher ? "Transfer Voucher Receipt No. " : "Bank Branch Code ") + "Should be 7 characters "));
					}
				}
				colNo++;
				// ChallanID -1 marks the challan as new. Branch, form and quarter come from the
				// session and the drop-downs, not from the sheet.
				challan.ChallanID = -1;
				challan.IsNillChallan = "Y";
				challan.BranchID = SessionHelper.Current.SelectedBranchID;
				challan.FormType = (FormType)Convert.ToInt32(cmbForm.SelectedItem.Value);
				challan.Quarter = (Quarter)Convert.ToInt32(cmbQuarter.SelectedItem.Value);
				challan.DateOfDebit = Common.DefaultDate;
				challan.TransactionReferenceNumber = "";
				// A row is kept only while no error has been seen on any earlier row or cell. A
				// repeated serial number replaces the earlier challan in place, so two rows with
				// serial 5 leave one challan holding the second row's values.
				if (hasError == false)
				{
					int _challanIndex = newChallanList.FindIndex(item => item.ChallanSerialNo == challan.ChallanSerialNo);
					if (_challanIndex == -1)
						newChallanList.Add(challan);
					else
					{ newChallanList[_challanIndex] = challan; }
				}
			}

			// After any challan error, the result gets an empty challan list, newChallanList
			// becomes null, and the deduction sheet is not parsed.
			if (hasError)
			{
				form24Import.ChallansForm24 = new List<Challan>();
				newChallanList = null;
			}
			else
			{
				form24Import.ChallansForm24 = newChallanList;
			}


			if (hasError == false)
			{
				// Part-payment deduction serials are loaded only when records are not being
				// deleted. When they are being deleted, partPaymentIDs stays null and the
				// part-payment check below is skipped.
				if (!chkDeleteRecords.Checked)
				{
					partPaymentIDs = new List<Int32>();
					partPaymentIDs = new ImportExportFacade().GetPartPaymentID(SessionHelper.Current.SelectedBranchID,
							Convert.ToInt32(cmbForm.SelectedItem.Value),
							Convert.ToInt32(cmbQuarter.SelectedItem.Value));
				}
				_deductionrow = 2;
				colNo = 0;
				// Deduction rows run from index 2 while either of the first two cells, the
				// deduction serial or the employee serial, is non-blank.
				for (; _deductionrow < deductionTable.Rows.Count && (Convert.ToString(deductionTable.Rows[_deductionrow][0]).Trim() != "" || Convert.ToString(deductionTable.Rows[_deductionrow][1]).Trim() != ""); _deductionrow++)
				{	
					// These defaults keep optional fields filled: empty strings for title,
					// address, contact and certificate, 0 for amounts and cess, and Male for
					// gender. ChallanSerialNo -1 means the row is not linked to any challan.
					DeductionForm24 deductionForm24 = new DeductionForm24();
					colNo = 0;

					deductionForm24.EntryType = 3;
					// RowNo stores the table index of the row, which is 2 for the first data row.
					deductionForm24.RowNo = _deductionrow;
					deductionForm24.TitleExport = "";
					deductionForm24.Gender = Gender.Male;
					deductionForm24.SeniorCitizen = 0;
					deductionForm24.FlatDoorBlockNo = "";
					deductionForm24.NameOfBuilding = "";
					deductionForm24.StreetRoadName = "";
					deductionForm24.Area = "";
					deductionForm24.City = "";
					deductionForm24.Pincode = "";
					deductionForm24.Phone = "";
					deductionForm24.Email = "";
					deductionForm24.IncomeTaxAmount = 0;
					deductionForm24.CessRate = 0;
					deductionForm24.CessAmount = 0;
					deductionForm24.Surcharge = 0;
					deductionForm24.TaxDeductedDate = Common.ConvertToDateTime(null);
					deductionForm24.NonDeductionReasonExport = "";
					deductionForm24.CertNo = "";
					deductionForm24.ChallanSerialNo = -1;
					inputValue = Convert.ToString(deductionTable.Rows[_deductionrow][colNo]).Trim();
					if (ValidateNumber(inputValue))
					{
						deductionForm24.DeductionSerialNo = Convert.ToInt32(inputValue);
					}
					else
					{
						hasError = true;
						deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], "Specify only numbers and must be greater than 0"));
					}
					colNo++;
					inputValue = Convert.ToString(deductionTable.Rows[_deductionrow][colNo]).Trim();
					if (ValidateNumber(inputValue))
					{
						deductionForm24.EmployeeSerialNO = Convert.ToInt32(inputValue);
					}
					else
					{
						hasError = true;
						deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], "Specify only numbers and must be greater than 0"));
					}
					colNo++;
					// The reference number cell exists only for IsKB, matching the header list.
					// When it is non-blank it must pass ValidateLength with limit 20 and
					// ValidateDelimiter before it is stored as CustID.
					if (IsKB)
					{
						inputValue = Convert.ToString(deductionTable.Rows[_deductionrow][colNo]).Trim();
                        if (!string.IsNullOrEmpty(inputValue))
                        {
                            string errMsg;
                            if(!ValidateLength(inputValue, 20, true, out errMsg))
                            {
                                hasError = true;
                                deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], errMsg));
                            }
                            else if (ValidateDelimiter(inputValue))
                            {
                                deductionForm24.CustID = inputValue;
                            }                          
                            else
                            {
                                hasError = true;
                                deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], "Specify valid Reference No./Customer ID."));
                            }
                        }
                        else
                        {
                            deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], "Specify Reference No./Customer ID."));
                        }
						colNo++;
					}
					inputValue = Convert.ToString(deductionTable.Rows[_deductionrow][colNo]).Trim();
					if (inputValue.Length > 0)
					{
						deductionForm24.TitleExport = inputValue;
					}
					colNo++;
					inputValue = Convert.ToString(deductionTable.Rows[_deductionrow][colNo]).Trim();
					string tmpMsg;
					// The name must pass ValidateLength with limit 75 and flag true, then
					// ValidateDelimiter. The out message from ValidateLength is reported when the
					// length check fails.
					if (ValidateLength(inputValue, 75, true, out tmpMsg))
					{
						if (ValidateDelimiter(inputValue))
						{
                            deductionForm24.EmployeeName = inputValue;
						}
						else
						{
							hasError = true;
							deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], "Specify valid Name."));
						}
					}
					else
					{
						hasError = true;
						deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], tmpMsg));
					}
					colNo++;
					inputValue = Convert.ToString(deductionTable.Rows[_deductionrow][colNo]).Trim();
						// The three placeholder texts skip PAN validation and receive a
						// PANREFERENCE. Any other text goes to ValidatePAN, which returns an empty
						// string when the PAN is accepted and the message to show otherwise.
						if (inputValue == "PANAPPLIED" || inputValue == "PANINVALID" || inputValue == "PANNOTAVBL")
						{
							deductionForm24.PAN = inputValue;
							deductionForm24.PANREFERENCE = GetMaxPanReference(maxPanRef);
						}
						else
						{
							strColName = ValidatePAN(inputValue);
							if (strColName.Length == 0)
							{
								deductionForm24.PAN = inputValue;
								deductionForm24.PANREFERENCE = "";
							}
							else
							{
								hasError = true;
								deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], strColName));
							}
						}

					colNo++;
					inputValue = Convert.ToString(deductionTable.Rows[_deductionrow][colNo]).Trim();
					// Designation goes through ValidateLength with limit 20 and flag false, then
					// must pass ValidateAlphaNumeric.
					if (ValidateLength(inputValue, 20, false, out tmpMsg))
					{
						if (ValidateAlphaNumeric(inputValue))
						{
							deductionForm24.Designation = inputValue;
						}
						else
						{
							hasError = true;
							deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], "Specify valid Designation"));
						}
					}
					else
					{
						hasError = true;
						deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], tmpMsg));
					}
					colNo++;
					inputValue = Convert.ToString(deductionTable.Rows[_deductionrow][colNo]).Trim();
					if (inputValue.Length > 0)
					{
						deductionForm24.GenderExport = inputValue;
					}
					colNo++;
                    inputValue = Convert.ToString(deductionTable.Rows[_deductionrow][colNo]).Trim();
                    if (inputValue.Length > 0)
                    {
                        // Very Senior Citizen is refused for FinYear before 2011. Any other
                        // non-blank text, including that value in later years, is stored in
                        // SeniorCitizenExport.
                        if (currentFinyear < 2011 & inputValue == "Very Senior Citizen")
                        {
                            hasError = true;
                            deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], "Very Senior Citizen Option is Not Applicable for this Fin Year"));
                        }
                        else
                        {
                            deductionForm24.SeniorCitizenExport = inputValue;
                        }
                    }
					colNo++;

					inputValue = Convert.ToString(deductionTable.Rows[_deductionrow][colNo]).Trim();
					if (deductionTable.Rows[_deductionrow][colNo].GetType().ToString().ToUpper() == "SYSTEM.DOUBLE")
					{
						inputValue = DateTime.FromOADate(Common.ConvertToDouble(inputValue)).ToString("dd/MM/yyyy");
					}

					// EmploymentFrom is mandatory. A blank cell is reported against fixed column 9
					// and ColumnNames[9] of Form24ColumnList, not against colNo + 1.
					if (inputValue.Length > 0)
					{
						if (ValidateDate(inputValue))
						{
							deductionForm24.EmploymentFrom = Common.ConvertToDateTime(inputValue);
						}
						else
						{
							hasError = true;
							deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], "Specify valid date"));
						}
					}
					else
					{
						hasError = true;
						deductionErrorlist.Add(CreateError(_deductionrow + headerRow, 9, Form24ColumnList.ColumnNames[9], "Specify date"));
					}
					colNo++;

					inputValue = Convert.ToString(deductionTable.Rows[_deductionrow][colNo]).Trim();
					if (deductionTable.Rows[_deductionrow][colNo].GetType().ToString().ToUpper() == "SYSTEM.DOUBLE")
					{
						inputValue = DateTime.FromOADate(Common.ConvertToDouble(inputValue)).ToString("dd/MM/yyyy");
					}

					// EmploymentTo is mandatory and must pass three checks in order: format,
					// ValidateDate(text, true), and then come after EmploymentFrom. A failure of
					// the second check is reported with the range 01/04 of hdnFinYear N through
					// 31/03 of N + 1.
					if (inputValue.Length > 0)
					{
						if (ValidateDate(inputValue))
						{
							if (ValidateDate(inputValue, true))
							{
								if (ValidateDate(deductionForm24.EmploymentFrom.ToString(), inputValue))
								{
									deductionForm24.EmploymentTo = Common.ConvertToDateTime(inputValue);
								}
								else
								{
									hasError = true;
									deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], "To date should be greater than from date"));
								}
							}
							else
							{
                                hasError = true;
                                deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], "To date should be in current Financial Year i.e 01/04/" + hdnFinYear.Value + " to 31/03/" + Convert.ToString(Common.ConvertToInt(hdnFinYear.Value) + 1)));
							}
						}
						else
						{
							hasError = true;
							deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], "Specify valid date"));
						}
					}
					else
					{
						hasError = true;
						deductionErrorlist.Add(CreateError(_deductionrow + headerRow, 10, Form24ColumnList.ColumnNames[10], "Specify date"));
					}
					colNo++;
					inputValue = Convert.ToString(deductionTable.Rows[_deductionrow][colNo]).Trim();
					
						// Address lines are optional. A non-blank value must pass
						// ValidateDelimiter, or the '^' message is shown, and then ValidateLength
						// with limit 25, whose out message is empty on success.
						string errormsg = "";
						if (inputValue.Length > 0)
						{
							if (ValidateDelimiter(inputValue))
							{
								ValidateLength(inputValue, 25, false, out  errormsg);
								if (errormsg.Trim().Length == 0)

									deductionForm24.FlatDoorBlockNo = inputValue;
								else
								{
									hasError = true;
									deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], errormsg));
								}
							}
							else
							{
								hasError = true;
								deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], "Character '^' not allowed."));
							}
						}
					colNo++;
					inputValue = Convert.ToString(deductionTable.Rows[_deductionrow][colNo]).Trim();
						errormsg = "";
						if (inputValue.Length > 0)
						{
							if (ValidateDelimiter(inputValue))
							{
								ValidateLength(inputValue, 25, false, out errormsg);

								if (errormsg.Trim().Length == 0)
									deductionForm24.NameOfBuilding = inputValue;
								else
								{
									hasError = true;
									deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], errormsg));
								}
							}
							else
							{
								hasError = true;
								deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], "Character '^' not allowed."));
							}

						}
					colNo++;
					inputValue = Convert.ToString(deductionTable.Rows[_deductionrow][colNo]).Trim();
                        errormsg = "";
						if (inputValue.Length > 0)
						{
							if (ValidateDelimiter(inputValue))
							{
								ValidateLength(inputValue, 25, false, out errormsg);
								if (errormsg.Trim().Length == 0)
									deductionForm24.StreetRoadName = inputValue;
								else
								{
									hasError = true;
									// The street errors are reported against fixed column 13 of
									// Form24ColumnList. The area errors below use fixed column 14.
									deductionErrorlist.Add(CreateError(_deductionrow + headerRow, 13, Form24ColumnList.ColumnNames[13], errormsg));
								}
							}
							else
							{
								hasError = true;
								deductionErrorlist.Add(CreateError(_deductionrow + headerRow, 13, Form24ColumnList.ColumnNames[13], "Character '^' not allowed."));
							}
						
					}
					errormsg = "";
					colNo++;
					inputValue = Convert.ToString(deductionTable.Rows[_deductionrow][colNo]).Trim();
						if (inputValue.Length > 0)
						{
							if (ValidateDelimiter(inputValue))
							{
								ValidateLength(inputValue, 25, false, out errormsg);
								if (errormsg.Trim().Length == 0)
									deductionForm24.Area = inputValue;
								else
								{
									hasError = true;
									deductionErrorlist.Add(CreateError(_deductionrow + headerRow, 14, Form24ColumnList.ColumnNames[14], errormsg));
								}
							}
							else
							{
								hasError = true;
								deductionErrorlist.Add(CreateError(_deductionrow + headerRow, 14, Form24ColumnList.ColumnNames[14], "Character '^' not allowed."));
							}

						}
					colNo++;
					inputValue = Convert.ToString(deductionTable.Rows[_deductionrow][colNo]).Trim();
						// City is checked with ValidateAlphaNumeric instead of ValidateDelimiter,
						// then limited to 25 characters like the other address lines.
						if (inputValue.Length > 0)
						{
							if (ValidateAlphaNumeric(inputValue))
							{
								ValidateLength(inputValue, 25, false, out errormsg);
								if (errormsg.Trim().Length == 0)
									deductionForm24.City = inputValue;
								else
								{
									hasError = true;
									deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], errormsg));
								}
							}
							else
							{
								hasError = true;
								deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], "Specify Only alphanumeric characters"));
							}
						}
					
					colNo++;
					inputValue = Convert.ToString(deductionTable.Rows[_deductionrow][colNo]).Trim();
					// State is mandatory and must equal a name in the states dictionary exactly,
					// including case, for StateID to be set.
					if (inputValue.Length > 0)
					{
						deductionForm24.StateName = inputValue;
						int _stateID;
						if (states.TryGetValue(deductionForm24.StateName, out _stateID))
						{
							deductionForm24.StateID = _stateID;
						}
						else
						{
							hasError = true;
							deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], "Select State from list"));
						}
					}
					else
					{
						hasError = true;
						deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], "Specify State from list"));
					}
					colNo++;
					inputValue = Convert.ToString(deductionTable.Rows[_deductionrow][colNo]).Trim();
						// Pincode is optional. When given, it must be numeric, pass ValidateLength
						// with limit 7 and then have exactly 6 digits, so '56001' fails.
						if (inputValue.Length > 0)
						{
							if (ValidateNumber(inputValue))
							{
								if (ValidateLength(inputValue, 7, false, out tmpMsg))
								{
									if (inputValue.Length == 6)
									{
										deductionForm24.Pincode = inputValue;
									}
									else
									{
										hasError = true;
										deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], "Pincode should have 6 digits"));
									}
								}
								else
								{
									hasError = true;
									deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], tmpMsg));
								}
							}
							else
							{
								hasError = true;
								deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], "Specify Only Numbers"));
							}
						}
					colNo++;
					inputValue = Convert.ToString(deductionTable.Rows[_deductionrow][colNo]).Trim();
						// Phone is optional. A non-blank value must pass ValidatePhoneNumber and
						// then ValidateLength with limit 11.
						if (inputValue.Length > 0)
						{
							if (ValidatePhoneNumber(inputValue))
							{
								if (ValidateLength(inputValue, 11, false, out tmpMsg))
								{
									deductionForm24.Phone = inputValue;
								}
								else
								{
									hasError = true;
									deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], tmpMsg));
								}
							}
							else
							{
								hasError = true;
								deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], "Specify Only Numbers"));
							}
						}
					
					colNo++;
					inputValue = Convert.ToString(deductionTable.Rows[_deductionrow][colNo]).Trim();
					if (inputValue.Length > 0)
					{
						if (ValidateEmail(inputValue))
						{
							deductionForm24.Email = inputValue;
						}
						else
						{
							hasError = true;
							deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], "Specify Valid Email"));
						}
					}
					colNo++;
					inputValue = Convert.ToString(deductionTable.Rows[_deductionrow][colNo]).Trim();
					// The deduction section uses the same lookup and the same 92A/92B status rule
					// as the challan sheet.
					if (inputValue.Length > 0)
					{

						deductionForm24.SectionName = inputValue;
						int _sectionIndex = 0;
						_sectionIndex = taxSections.FindIndex(item => String.Concat(item.SectionName.ToUpper(), "-", item.TaxName) == inputValue.ToUpper());
						if (_sectionIndex > -1)
						{
							int deductionSectionID = taxSections[taxSections.FindIndex(item => String.Concat(item.SectionName.ToUpper(), "-", item.TaxName) == inputValue.ToUpper())].SectionId;
							if (Allow92A92B == false)
							{
								if (deductionSectionID != statusID)
								{
									hasError = true;
									string sName = statusID == 1 ? "92B" : "92A";
									deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], "Since Allow92A92B is false in default Settings." 
																						+ "You cannot import Deduction or Challan with Section " + sName));
								}
								else
								{
									deductionForm24.SectionID = deductionSectionID;
								}
							}
							else
							{
								deductionForm24.SectionID = deductionSectionID;
							}
						}
						else
						{
							hasError = true;
							deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], "Section is not valid"));
						}
						var challanIndex = linkedChallans.FindIndex(item => item.ChallanSerialNo == deductionForm24.ChallanSerialNo);
            if (challanIndex != -1)
            {
              if (deductionForm24.SectionID != linkedChallans[challanIndex].SectionID)
              {
                hasError = true;
                deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], "Challan is already linked with section" + linkedChallans[challanIndex].SectionName + "; Section can not be updated"));
              }
            }
						
					}
					else
					{
						hasError = true;
						deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], "Specify Section"));
					}
					colNo++;
					inputValue = Convert.ToString(deductionTable.Rows[_deductionrow][colNo]).Trim();
					// Amount of payment is mandatory and must pass ValidateDecimalHundredCroreNo,
					// which is reported as needing to be under 100 crores.
					if (inputValue.Length > 0)
					{
						if (ValidateDecimalHundredCroreNo(inputValue))
						{
						deductionForm24.AmountOfPayment = Convert.ToDouble(inputValue);
						}
						else
						{
						hasError = true;
						deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], "Amount of Payment should be less than 100 Crores"));
						}
					}
					else
					{
						hasError = true;
						deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], "Specify Amount of payment "));
					}
					colNo++;
					inputValue = Convert.ToString(deductionTable.Rows[_deductionrow][colNo]).Trim();
					if (deductionTable.Rows[_deductionrow][colNo].GetType().ToString().ToUpper() == "SYSTEM.DOUBLE")
					{
						inputValue = DateTime.FromOADate(Common.ConvertToDouble(inputValue)).ToString("dd/MM/yyyy");
					}

					// The paid or credited date must pass the format check and ValidateDate(text,
					// true). The date is then accepted only when ValidateCreditedDateQuarter
					// returns false.
					if (inputValue.Length > 0)
					{
						if (ValidateDate(inputValue))
						{
							if (ValidateDate(inputValue, true))
							{
								if (!ValidateCreditedDateQuarter(inputValue))
								{
									deductionForm24.AmountPaidCreditedDate = Common.ConvertToDateTime(inputValue);
								}
								else
								{
									hasError = true;
									deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], "Date should not be greater than that of current quarter"));
								}
							}
							else
							{
								hasError = true;
								deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], "Date should be in current financial year"));
							}
						}
						else
						{
							deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], "Specify Valid Date"));
						}
					}
					else
					{
						deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], "Specify Amount Paid/Credited Date "));
					}
					colNo++;
					inputValue = Convert.ToString(deductionTable.Rows[_deductionrow][colNo]).Trim();
						if (inputValue.Length > 0)
						{
							if (ValidateDecimalNumber(inputValue))
							{
								deductionForm24.IncomeTaxAmount = Convert.ToDouble(inputValue);
							}
							else
							{
								hasError = true;
								deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], "Specify Valid Amount"));
							}
						}
					colNo++;
					inputValue = Convert.ToString(deductionTable.Rows[_deductionrow][colNo]).Trim();
						// Cess rate must be below 100, so 100 itself is rejected with the 'more
						// than or equal to 100' message.
						if (inputValue.Length > 0)
						{
							double _cessRate = 0;
							if (ValidateDecimalNumber(inputValue))
							{
								_cessRate = Convert.ToDouble(inputValue);
								if (_cessRate < 100)
								{
									deductionForm24.CessRate = Convert.ToDouble(inputValue);
								}
								else
								{
									hasError = true;
									deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], "Cess Rate cannot be more than or equal to 100"));
								}
							}
							else
							{
								deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], "Specify Valid Amount"));
							}
						}
					colNo++;
					inputValue = Convert.ToString(deductionTable.Rows[_deductionrow][colNo]).Trim();
						if (inputValue.Length > 0)
						{
							if (ValidateDecimalNumber(inputValue))
							{
								deductionForm24.CessAmount = Convert.ToDouble(inputValue);
							}
							else
							{
								hasError = true;
								deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], "Specify Valid Amount"));
							}
						}
					colNo++;
					inputValue = Convert.ToString(deductionTable.Rows[_deductionrow][colNo]).Trim();
					// A tax-deducted date is allowed only when income tax + surcharge + cess is
					// non-zero, and it is accepted only when ValidateTaxDedDateQuarter returns
					// false. A blank date with a positive total is an error, for example income
					// tax 500 with no date.
					if (inputValue.Length > 0)
					{
						if (deductionTable.Rows[_deductionrow][colNo].GetType().ToString().ToUpper() == "SYSTEM.DOUBLE")
						{
							inputValue = DateTime.FromOADate(Common.ConvertToDouble(inputValue)).ToString("dd/MM/yyyy");
						}

						if (deductionForm24.IncomeTaxAmount + deductionForm24.Surcharge + deductionForm24.CessAmount != 0)
						{
							if (ValidateDate(inputValue))
							{
								if (!ValidateTaxDedDateQuarter(inputValue))
								{
									deductionForm24.TaxDeductedDate = Common.ConvertToDateTime(inputValue);
								}
								else
								{
									hasError = true;
									deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], "Date of deduction should not be that of previous quarter"));
								}
							}
							else
							{
								hasError = true;
								deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], "Specify Valid Date"));
							}
						}
						else
						{
							hasError = true;
							deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], "Taxdeducted Amount is zero.So,no need to specify taxdeducted date."));
						}
					}
					else if (deductionForm24.IncomeTaxAmount + deductionForm24.CessAmount + deductionForm24.Surcharge > 0)
					{
						hasError = true;
						deductionErrorlist.Add(CreateError(_deductionrow + headerRow, 26, Form24ColumnList.ColumnNames[26], "TaxDeducted amount is entered; TaxDeducted date is mandatory"));
					}
					colNo++;

					inputValue = Convert.ToString(deductionTable.Rows[_deductionrow][colNo]).Trim();
					// The OtherReason text is refused for FinYear '2009'. In other years it needs
					// a non-zero deducted total. Any other reason text is stored without further
					// checks.
					if (inputValue.Length > 0)
					{
						if (inputValue.Equals(EnumToHumanReadable.StringFor(NonDeductionReasonForForm24.OtherReason)) && (SessionHelper.Current.FinYear.Equals("2009")))
						{
							hasError = true;
							deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], inputValue + " is not applicable for finacial year 2009-10"));
						}
						else if (inputValue.Equals(EnumToHumanReadable.StringFor(NonDeductionReasonForForm24.OtherReason)) == false)
						{
							deductionForm24.NonDeductionReasonExport = inputValue;
						}
						else if ((deductionForm24.IncomeTaxAmount + deductionForm24.Surcharge + deductionForm24.CessAmount) == 0)
						{
							hasError = true;
							deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], "For selected NonDeduction Reason TotalDeducted amount should be greater than 0"));
						}
						else
						{
							deductionForm24.NonDeductionReasonExport = inputValue;
						}
					}
					colNo++;
					// Certificate number exists only after FinYear 2012 and is stored upper-cased.
					// It is mandatory when NonDeductionReason is NoPermanentAcno or
					// ContractSection194C.
					if (Common.ConvertToInt(SessionHelper.Current.FinYear) > 2012)
					{
						inputValue = Convert.ToString(deductionTable.Rows[_deductionrow][colNo]).Trim();
						if (inputValue.Length > 0)
						{
							if (ValidateCertificateNo(inputValue))
							{
								deductionForm24.CertNo = inputValue.ToUpper();
							}
							else
							{
								hasError = true;
								deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], "Specify valid certificate number.(Ex: 1234AA123A)"));
							}
						}
						else if (deductionForm24.NonDeductionReason == NonDeductionReasonForForm24.NoPermanentAcno
							|| deductionForm24.NonDeductionReason == NonDeductionReasonForForm24.ContractSection194C)
						{
							hasError = true;
							deductionErrorlist.Add(CreateError(_deductionrow + headerRow, colNo + 1, columnNames[colNo], "For selected NonDeduction Reason Certificate No is mandatory."));
						}
						colNo++;
					}
					// A blank cell or '0' leaves ChallanSerialNo at -1, which means unlinked.
					// Otherwise the number must name a challan read from the challan sheet in this
					// run that has the same section ID as the deduction.
					inputValue = Convert.ToString(deductionTable.Rows[_deductionrow][colNo]).Trim();
						if (inputValue.Length > 0 && inputValue != "0" && (deductionForm24.IncomeTaxAmount + deductionForm24.Surcharge + deductionForm24.CessAmount) >= 0)
						{
							if (ValidateNumber(inputValue))
							{
								if (form24Import.ChallansForm24.Count > 0)
								{
									int challanIndex = form24Import.ChallansForm24.FindIndex(item => item.ChallanSerialNo == Convert.ToInt32(inputValue));
									if (challanIndex != -1)
									{
										if (deductionForm24.SectionID == form24Import.ChallansForm24[challanIndex].SectionID)
										{
											deductionForm24.ChallanSerialNo = Convert.ToInt32(inputValue);
										}
										else
										{
											hasError = true;
											deductionErrorlist.Add(CreateError(_deductionrow + headerRow, 20, Form24ColumnList.ColumnNames[20], "Section should be same for both deduction and challan"));
										}
									}
									else
									{
										hasError = true;
										deductionErrorlist.Add(CreateError(_deductionrow + headerRow, 29, Form24ColumnList.ColumnNames[29], "Challan Serial No doesnt Exists"));
									}
								}
								else
								{
									hasError = true;
									deductionErrorlist.Add(CreateError(_deductionrow + headerRow, 29, Form24ColumnList.ColumnNames[29], "Challan Serial No doesnt Exists"));
								}
							}
							else
							{
								hasError = true;
								deductionErrorlist.Add(CreateError(_deductionrow + headerRow, (29 + custIDColumnOffset), Form24ColumnList.ColumnNames[29], "Specify only Number"));
							}
						}
					
					// Cess rate and cess amount must be given together. Rate 4 with amount 0, or
					// amount 50 with rate 0, is an error.
					if ((deductionForm24.CessRate > 0) || (deductionForm24.CessAmount > 0))
					{
						if (deductionForm24.CessRate == 0)
						{
							hasError = true;
							deductionErrorlist.Add(CreateError(_deductionrow + headerRow, 24 + custIDColumnOffset, Form24ColumnList.ColumnNames[24], "Cess Amount is specified;Cess Rate should be specified"));
						}
						if (deductionForm24.CessAmount == 0)
						{
							hasError = true;
							deductionErrorlist.Add(CreateError(_deductionrow + headerRow, 25, Form24ColumnList.ColumnNames[25], "Cess Rate is specified;Cess Amount should be specified"));
						}
					}
					// Branch, quarter and form come from the session and the drop-downs, as they
					// do for challans.
					deductionForm24.BranchID = SessionHelper.Current.SelectedBranchID;
					deductionForm24.Quarter = Convert.ToInt32(cmbQuarter.SelectedItem.Value);
					deductionForm24.FormID = Convert.ToInt32(cmbForm.SelectedItem.Value);
					deductionForm24.Mode = "O";
					if (!chkDeleteRecords.Checked)
					{	
						// isPPExist is set for each deduction whose serial has a part payment. Such a
						// row goes to the part-payment list instead of deductionList.
						if (partPaymentIDs.Count > 0)
							isPPExist = partPaymentIDs.Exists(item => item == deductionForm24.DeductionSerialNo);
					}

					// Putting a row on the part-payment list does not set hasError. A repeated
					// deduction serial replaces the earlier entry in place, so the last row with
					// that serial is the one kept.
					if (hasError == false)
					{
						if (isPPExist == false)
						{
							int _deductionIndex = deductionList.FindIndex(item => item.DeductionSerialNo == deductionForm24.DeductionSerialNo);
							if (_deductionIndex == -1)
								deductionList.Add(deductionForm24);
							else
							{ deductionList[_deductionIndex] = deductionForm24; }
						}
						else
						{
							listOfPartPaymentErrors.Add(CreateError(_deductionrow + headerRow, 1, columnNames[0], "Deduction consists of partpayment;So,deduction is not imported"));
						}

					}

				}
				// Any deduction error leaves the result with an empty deduction list and sets
				// deductionList to null.
				if (hasError)
				{
					form24Import.DeductionsForm24 = new List<DeductionForm24>();
					deductionList = null;
				}
				else
				{
					form24Import.DeductionsForm24 = deductionList;
				}
			}
		// Any entry in either error list ends the import, including entries added without setting
		// hasError. Both lists become tables named DeductionErrorList and ChallanErrorList in one
		// DataSet for GenerateErrorFile.
		if ((chalanErrorList.Count > 0) || (deductionErrorlist.Count > 0))
		{
			// ListConvertor is given the list's element type, read from the generic argument of
			// List<ErrorList>, to build the table columns.
			DataSet _dsDeduction = ListConvertor.ConvertToDataSet(deductionErrorlist.GetType().GetGenericArguments()[0], deductionErrorlist);
			DataSet _dsChallan = ListConvertor.ConvertToDataSet(chalanErrorList.GetType().GetGenericArguments()[0], chalanErrorList);
			DataSet _ds = new DataSet();
			DataTable deductionErrorListTable = _dsDeduction.Tables[0].Copy();
			DataTable chalanErrorListTable = _dsChallan.Tables[0].Copy();
			deductionErrorListTable.TableName = "DeductionErrorList";
			chalanErrorListTable.TableName = "ChallanErrorList";
			_ds.Tables.Add(deductionErrorListTable);
			_ds.Tables.Add(chalanErrorListTable);
			GenerateErrorFile(_ds, filepath);
			errorMessage = "Invalid data found in uploaded file";
			return false;
		}
		if (form24Import.DeductionsForm24.Count > 0)
		{
			// ValidateDuplicateRecords runs only over the accepted deductions. When it returns
			// entries, only those entries go to the error file.
			deductionErrorlist = ValidateDuplicateRecords(form24Import.DeductionsForm24);
			if (deductionErrorlist.Count > 0)
			{
			 DataSet _ds = ListConvertor.ConvertToDataSet(deductionErrorlist.GetType().GetGenericArguments()[0], deductionErrorlist);
			 _ds.Tables[0].TableName = "DeductionErrorList";
			 GenerateErrorFile(_ds, filepath);
			 errorMessage = "Invalid data found in uploaded file";
			 return false;
			}
		}
		else if (form24Import.DeductionsForm24.Count == 0)
		{
			// When no deduction was accepted and isPPExist holds from the last row checked, the
			// import reports that nothing is available. With no deductions and no part payment,
			// the challans alone can still be imported.
			if (isPPExist)
			{
				errorMessage = "Records are not available to import";
				return false;
			}
		}
		// _chalLanRow is reused as a report row counter. It starts at 2 and is incremented before
		// each use, so the first challan is reported as row 3, matching the row numbers used
		// during parsing.
		_chalLanRow = 2;
		foreach (var challan in newChallanList)
		{
			_chalLanRow++;
			var deductions = deductionList.FindAll(e => e.ChallanSerialNo == challan.ChallanSerialNo);
			if (deductions.Count > 0)
			{
				// With the RequiresApprovalForBulkEntry license control for the session's
				// financial year, only the challan total is compared with the linked deductions'
				// income tax + surcharge + cess. Otherwise each component is compared with its own
				// sum, so challan income tax 1000 against linked 600 and 500 fails.
				if (ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.RequiresApprovalForBulkEntry])
				{
					if (challan.TotalChallanAmount <
					deductions.Select(ded => ded.IncomeTaxAmount).Sum() + deductions.Select(ded => ded.Surcharge).Sum()
					+ deductions.Select(ded => ded.CessAmount).Sum())
					{
						chalanErrorList.Add(CreateError(_chalLanRow, 2, Form24ColumnList.ChallanColumnNames[2], "Specified Challan Total Amount is less than Sum of Deductions Total amount linked "));
					}
				}
				else
				{
					if (challan.IncomeTax <
					deductions.Select(ded => ded.IncomeTaxAmount).Sum())
					{
						chalanErrorList.Add(CreateError(_chalLanRow, 2, Form24ColumnList.ChallanColumnNames[2], "Specified Income Tax Amount is less than Sum of Deductions Income Tax amount linked "));
					}
					if (challan.Surcharge <
						deductions.Select(ded => ded.Surcharge).Sum())
					{
						chalanErrorList.Add(CreateError(_chalLanRow, 4, Form24ColumnList.ChallanColumnNames[4], "Specified Surcharge  Amount is less than Sum of Deductions Surcharge linked "));
					} 
					if (challan.EducationCess <
						deductions.Select(ded => ded.CessAmount).Sum())
					{
						chalanErrorList.Add(CreateError(_chalLanRow, 5, Form24ColumnList.ChallanColumnNames[5], "Specified Cess Amount  is less than Sum of Deductions Cess amount linked "));
					}
				} 
					
			}
		}
		// Amount mismatches go to a challan-only error file. With no mismatches, errorMessage is
		// cleared and the import succeeds.
		if (chalanErrorList.Count > 0)
		{
			DataSet _dsChallan = ListConvertor.ConvertToDataSet(chalanErrorList.GetType().GetGenericArguments()[0], chalanErrorList);
			_dsChallan.Tables[0].TableName = "ChallanErrorList";
			GenerateErrorFile(_dsChallan, filepath);
			errorMessage = "Invalid data found in uploaded file";
			return false;
		}
		else
		{
			errorMessage = "";
			return true;
		}
	} 
    #endregion
}
