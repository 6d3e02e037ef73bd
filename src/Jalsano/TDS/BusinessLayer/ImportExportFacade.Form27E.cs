using System;
using System.Collections.Generic;
using System.Linq;
using Jalsano.Framework;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.DataLayer.DataObjects;
using Mono.Data.Sqlite;

namespace Jalsano.TDS.BusinessLayer
{
    public partial class ImportExportFacade
    {
        #region Form 27EQ

        /// <summary>
        /// Saves a Form 27EQ workbook's challans, collectees and collections for its branch, form and
        /// quarter, in the tables and column layouts the other forms' imports write (option1 and
        /// option2 are true at the only call site). With deleteExistingRecords the branch's
        /// collections and challans of the form and quarter are deleted first. A challan or
        /// collection whose serial number is stored is updated, the others inserted; each collection
        /// is then linked to the challan its row names. A collectee is matched to a stored one by
        /// customer ID when useCustomID is set and the row has one, else by name and PAN (case
        /// ignored); an unmatched collectee is inserted with its serial number.
        /// </summary>
        /// <returns>True when all is saved; false when anything failed, and then nothing of the workbook is saved (a deletion asked for stays done)</returns>
        public bool ImportExcel(ImportExportForm27 import, bool option1, bool deleteExistingRecords, bool option2, bool useCustomID)
        {
            try
            {
                if (deleteExistingRecords)
                {
                    DeleteExistingRecords(import.BranchID, import.FormID, import.Quarter);
                }

                using (SqliteConnection connection = Database.Open())
                using (SqliteTransaction transaction = connection.BeginTransaction())
                {
                    var challanIDs = new Dictionary<int, int>();
                    foreach (Challan challan in import.ChallansForm27)
                    {
                        challanIDs[challan.ChallanSerialNo] = SaveChallan(connection, import, challan);
                    }

                    var collecteeIDs = new Dictionary<string, int>();
                    foreach (DeductionForm27 collection in import.DeductionsForm27)
                    {
                        bool byCustomID = useCustomID && !string.IsNullOrEmpty(collection.CustID);
                        string key = byCustomID ? "ID:" + collection.CustID.Trim().ToUpper() : "PAN:" + collection.DeducteeName.Trim().ToUpper() + "^" + collection.PAN.ToUpper();
                        int collecteeID;
                        if (!collecteeIDs.TryGetValue(key, out collecteeID))
                        {
                            collecteeID = SaveCollectee(connection, import, collection, byCustomID);
                            collecteeIDs[key] = collecteeID;
                        }

                        int collectionID = SaveCollection(connection, import, collection, collecteeID);
                        Execute(connection, "DELETE FROM DEDCHALINK WHERE DEDCHALINKID IN (SELECT DEDCHALINKID FROM LINKVIEW WHERE DEDUCTIONID = @p0)", collectionID);
                        int challanID;
                        if (challanIDs.TryGetValue(collection.ChallanSerialNo, out challanID))
                        {
                            Execute(connection, "INSERT INTO DEDCHALINK (DeductionID, ChallanID, BranchID) VALUES (@p0, @p1, @p2)", collectionID, challanID, import.BranchID);
                        }
                    }

                    transaction.Commit();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Updates the stored challan of the same serial number, or inserts the challan; returns its CHALLANID.
        /// </summary>
        private static int SaveChallan(SqliteConnection connection, ImportExportForm27 import, Challan challan)
        {
            object challanID = Scalar(connection, "SELECT CHALLANID FROM CHALLANVIEW WHERE BRANCHID = @p0 AND FORMID = @p1 AND QUARTER = @p2 AND SERIALNO = @p3",
                                      import.BranchID, import.FormID, import.Quarter, challan.ChallanSerialNo);
            var values = new Dictionary<string, object>
            {
                { "m_ChallanSerialNumber", challan.ChallanSerialNo },
                { "BranchId", import.BranchID },
                { "m_ChallanID", challan.ChallanID },
                { "m_Quarter", import.Quarter },
                { "m_Form", import.FormID },
                { "m_DefaultDeduction", 0 },
                { "m_IsNillChallan", challan.IsNillChallan },
                { "m_PaymentMode", challan.ModeOfPayment },
                { "m_ChallanNumber", challan.BankChallanNumber },
                { "m_BankChallanNumber", challan.BankChallanNumber },
                { "m_TVoucherNumber", challan.TransferVoucherNumber },
                { "m_TransferVoucherNumber", challan.TransferVoucherNumber },
                { "m_BankBranchId", challan.BankID },
                { "m_BankBranchCode", challan.BankID },
                { "m_DateOfPayment", challan.ChallanPaidDate },
                { "m_DateOfBankChallan", challan.ChallanPaidDate },
                { "m_DateOfDebit", NullDate(challan.DateOfDebit) },
                { "m_MinorHeadID", challan.SectionID },
                { "m_IncomeTax", challan.IncomeTax },
                { "m_SurchargeAmount", challan.Surcharge },
                { "m_EducationalCessAmount", challan.EducationCess },
                { "m_InterestAmount", challan.Interest },
                { "m_PenaltyAmount", challan.Penalty },
                { "m_OtherAmount", challan.Others },
                { "m_TotalTaxDeduction", challan.TotalChallanAmount },
                { "m_TotalChallanAmount", challan.TotalChallanAmount },
                { "m_ChequeNumber", challan.ChequeNumber },
                { "m_ChequeDate", challan.ModeOfPayment == ModeOfPayment.Cheque ? NullDate(challan.ChequeDate) : null },
                { "m_BankNameIfCheque", challan.ChequeDrawnOn },
                { "m_OltfReceiptNumber", challan.TVReceiptNo },
                { "m_Fee", challan.Fee },
                { "m_ChallanDetailMinor", challan.MinorHead }
            };
            return Save(connection, "CHALLANDETAIL", "CHALLANID", challanID, values);
        }

        /// <summary>
        /// The DEDUCTEEID of the stored collectee the row names (by customer ID, or by name and PAN);
        /// when there is none, inserts the collectee with its serial number and returns the new ID.
        /// </summary>
        private static int SaveCollectee(SqliteConnection connection, ImportExportForm27 import, DeductionForm27 collection, bool byCustomID)
        {
            object collecteeID = byCustomID
                ? Scalar(connection, "SELECT DEDUCTEEID FROM DEDUCTEEVIEW WHERE BRANCHID = @p0 AND (FORMID = @p1 OR FORMID IS NULL) AND UPPER(TRIM(REFERENCENO)) = UPPER(TRIM(@p2))",
                         import.BranchID, import.FormID, collection.CustID)
                : Scalar(connection, "SELECT DEDUCTEEID FROM DEDUCTEEVIEW WHERE BRANCHID = @p0 AND (FORMID = @p1 OR FORMID IS NULL) AND UPPER(TRIM(NAME)) = UPPER(TRIM(@p2)) AND UPPER(PAN) = UPPER(@p3)",
                         import.BranchID, import.FormID, collection.DeducteeName, collection.PAN);
            if (collecteeID != null)
            {
                return Convert.ToInt32(collecteeID);
            }

            var values = new Dictionary<string, object>
            {
                { "BRANCHID", import.BranchID },
                { "SERIALNO", collection.DeducteeSerialNo },
                { "COUNTRYID", -1 },
                { "Salutation", collection.TitleExportImport },
                { "DEDUCTEENAME", collection.DeducteeName },
                { "PAN", collection.PAN },
                { "PANReference", collection.PANREFERENCE },
                { "ADDRESS", string.Join(",", collection.FlatDoorBlockNo, collection.NameOfPremisesBuilding, collection.RoadStreetLane, collection.AreaLocality, collection.CityTownDistrict) },
                { "STATEID", collection.StateCode },
                { "ZIPCODE", collection.ZipCode },
                { "PHONE1", collection.Phone1 },
                { "EMAIL", collection.EmailAdd },
                { "DEDUCTEECODE", collection.DeducteeCode },
                { "REFERENCENO", collection.CustID }
            };
            int newID = Save(connection, "DEDUCTEE", "DEDUCTEEID", null, values);
            Execute(connection, "INSERT INTO NONEMPLOYEE (DEDUCTEENAME, BRANCHID, DEDUCTEEID, RESIDENTIALSTATUSID, STATEMENTTYPEID, CHECKTAXSTATUS, CHECKTDSSTATUS) VALUES (@p0, @p1, @p2, @p3, 1, 1, 0)",
                    collection.DeducteeSerialNo, import.BranchID, newID, collection.DeducteeCode);
            return newID;
        }

        /// <summary>
        /// Updates the stored collection of the same serial number, or inserts the collection; returns its DEDUCTIONID.
        /// </summary>
        private static int SaveCollection(SqliteConnection connection, ImportExportForm27 import, DeductionForm27 collection, int collecteeID)
        {
            object collectionID = Scalar(connection, "SELECT DEDUCTIONID FROM DEDUCTIONVIEW WHERE BRANCHID = @p0 AND FORMID = @p1 AND QUARTER = @p2 AND SERIALNO = @p3",
                                         import.BranchID, import.FormID, import.Quarter, collection.DeductionSerialNo);
            double totalTax = collection.IncomeTaxAmount + collection.SurchargeAmount + collection.CessAmount;
            double rateWithSurcharge = collection.IncomeTaxRate + collection.IncomeTaxRate * collection.SurchargeRate / 100;
            var values = new Dictionary<string, object>
            {
                { "DeductionSerialNo", collection.DeductionSerialNo },
                { "SerialNo", collection.DeductionSerialNo },
                { "ChallanID", -1 },
                { "Quarter", import.Quarter },
                { "BranchID", import.BranchID },
                { "FormID", import.FormID },
                { "DeducteeID", collecteeID },
                { "TaxAmount", collection.IncomeTaxAmount },
                { "SurchargeAmount", collection.SurchargeAmount },
                { "EducationCessAmount", collection.CessAmount },
                { "SubTotalAmount", totalTax },
                { "IncomeTaxDeducted", collection.IncomeTaxAmount },
                { "SurchargeDeducted", collection.SurchargeAmount },
                { "CessDeducted", collection.CessAmount },
                { "TotalTax", totalTax },
                { "AmountOfPayment", collection.AmountOfPayment },
                // The value of purchase: the total the collectee paid
                { "TotalAmountPaidByTheDeductee", collection.ValueOfPurchase },
                { "DeductionDate", collection.AmountPaidCreditedDate },
                { "TaxDeductedDate", totalTax > 0 ? NullDate(collection.TaxDeductedDate) : null },
                { "SectionID", collection.SectionID },
                { "IncomeTaxRate", collection.IncomeTaxRate },
                { "SurchargeRate", collection.SurchargeRate },
                { "CessRate", collection.CessRate },
                { "TotalTaxRate", rateWithSurcharge + rateWithSurcharge * collection.CessRate / 100 },
                { "NonDeductionReason", collection.NonDedReason },
                { "CERTNO", collection.CertNo },
                { "CertificateDate", NullDate(collection.TCSCertDate) },
                { "EntryType", collection.EntryType }
            };
            return Save(connection, "DEDUCTIONDETAIL", "DEDUCTIONID", collectionID, values);
        }

        /// <summary>
        /// Updates the row whose key is id with the values, or inserts them when id is null; returns the row's key.
        /// </summary>
        private static int Save(SqliteConnection connection, string table, string key, object id, Dictionary<string, object> values)
        {
            List<string> columns = values.Keys.ToList();
            object[] parameters = values.Values.ToArray();
            if (id != null)
            {
                Execute(connection, "UPDATE " + table + " SET " + string.Join(", ", columns.Select((column, i) => "\"" + column + "\" = @p" + i))
                                    + " WHERE " + key + " = @p" + columns.Count, parameters.Concat(new[] { id }).ToArray());
                return Convert.ToInt32(id);
            }
            Execute(connection, "INSERT INTO " + table + " (" + string.Join(", ", columns.Select(column => "\"" + column + "\"")) + ")"
                                + " VALUES (" + string.Join(", ", columns.Select((column, i) => "@p" + i)) + ")", parameters);
            return Convert.ToInt32(Scalar(connection, "SELECT last_insert_rowid()"));
        }

        /// <summary>
        /// The first value the query gives on the connection; null when it gives no row.
        /// </summary>
        private static object Scalar(SqliteConnection connection, string sql, params object[] values)
        {
            using (SqliteCommand command = Database.Command(connection, sql, values))
            {
                object value = command.ExecuteScalar();
                return value == DBNull.Value ? null : value;
            }
        }

        private static void Execute(SqliteConnection connection, string sql, params object[] values)
        {
            using (SqliteCommand command = Database.Command(connection, sql, values))
            {
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Null for the date that stands for no date (Common.DefaultDate) or DateTime's default.
        /// </summary>
        private static DateTime? NullDate(DateTime date)
        {
            return date == Common.DefaultDate || date == default(DateTime) ? (DateTime?)null : date;
        }

        #endregion Form 27EQ
    }
}
