namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// A tax section and the form it belongs to
    /// </summary>
    public class TaxSection
    {
        public FormType FormType { get; set; }
        public string SectionName { get; set; }
        public string TaxName { get; set; }
        public int SectionId { get; set; }
    }
}
