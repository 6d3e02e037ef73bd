using Jalsano.TDS.DataLayer.DataObjects;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    /// <summary>
    /// Reads the state of returns.
    /// </summary>
    public class CommonFacade
    {
        /// <summary>
        /// Whether the return of the form and quarter is already filed.
        /// </summary>
        public bool IsEReturnGenerated(int branchID, int formID, int quarter)
        {
            return Database.Query("SELECT 1 FROM RETURNFILED WHERE BRANCHID = @p0 AND FORMID = @p1 AND QUARTER = @p2", branchID, formID, quarter).Rows.Count > 0;
        }
    }
}
