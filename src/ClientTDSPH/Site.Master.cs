using System.Web.UI;
using System.Web.UI.WebControls;

/// <summary>
/// The site's master page (Site.Master): the page header and the form the pages sit in.
/// </summary>
public class SaralTDS : MasterPage
{
    /// <summary>
    /// ltPanelHeader control.
    /// </summary>
    protected Literal ltPanelHeader;

    /// <summary>
    /// The header text shown above the page, e.g. "Import / Export-> Excel Import".
    /// </summary>
    public string PanelHeader
    {
        get { return ltPanelHeader.Text; }
        set { ltPanelHeader.Text = value; }
    }
}
