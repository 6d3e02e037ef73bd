namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// Column headers of the Form 26Q template: deduction sheet and challan sheet
    /// </summary>
    public static class Form26ColumnList
    {
        /// <summary>
        /// Headers of the deduction sheet (sheet 1), in column order. "ReferenceNo" is in the sheet
        /// only when the customer-ID option is offered, "Certificate No." only after 2012; the import
        /// drops them from this list otherwise. Once the cash-withdrawal header is met, the headers
        /// after it are not compared.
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
            "Is Transporter",
            "Certificate No.",
            "Challan Serial No."
        };

        /// <summary>
        /// Headers of the challan sheet (sheet 2): the Form 24Q ones, which the import checks the sheet against
        /// </summary>
        public static string[] ChallanColumnNames = Form24ColumnList.ChallanColumnNames;
    }
}
