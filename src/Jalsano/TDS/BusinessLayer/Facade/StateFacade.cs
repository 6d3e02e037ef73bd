/*
 * Reads every row of the STATE table into a list of State objects in STATEID order, with only each
 * state's id and name filled in.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.DataLayer.DataObjects;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    /// <summary>
    /// Reads states.
    /// </summary>
    public class StateFacade
    {
        /// <summary>
        /// All states.
        /// </summary>
        public List<State> GetStates()
        {
            // An empty STATE table gives an empty list, and a NULL STATENAME gives a state whose
            // name is null.
            return Database.Query("SELECT STATEID, STATENAME FROM STATE ORDER BY STATEID").AsEnumerable()
                .Select(row => new State { StateID = row.Field<int>("STATEID"), StateName = row.Field<string>("STATENAME") }).ToList();
        }
    }
}
