namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// A salary section (Chapter VI-A, section 16 or section 10 heading)
    /// </summary>
    public class SalarySection
    {
        public string SectionName { get; set; }
        public int SectionID { get; set; }
    }
}
