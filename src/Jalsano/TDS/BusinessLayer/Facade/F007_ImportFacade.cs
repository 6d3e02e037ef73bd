using Jalsano.TDS.DataLayer.DataObjects;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    /// <summary>
    /// Finishes the salary import.
    /// </summary>
    public class F007_ImportFacade
    {
        /// <summary>
        /// Sets the total TDS of every salary detail whose employee has Form 24Q deductions to the tax those deductions deducted.
        /// </summary>
        public void UpdateTDSAmount()
        {
            Database.Execute("UPDATE SALARYDETAIL SET TotalTDS = (SELECT TOTAL(V.TDS) FROM DEDUCTIONVIEW V WHERE V.DEDUCTEEID = SALARYDETAIL.DeducteeID AND V.FORMID = 1)"
                             + " WHERE EXISTS (SELECT 1 FROM DEDUCTIONVIEW V WHERE V.DEDUCTEEID = SALARYDETAIL.DeducteeID AND V.FORMID = 1)");
        }
    }
}
