/*
 * Reads every row of the BANK table into a list of Bank objects in BANKID order, with only each
 * bank's id and code filled in.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.DataLayer.DataObjects;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    /// <summary>
    /// Reads banks.
    /// </summary>
    public class BankFacade
    {
        /// <summary>
        /// All banks.
        /// </summary>
        public List<Bank> GetBanksDetail()
        {
            // An empty BANK table gives an empty list, and a NULL BANKCODE gives a bank whose code
            // is null.
            return Database.Query("SELECT BANKID, BANKCODE FROM BANK ORDER BY BANKID").AsEnumerable()
                .Select(row => new Bank { BankId = row.Field<int>("BANKID"), BankCode = row.Field<string>("BANKCODE") }).ToList();
        }
    }
}
