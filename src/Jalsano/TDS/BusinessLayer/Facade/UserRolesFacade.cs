using System.Data;
using System.Linq;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.DataLayer.DataObjects;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    /// <summary>
    /// Reads the user's roles.
    /// </summary>
    public class UserRolesFacade
    {
        /// <summary>
        /// The user's roles and the features assigned to them.
        /// </summary>
        public UserRoles GetLicences(int userID)
        {
            return new UserRoles
            {
                Features = Database.Query("SELECT FEATURENAME, ISASSIGNED FROM USERFEATURE WHERE USERID = @p0", userID).AsEnumerable()
                    .Select(row => new UserFeature { FeatureName = row.Field<string>("FEATURENAME"), IsAssigned = row.Field<int>("ISASSIGNED") == 1 }).ToList()
            };
        }
    }
}
