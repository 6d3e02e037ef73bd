using System.Data;
using Jalsano.TDS.DataLayer.DataObjects;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    /// <summary>
    /// Reads deductees for the import.
    /// </summary>
    public class ImportFVUFacade
    {
        /// <summary>
        /// The branch's employee deductees, also those inserted but not yet linked to an employee (NAME, PAN, PANREFERENCE, REFERENCENO, SERIALNO, DEDUCTEEID).
        /// </summary>
        public DataTable GetDeducteeDetail(int branchID, bool flag1, bool flag2)
        {
            return Database.Query("SELECT NAME, PAN, PANREFERENCE, REFERENCENO, SERIALNO, DEDUCTEEID FROM DEDUCTEEVIEW"
                                  + " WHERE BRANCHID = @p0 AND (FORMID = 1 OR (FORMID IS NULL AND ISNONEMPLOYEE = 0))", branchID);
        }

        /// <summary>
        /// The branch's employee deductees with the given comma-separated PANs (NAME, PAN, PANREFERENCE, DEDUCTEEID).
        /// </summary>
        public DataTable GetDeducteeID(int branchID, bool flag, string pans)
        {
            return Database.Query("SELECT NAME, PAN, PANREFERENCE, DEDUCTEEID FROM DEDUCTEEVIEW WHERE BRANCHID = @p0"
                                  + " AND (FORMID = 1 OR (FORMID IS NULL AND ISNONEMPLOYEE = 0)) AND ',' || @p1 || ',' LIKE '%,' || PAN || ',%'", branchID, pans);
        }

        /// <summary>
        /// Whether the keys are assigned in sequence: always, the database assigns them (AUTOINCREMENT).
        /// </summary>
        public bool IsSequenceCorrect()
        {
            return true;
        }
    }
}
