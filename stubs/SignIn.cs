// Stands in for the sign-in (login screen and authentication service), which are not part of this project:
// it fills the session with the signed-in user's values taken from Web.config appSettings.
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Web.SessionState;

namespace StandIns
{
    /// <summary>
    /// Fills a new session as a sign-in would.
    /// </summary>
    public static class SignIn
    {
        /// <summary>
        /// Copies appSettings UserID, IsSuperAdmin, BranchID, FinYear and SelectTheme into the session keys
        /// UserID (int), IsSuperAdmin (bool), SelectedBranchID (int), FinYear (string) and SelectTheme (string).
        /// </summary>
        public static void FillSession(HttpSessionState session)
        {
            NameValueCollection settings = ConfigurationManager.AppSettings;
            session["UserID"] = Convert.ToInt32(settings["UserID"]);
            session["IsSuperAdmin"] = Convert.ToBoolean(settings["IsSuperAdmin"]);
            session["SelectedBranchID"] = Convert.ToInt32(settings["BranchID"]);
            session["FinYear"] = settings["FinYear"];
            session["SelectTheme"] = settings["SelectTheme"];
        }
    }
}
