/*
 * Reads the one default-settings row and turns its integer flag columns into the booleans of a
 * DefaultSettings object.
 */
using System.Data;
using System.Linq;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.DataLayer.DataObjects;

namespace Jalsano.TDS.BusinessLayer.Facade
{
    /// <summary>
    /// Reads the default settings.
    /// </summary>
    public class DefaultSettingsFacade
    {
        /// <summary>
        /// The default settings.
        /// </summary>
        public DefaultSettings GetDefaultSettings()
        {
            // LIMIT 1 keeps a single row. Each flag is true only when its column holds exactly 1,
            // so 0 or 2 both give false. An empty table gives null rather than an object of
            // all-false flags.
            return Database.Query("SELECT * FROM DEFAULTSETTINGS LIMIT 1").AsEnumerable().Select(row => new DefaultSettings
            {
                Allow92A92B = row.Field<int>("ALLOW92A92B") == 1,
                BlockSalModification = row.Field<int>("BLOCKSALMODIFICATION") == 1,
                LockQ1 = row.Field<int>("LOCKQ1") == 1,
                LockQ2 = row.Field<int>("LOCKQ2") == 1,
                LockQ3 = row.Field<int>("LOCKQ3") == 1,
                LockQ4 = row.Field<int>("LOCKQ4") == 1
            }).FirstOrDefault();
        }
    }
}
