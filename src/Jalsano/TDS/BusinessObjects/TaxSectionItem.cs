namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// A tax section available for a form and quarter
    /// </summary>
    public class TaxSectionItem
    {
        public string SectionName { get; set; }
        public int SectionId { get; set; }
    }
}
