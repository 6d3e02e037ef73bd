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
}
