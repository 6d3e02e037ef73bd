namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// Column headers of the Form 24Q template: deduction sheet and challan sheet
    /// </summary>
    public static class Form24ColumnList
    {
        public static string[] ColumnNames = new string[0];
        public static string[] ChallanColumnNames = new string[0];
    }

    /// <summary>
    /// Column headers of the Form 26Q template: deduction sheet and challan sheet
    /// </summary>
    public static class Form26ColumnList
    {
        public static string[] ColumnNames = new string[0];
        public static string[] ChallanColumnNames = new string[0];
    }

    /// <summary>
    /// Column headers of the Form 27Q template: deduction sheet and challan sheet
    /// </summary>
    public static class Form27ColumnList
    {
        public static string[] ColumnNames = new string[0];
        public static string[] ChallanColumnNames = new string[0];
    }

    /// <summary>
    /// Column headers of the Form 27EQ template: collection sheet and challan sheet
    /// </summary>
    public static class Form27EColumnList
    {
        public static string[] ColumnNames = new string[0];
        public static string[] ChallanColumnNames = new string[0];
    }

    /// <summary>
    /// Column headers of the salary details template
    /// </summary>
    public static class SalaryDetailColumnList
    {
        public static string[] ColumnNames = new string[0];
    }
}
