using System;

namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// A Chapter VI-A deduction of an employee's salary details
    /// </summary>
    [Serializable]
    public class ChapterVIADetails
    {
        public int SalarySectionID { get; set; }
        public string SalarySectionName { get; set; }
        public double GrossAmount { get; set; }
        public double QualifyingAmount { get; set; }
        public double DeductibleAmount { get; set; }
    }
}
