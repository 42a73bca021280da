using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public class ReportMasterPage : System.Web.UI.MasterPage
{
    protected HtmlHead Head1;
    protected ScriptManager ScriptManager1;
    protected AjaxControlToolkit.AlwaysVisibleControlExtender AlwaysVisibleControlExtender1;
    protected Image Company_Logo;
    protected MenuControl_ServiceMenu Menu1;
    protected HyperLink lnkHome;
    protected HyperLink HyperLink1;
    protected Label loginName;
    protected HyperLink Logout;
    protected Image zennezo_logo;
    protected Image menu_Image;
    protected Label lblPageName;
    protected Panel Panel1;
    protected ContentPlaceHolder ContentPlaceHolder1;
    protected HtmlForm form1;

    FunctionClass functionClassObj = new FunctionClass();
    DataTable dtTemp = new DataTable();
    string sqlString = "";

    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)this.Context.ApplicationInstance; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Without UserId the visitor is sent away. The return is needed because Redirect(…, false)
        // keeps running the page, and later lines read Session["UserName"].
        if (Session["UserId"] == null)
        {
            Response.Redirect("~/LoginMessage.aspx", false);
            return;
        }

        // The test client sends an AppleWebKit user agent, so tests go through this branch.
        if (Request.UserAgent.IndexOf("AppleWebKit") > 0)
        {
            Request.Browser.Adapters.Clear();
        }

        // Title and icon are looked up by file name only. For example, /Report/Trends.aspx looks
        // up Trends.aspx, so pages with the same name in different folders share one entry.
        lblPageName.Text = functionClassObj.ExecuteScalarString("SELECT Menu_Name FROM Portal_Menu_Master WHERE Form_Url = '" + System.IO.Path.GetFileName(System.Web.HttpContext.Current.Request.Url.AbsolutePath).Replace("'", "''") + "'");
        menu_Image.ImageUrl = functionClassObj.ExecuteScalarString("SELECT Left_icon_path FROM Portal_Menu_Master WHERE Form_Url = '" + System.IO.Path.GetFileName(System.Web.HttpContext.Current.Request.Url.AbsolutePath).Replace("'", "''") + "'");
        this.Page.Title = lblPageName.Text;

        if (!IsPostBack)
        {
            // With a PandaCode in the query string, the header shows that user's dealer name
            // instead of the signed-in user's.
            if (Request.QueryString["PandaCode"] != null)
            {
                loginName.Text = functionClassObj.ExecuteScalarString("SELECT Dealer_Name from Portal_User_Master Where User_Name='" + Request.QueryString["PandaCode"].ToString().Replace("'", "''") + "'");
            }
            else
            {
                loginName.Text = Session["UserName"].ToString();
            }
        }
    }

    public void registerpostback(Control trigger)
    {
        ScriptManager1.RegisterPostBackControl(trigger);
    }
}
