namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// Column headers of the Form 27EQ template: collection sheet and challan sheet
    /// </summary>
    public static class Form27EColumnList
    {
        /// <summary>
        /// Headers of the collection sheet (sheet 1), in column order
        /// </summary>
        public static string[] ColumnNames = new string[]
        {
            "Collection Serial No.",
            "Collectee Serial No.",
            "Title",
            "Collectee Name",
            "PAN",
            "Collectee Code",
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
            "Value of Purchase",
            "Amount Received/Debited",
            "Date of Amount Received/Debited",
            "Income Tax Rate",
            "Income Tax",
            "Surcharge Rate",
            "Surcharge",
            "Cess Rate",
            "Cess",
            "Date of Collection",
            "Certificate Date",
            "Book Entry",
            "Reason for Non-Collection",
            "Certificate No.",
            "Challan Serial No."
        };

        /// <summary>
        /// Headers of the challan sheet (sheet 2), in column order
        /// </summary>
        public static string[] ChallanColumnNames = new string[]
        {
            "Challan Serial No.",
            "Section",
            "Income Tax",
            "Fee u/s 234E",
            "Surcharge",
            "Education Cess",
            "Interest",
            "Penalty",
            "Others",
            "Total Tax Amount",
            "Type of Payment",
            "Bank Challan No./Transfer Voucher No.",
            "Date of Payment",
            "BSR Code/Receipt No.",
            "Mode of Payment",
            "Cheque/DD No.",
            "Cheque/DD Date",
            "Cheque Drawn On"
        };
    }
}
