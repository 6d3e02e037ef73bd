using System.Web;
using System.Web.UI;

/// <summary>
/// Base class of the site's pages.
/// </summary>
public class BasePage : Page
{
    /// <summary>
    /// Shows the message in a JavaScript alert once the page (or the async postback of its
    /// UpdatePanel) has loaded.
    /// </summary>
    /// <param name="message">The message; "\\n" in it stays a line break in the alert.</param>
    protected void ShowAlertMessage(string message)
    {
        ScriptManager.RegisterStartupScript(this, GetType(), "ShowAlertMessage",
            "alert('" + HttpUtility.JavaScriptStringEncode(message).Replace("\\\\n", "\\n") + "');", true);
    }
}
