/*
 * Holds application-wide switches: one nullable flag and five plain booleans, including a lock
 * flag for each quarter.
 */
namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// Application-wide default settings
    /// </summary>
    public class DefaultSettings
    {
        /// <summary>
        /// Nullable, so null means unset.
        /// </summary>
        public bool? BlockSalModification { get; set; }
        public bool Allow92A92B { get; set; }
        public bool LockQ1 { get; set; }
        public bool LockQ2 { get; set; }
        public bool LockQ3 { get; set; }
        public bool LockQ4 { get; set; }
    }
}
