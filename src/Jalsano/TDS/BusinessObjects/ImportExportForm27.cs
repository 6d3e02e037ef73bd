using System;
using System.Collections.Generic;

namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// The challans and deductions of a Form 27Q or 27EQ upload
    /// </summary>
    [Serializable]
    public class ImportExportForm27
    {
        public int BranchID { get; set; }
        public int FormID { get; set; }
        public int Quarter { get; set; }
        public List<Challan> ChallansForm27 { get; set; }
        public List<DeductionForm27> DeductionsForm27 { get; set; }
    }
}
