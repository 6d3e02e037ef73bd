namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// A deduction line as the facades return it
    /// </summary>
    public class Deduction
    {
        public int DeductionSerialNo { get; set; }
        public int SectionID { get; set; }
        public string SectionName { get; set; }
        public double TaxDeducted { get; set; }
    }
}
