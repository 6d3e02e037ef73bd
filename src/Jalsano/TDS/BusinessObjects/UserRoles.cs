using System.Collections.Generic;

namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// The features granted to a user
    /// </summary>
    public class UserRoles
    {
        public List<UserFeature> Features { get; set; }
    }
}
