namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// Column headers of the Form 24Q template: deduction sheet and challan sheet
    /// </summary>
    public static class Form24ColumnList
    {
        /// <summary>
        /// Deduction sheet headers, in the order the import reads the columns. "ReferenceNo" is
        /// removed unless IsKB, "Certificate No." for years up to 2012.
        /// </summary>
        public static string[] ColumnNames = new string[]
        {
            "Deduction Sr. No.",
            "Employee Sr. No.",
            "ReferenceNo",
            "Title",
            "Employee Name",
            "PAN",
            "Designation",
            "Gender",
            "Senior Citizen",
            "Employment From",
            "Employment To",
            "Flat/Door/Block No.",
            "Name of Premises/Building",
            "Road/Street/Lane",
            "Area/Locality",
            "Town/City/District",
            "State",
            "Pincode",
            "Phone No.",
            "Email",
            "Section",
            "Amount of Payment",
            "Amount Paid/Credited Date",
            "Income Tax",
            "Cess Rate",
            "Cess Amount",
            "Tax Deducted Date",
            "Reason for Non Deduction",
            "Certificate No.",
            "Challan Sr. No."
        };

        /// <summary>
        /// Challan sheet headers, in the order the import reads the columns (also used for the
        /// 26Q challan sheet). "Fee u/s 234E", "MinorHead" and "Type of Payment" are removed for
        /// years up to 2012.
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
