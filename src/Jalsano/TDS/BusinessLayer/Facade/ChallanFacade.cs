using System.Collections.Generic;
using System.Data;
using System.Linq;
using Jalsano.TDS.DataLayer.DataObjects;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    /// <summary>
    /// Reads challans and quarter locks.
    /// </summary>
    public class ChallanFacade
    {
        /// <summary>
        /// The serial numbers of the branch's challans of the form and quarter.
        /// </summary>
        public List<string> GetChallanSlNos(int branchID, int formID, int quarter)
        {
            return Database.Query("SELECT SERIALNO FROM CHALLANVIEW WHERE BRANCHID = @p0 AND FORMID = @p1 AND QUARTER = @p2", branchID, formID, quarter)
                .AsEnumerable().Select(row => row.Field<int>("SERIALNO").ToString()).ToList();
        }

        /// <summary>
        /// Whether the quarter is locked in bulk challan.
        /// </summary>
        public bool LockUnlock(int branchID, int formID, int quarter)
        {
            return Database.Query("SELECT 1 FROM BULKCHALLANLOCK WHERE BRANCHID = @p0 AND FORMID = @p1 AND QUARTER = @p2", branchID, formID, quarter).Rows.Count > 0;
        }
    }
}
