namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// A branch of the company
    /// </summary>
    public class CompanyBranch
    {
        public string Code { get; set; }
    }
}
