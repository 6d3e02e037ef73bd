namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// Column headers of the Form 27EQ template: collection sheet and challan sheet
    /// </summary>
    public static class Form27EColumnList
    {
        public static string[] ColumnNames = new string[0];
        public static string[] ChallanColumnNames = new string[0];
    }
}
