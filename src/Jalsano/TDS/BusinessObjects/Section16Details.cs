using System;

namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// A section 16 deduction of an employee's salary details
    /// </summary>
    [Serializable]
    public class Section16Details
    {
        public int SalarySectionID { get; set; }
        public double Amount { get; set; }
    }
}
