using System.Collections.Generic;
using System.Data;
using System.Linq;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.DataLayer.DataObjects;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    /// <summary>
    /// Reads deductors and deductor types.
    /// </summary>
    public class DeductorFacade
    {
        /// <summary>
        /// The number of deductors of the branch for the quarter.
        /// </summary>
        public int GetDeductorCount(int branchID, int quarter, bool onlyMaster)
        {
            return Database.Query("SELECT DEDUCTORID FROM DEDUCTOR WHERE BRANCHID = @p0 AND QUARTER = @p1", branchID, quarter).Rows.Count;
        }

        /// <summary>
        /// The branch's deductor for the form and quarter.
        /// </summary>
        public Deductor GetDeductorDetail(int branchID, int formID, Quarter quarter)
        {
            return Database.Query("SELECT STATUSID, DEDUCTORTYPEID FROM DEDUCTOR WHERE BRANCHID = @p0 AND FORMID = @p1 AND QUARTER = @p2", branchID, formID, (int)quarter)
                .AsEnumerable().Select(row => new Deductor { StatusID = row.Field<int>("STATUSID"), DeductorTypeID = row.Field<int>("DEDUCTORTYPEID") }).FirstOrDefault();
        }

        /// <summary>
        /// All deductor types.
        /// </summary>
        public List<DeductorType> GetDeductorType()
        {
            return Database.Query("SELECT DEDUCTORTYPEID, CATEGORYCODE FROM DEDUCTORTYPE ORDER BY DEDUCTORTYPEID").AsEnumerable()
                .Select(row => new DeductorType { DeductorTypeID = row.Field<int>("DEDUCTORTYPEID"), CategoryCode = row.Field<string>("CATEGORYCODE") }).ToList();
        }
    }
}
