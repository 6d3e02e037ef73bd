namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// Column headers of the Form 27Q template: deduction sheet and challan sheet
    /// </summary>
    public static class Form27ColumnList
    {
        /// <summary>
        /// Headers of the deduction sheet (sheet 1), in column order. "ReferenceNo" is in the sheet
        /// only when the customer-ID option is offered; "Certificate No.", "TDS Rate as per",
        /// "15CA Ack.No.", "Nature of Remittance" and "Country Remitted to" only after 2012; the
        /// import drops them from this list otherwise. Once the cash-withdrawal header is met, the
        /// headers after it are not compared.
        /// </summary>
        public static string[] ColumnNames = new string[]
        {
            "Deduction Serial No.",
            "Deductee Serial No.",
            "ReferenceNo",
            "Title",
            "Deductee Name",
            "PAN",
            "Deductee Code",
            "Flat/Door/Block No.",
            "Name of Premises/Building",
            "Road/Street/Lane",
            "Area/Locality",
            "Town/City/District",
            "State",
            "PIN Code",
            "Phone",
            "Email",
            "Section",
            "Amount of Cash Withdrawal in excess of Rs. 1 Crore",
            "Amount of Payment",
            "Date of Amount Paid/Credited",
            "Income Tax Rate",
            "Income Tax",
            "Surcharge Rate",
            "Surcharge",
            "Cess Rate",
            "Cess",
            "Date of Deduction",
            "Book Entry",
            "Reason for Non-Deduction",
            "Certificate No.",
            "Grossing Up Indicator",
            "TDS Rate as per",
            "15CA Ack.No.",
            "Nature of Remittance",
            "Country Remitted to",
            "Challan Serial No."
        };

        /// <summary>
        /// Headers of the challan sheet (sheet 2), in column order, as in the Form 24Q template. "Fee u/s 234E",
        /// "Type of Payment" and "MinorHead" are in the sheet only after 2012; the import drops them from the list
        /// otherwise. The import reads the columns up to "Cheque Drawn On".
        /// </summary>
        public static string[] ChallanColumnNames = new string[]
        {
            "Challan Sr. No.",
            "Section",
            "Income Tax",
            "Fee u/s 234E",
            "Surcharge",
            "Education Cess",
            "Interest",
            "Penalty",
            "Others",
            "Total Challan Amount",
            "Type of Payment",
            "Bank Challan No./Transfer Voucher No.",
            "Date of Payment",
            "BSR Code/Receipt No.",
            "Mode of Payment",
            "Cheque/DD No.",
            "Cheque/DD Date",
            "Cheque Drawn On",
            "MinorHead"
        };
    }
}
