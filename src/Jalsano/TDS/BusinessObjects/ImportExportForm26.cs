using System;
using System.Collections.Generic;

namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// The challans and deductions of a Form 26Q upload
    /// </summary>
    [Serializable]
    public class ImportExportForm26
    {
        public int BranchID { get; set; }
        public int FormID { get; set; }
        public int Quarter { get; set; }
        public List<Challan> ChallansForm26 { get; set; }
        public List<DeductionForm26> DeductionsForm26 { get; set; }
    }
}
