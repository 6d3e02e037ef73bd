/*
 * Reads every tax section in SECTIONID order, with its id, form type, section name and tax name.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.DataLayer.DataObjects;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    /// <summary>
    /// Reads tax sections.
    /// </summary>
    public class TaxSectionFacade
    {
        /// <summary>
        /// All tax sections.
        /// </summary>
        public List<TaxSection> GetTaxSections()
        {
            // FORMTYPE's integer is cast straight to FormType, so a number with no matching enum
            // member passes through unchecked as that number.
            return Database.Query("SELECT SECTIONID, FORMTYPE, SECTIONNAME, TAXNAME FROM TAXSECTION ORDER BY SECTIONID").AsEnumerable()
                .Select(row => new TaxSection
                {
                    SectionId = row.Field<int>("SECTIONID"),
                    FormType = (FormType)row.Field<int>("FORMTYPE"),
                    SectionName = row.Field<string>("SECTIONNAME"),
                    TaxName = row.Field<string>("TAXNAME")
                }).ToList();
        }
    }
}
