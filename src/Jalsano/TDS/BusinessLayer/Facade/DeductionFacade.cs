using System.Collections.Generic;
using System.Data;
using System.Linq;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.DataLayer.DataObjects;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    /// <summary>
    /// Reads tax sections, countries and remittances for deductions.
    /// </summary>
    public class DeductionFacade
    {
        /// <summary>
        /// The countries (COUNTRYNAME, COUNTRYCODE).
        /// </summary>
        public DataTable GetCountries()
        {
            return Database.Query("SELECT COUNTRYNAME, COUNTRYCODE FROM COUNTRY ORDER BY COUNTRYNAME");
        }

        /// <summary>
        /// The natures of remittance (PARTICULARS, ID).
        /// </summary>
        public DataTable GetRemittances()
        {
            return Database.Query("SELECT PARTICULARS, ID FROM REMITTANCE ORDER BY ID");
        }

        /// <summary>
        /// The tax sections of the form and quarter.
        /// </summary>
        public List<TaxSectionItem> GetTaxSections(int branchID, int formID, int quarter)
        {
            return Database.Query("SELECT SECTIONID, SECTIONNAME FROM TAXSECTION WHERE FORMTYPE = @p0 ORDER BY SECTIONID", formID).AsEnumerable()
                .Select(row => new TaxSectionItem { SectionId = row.Field<int>("SECTIONID"), SectionName = row.Field<string>("SECTIONNAME") }).ToList();
        }

        /// <summary>
        /// Whether the user's challans are excluded.
        /// </summary>
        public bool IsExcludeChallan(int userID)
        {
            return Database.Query("SELECT 1 FROM USERS WHERE USERID = @p0 AND EXCLUDECHALLAN = 1", userID).Rows.Count > 0;
        }
    }
}
