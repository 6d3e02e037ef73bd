using System;

namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// State of a queued import request of a branch
    /// </summary>
    public class ImportStatus
    {
        public int BranchID { get; set; }
        public int MonthId { get; set; }
        public bool IsValid { get; set; }
        public bool IsRequestActive { get; set; }
        public string QueueId { get; set; }
        public Status CurStatus { get; set; }
        public DateTime ImportedDate { get; set; }
    }
}
