namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// Column headers of the salary details template
    /// </summary>
    public static class SalaryDetailColumnList
    {
        public static string[] ColumnNames = new string[0];
    }
}
