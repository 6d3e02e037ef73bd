using System;

namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// A section 10 exemption of an employee's salary details
    /// </summary>
    [Serializable]
    public class Section10Details
    {
        public int SalarySectionID { get; set; }
        public string SalarySectionName { get; set; }
        public double Amount { get; set; }
        public string Remarks { get; set; }
    }
}
