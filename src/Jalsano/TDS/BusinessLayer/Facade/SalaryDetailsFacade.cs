/*
 * Answers two separate lookups, each with one query: the list of salary sections, and the total
 * TDS deducted from a deductee under one form.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.DataLayer.DataObjects;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    /// <summary>
    /// Reads salary sections and TDS details.
    /// </summary>
    public class SalaryDetailsFacade
    {
        /// <summary>
        /// All salary sections.
        /// </summary>
        public List<SalarySection> GetSalarySections()
        {
            // Each SALARYSECTION row becomes a SalarySection holding its id and name, in SECTIONID
            // order.
            return Database.Query("SELECT SECTIONID, SECTIONNAME FROM SALARYSECTION ORDER BY SECTIONID").AsEnumerable()
                .Select(row => new SalarySection { SectionID = row.Field<int>("SECTIONID"), SectionName = row.Field<string>("SECTIONNAME") }).ToList();
        }

        /// <summary>
        /// The TDS deducted from the deductee.
        /// </summary>
        public Deduction GetTDSDetails(int deducteeID, int formID, bool isAuditTrial)
        {
            // TOTAL sums TDS over the deductee's deductions for the form.
            DataTable tds = Database.Query("SELECT TOTAL(TDS) AS TDS FROM DEDUCTIONVIEW WHERE DEDUCTEEID = @p0 AND FORMID = @p1", deducteeID, formID);
            // Rows[0] always exists because an aggregate without GROUP BY returns exactly one row.
            // TOTAL returns 0.0 rather than NULL when nothing matches, so a deductee with no
            // deductions gets TaxDeducted 0.
            return new Deduction { TaxDeducted = Convert.ToDouble(tds.Rows[0]["TDS"]) };
        }
    }
}
