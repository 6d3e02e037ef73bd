using System;

namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// A tax payment (challan) of any form, as read from the challan sheet
    /// </summary>
    [Serializable]
    public class Challan
    {
        private string modeOfPaymentExport;

        public int ChallanID { get; set; }
        public int ChallanSerialNo { get; set; }
        public int BranchID { get; set; }
        public FormType FormType { get; set; }
        public Quarter Quarter { get; set; }
        public string SectionName { get; set; }
        public int SectionID { get; set; }
        public double IncomeTax { get; set; }
        public double Surcharge { get; set; }
        public double EducationCess { get; set; }
        public double Interest { get; set; }
        public double Fee { get; set; }
        public double Penalty { get; set; }
        public double Others { get; set; }
        public double TotalChallanAmount { get; set; }
        public ModeOfPayment ModeOfPayment { get; set; }
        /// <summary>
        /// Payment mode as the cell gives it; setting it also sets ModeOfPayment
        /// (Cheque/DD, Cheque, Bank: cheque; Bank Challan, OTC, Book Adjusted, Direct: bank challan;
        /// Transfer Voucher: transfer voucher; see ModeOfPayment)
        /// </summary>
        public string ModeOfPaymentExport
        {
            get { return modeOfPaymentExport; }
            set
            {
                modeOfPaymentExport = value;
                ModeOfPayment = EnumText.Parse<ModeOfPayment>(value);
            }
        }
        public string ChequeNumber { get; set; }
        public DateTime ChequeDate { get; set; }
        public string ChequeDrawnOn { get; set; }
        public string BankChallanNumber { get; set; }
        public string LastBankChallanNumber { get; set; }
        public string TransferVoucherNumber { get; set; }
        public string LastTransferVoucherNumber { get; set; }
        public string TVReceiptNo { get; set; }
        public int BankID { get; set; }
        public int LastBankID { get; set; }
        public DateTime ChallanPaidDate { get; set; }
        public DateTime LastChallanPaidDate { get; set; }
        public DateTime DateOfDebit { get; set; }
        public string TransactionReferenceNumber { get; set; }
        public string IsNillChallan { get; set; }
        public bool IsUpdateChallan { get; set; }
        public int LinkDeductionCount { get; set; }
        public int MinorHead { get; set; }
    }
}
