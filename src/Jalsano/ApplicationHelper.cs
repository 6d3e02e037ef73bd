using System;
using Jalsano.WebLicense;
using StandIns;

namespace Jalsano
{
    /// <summary>
    /// Application-wide state: one instance per application domain, holding the licence of this installation.
    /// </summary>
    public class ApplicationHelper
    {
        private static readonly ApplicationHelper current = new ApplicationHelper();

        /// <summary>
        /// The instance of this application domain.
        /// </summary>
        public static ApplicationHelper Current
        {
            get { return current; }
        }

        /// <summary>
        /// The licence of this installation. Until a licence is granted it grants nothing.
        /// </summary>
        public License License { get; set; }

        private ApplicationHelper()
        {
            License = new License();
        }

        /// <summary>
        /// Asks the licence server for the licence of this installation (called at application start).
        /// A refusal leaves a licence that grants nothing.
        /// </summary>
        public void RequestLicense()
        {
            if (!LicenseServer.RequestLicense(Environment.MachineName))
            {
                License = new License();
            }
        }
    }
}
