using System;
using System.Web;
using System.Web.SessionState;
using Jalsano.Security;

namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// Reads the signed-in user's values from the current session (filled at sign-in).
    /// </summary>
    public class SessionHelper
    {
        private static readonly SessionHelper current = new SessionHelper();

        /// <summary>
        /// The helper; its values are those of the current request's session.
        /// </summary>
        public static SessionHelper Current
        {
            get { return current; }
        }

        private static HttpSessionState Session
        {
            get { return HttpContext.Current.Session; }
        }

        /// <summary>
        /// The branch the user works on (session key SelectedBranchID).
        /// </summary>
        public int SelectedBranchID
        {
            get { return Convert.ToInt32(Session["SelectedBranchID"]); }
        }

        /// <summary>
        /// The financial year's starting year as text, e.g. "2019" (session key FinYear).
        /// </summary>
        public string FinYear
        {
            get { return Convert.ToString(Session["FinYear"]); }
        }

        /// <summary>
        /// The financial year as the licence's key, e.g. (FinYear)2019.
        /// </summary>
        public Jalsano.WebLicense.FinYear FinancialYear
        {
            get { return (Jalsano.WebLicense.FinYear)Convert.ToInt32(Session["FinYear"]); }
        }

        /// <summary>
        /// Whether the session is an audit trial (session key IsAuditTrial); false unless the session says so.
        /// </summary>
        public bool IsAuditTrial
        {
            get { return Convert.ToBoolean(Session["IsAuditTrial"]); }
        }

        /// <summary>
        /// The signed-in user (session keys UserID and IsSuperAdmin).
        /// </summary>
        public AuthenticationServiceInfo AuthenticationService
        {
            get
            {
                return new AuthenticationServiceInfo(
                    new AuthenticatedUserInfo(Convert.ToInt32(Session["UserID"]), Convert.ToBoolean(Session["IsSuperAdmin"])));
            }
        }
    }
}
