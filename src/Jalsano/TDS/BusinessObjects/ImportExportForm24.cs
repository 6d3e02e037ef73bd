using System;
using System.Collections.Generic;

namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// The challans and deductions of a Form 24Q upload
    /// </summary>
    [Serializable]
    public class ImportExportForm24
    {
        public int BranchID { get; set; }
        public int FormID { get; set; }
        public int Quarter { get; set; }
        public List<Challan> ChallansForm24 { get; set; }
        public List<DeductionForm24> DeductionsForm24 { get; set; }
    }
}
