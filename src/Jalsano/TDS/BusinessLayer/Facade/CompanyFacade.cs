/*
 * Looks up one company branch by its id and returns it with only its code filled in.
 */
using System.Data;
using System.Linq;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.DataLayer.DataObjects;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    /// <summary>
    /// Reads company branches.
    /// </summary>
    public class CompanyFacade
    {
        /// <summary>
        /// The branch.
        /// </summary>
        public CompanyBranch GetCompanyBranch(int branchID)
        {
            // FirstOrDefault gives null when no branch has the id, so callers must check for it;
            // if several rows match, only the first is used.
            return Database.Query("SELECT CODE FROM COMPANYBRANCH WHERE BRANCHID = @p0", branchID).AsEnumerable()
                .Select(row => new CompanyBranch { Code = row.Field<string>("CODE") }).FirstOrDefault();
        }
    }
}
