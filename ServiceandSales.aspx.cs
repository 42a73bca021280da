/*
 * Carries an incoming PandaCode query parameter forward as a URL-encoded query string held in a
 * public field.
 */
using System;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using ASP;

public partial class _Default : System.Web.UI.Page
{
    /// <summary>
    /// Stays empty when no PandaCode parameter arrives.
    /// </summary>
    public string PandaCode = "";

    protected void Page_Load(object sender, EventArgs e)
    {
        if (Request.QueryString["PandaCode"] != null)
        {
            // Encoding stops an & or space in the value from splitting the rebuilt query string.
            PandaCode = "?PandaCode=" + HttpUtility.UrlEncode(Request.QueryString["PandaCode"].ToString());
        }
    }
}
