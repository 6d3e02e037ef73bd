using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.DataLayer.DataObjects;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    /// <summary>
    /// Reads deductees and employees.
    /// </summary>
    public class DeducteeFacade
    {
        /// <summary>
        /// The branch's employees (Form 24Q deductees).
        /// </summary>
        public List<Employee> GetEmployeesDetail(int branchID, object second)
        {
            return Database.Query("SELECT DEDUCTEEID, SERIALNO, REFERENCENO, NAME, PAN FROM DEDUCTEEVIEW WHERE BRANCHID = @p0 AND FORMID = 1", branchID)
                .AsEnumerable().Select(row => new Employee
                {
                    DeducteeID = row.Field<int>("DEDUCTEEID"),
                    SerialNumber = row.Field<int>("SERIALNO"),
                    ReferenceNumber = row.Field<string>("REFERENCENO"),
                    DeducteeName = row.Field<string>("NAME"),
                    PAN = row.Field<string>("PAN")
                }).ToList();
        }

        /// <summary>
        /// The PAN reference that follows the branch's highest "NOPAN" reference (NOPAN00001 when there is none):
        /// the page hands it to its first deductee without a PAN and counts on from it. For other deductees
        /// (not isEmployee) it also follows their highest deductee code, which the page counts on from the same number.
        /// </summary>
        public string GetMaxPanReference(int branchID, bool isEmployee)
        {
            DataTable max = Database.Query("SELECT MAX(MAXREF) AS MAXREF FROM (SELECT MAX(CAST(SUBSTR(PANREFERENCE, 6) AS INTEGER)) AS MAXREF FROM DEDUCTEEVIEW WHERE BRANCHID = @p0 AND PANREFERENCE LIKE 'NOPAN%'"
                                           + " UNION ALL SELECT MAX(CAST(DEDUCTEECODE AS INTEGER)) FROM DEDUCTEE WHERE COALESCE(BranchID, m_BranchId) = @p0 AND NOT @p1)", branchID, isEmployee);
            int highest = max.Rows[0]["MAXREF"] == DBNull.Value ? 0 : Convert.ToInt32(max.Rows[0]["MAXREF"]);
            return "NOPAN" + (highest + 1).ToString("D5");
        }
    }
}
