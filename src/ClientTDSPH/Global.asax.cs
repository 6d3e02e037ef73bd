using System;
using System.Web;

/// <summary>
/// The application: asks for the licence at start and fills each new session with the signed-in user.
/// </summary>
public class Global : HttpApplication
{
    /// <summary>
    /// Asks the licence server for the licence.
    /// </summary>
    protected void Application_Start(object sender, EventArgs e)
    {
        Jalsano.ApplicationHelper.Current.RequestLicense();
    }

    /// <summary>
    /// Puts the signed-in user's values into the new session.
    /// </summary>
    protected void Session_Start(object sender, EventArgs e)
    {
        StandIns.SignIn.FillSession(Session);
    }
}
