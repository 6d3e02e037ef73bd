using System.Data;
using Jalsano.TDS.DataLayer.DataObjects;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    /// <summary>
    /// Reads the deductees of a branch by branch code.
    /// </summary>
    public class F006_ImportFacade
    {
        /// <summary>
        /// The deductees of the branch (BRANCHCODE, REFERENCENO; name at column 3, PAN at column 4).
        /// </summary>
        public DataTable GetBranchDeductorsList(string branchCode)
        {
            return Database.Query("SELECT B.CODE AS BRANCHCODE, D.REFERENCENO, D.DEDUCTEEID, D.NAME, D.PAN FROM DEDUCTEEVIEW D"
                                  + " JOIN COMPANYBRANCH B ON B.BRANCHID = D.BRANCHID WHERE B.CODE = @p0", branchCode);
        }
    }
}
