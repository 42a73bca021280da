/*
 * Builds a multi-level EO.Web menu on the first request from menu rows returned by one of three
 * SQL queries. A PandaCode query string value takes priority: it is used to look up the user id
 * and is also appended to every item URL. Otherwise, session user id "1" gets every Sales menu
 * row, and any other session user gets only the rows their rights allow. The rows are bound
 * through a pipe-separated level path, plus bindings that copy the URL, icon and separator columns
 * onto each item.
 */
using System;
using System.Data;
using System.Data.SqlClient;
public class MenuControl_MenuControl : System.Web.UI.UserControl
{
    protected EO.Web.Menu Menu1;
    private FunctionClass FunctionClassObj = new FunctionClass();
    private DataTable dtTemp;
    private DataTable dtMain;
    private DataTable dtSub;
    /// <summary>
    /// Casts the context's profile to the typed default profile.
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (System.Web.Profile.DefaultProfile)this.Context.Profile;
        }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)this.Context.ApplicationInstance;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // The menu is built only on the initial request, not on postbacks.
        if (!this.IsPostBack)
        {
            Menu1.Items.Clear();
            if (Request.QueryString["PandaCode"] != null)
            {
                // Doubling quotes keeps the name inside the SQL literal, so O'Neil becomes
                // O''Neil. The returned id filters the rights join in the next query.
                string UserId = FunctionClassObj.ExecuteScalarString("SELECT User_Id From Portal_user_master where User_Name='" + Request.QueryString["PandaCode"].ToString().Replace("'", "''") + "'");
                // When Sub_Menu_Name is null, the row's Menu_Name moves up to the second level. A
                // Master row with Form_Url X.aspx gets the URL ../Master/X.aspx?PandaCode=...,
                // while Home rows skip the type folder. Home, Master and Report sort as A, B and
                // C.
                this.dtTemp = FunctionClassObj.GetData("SELECT Menu_Type,ISNULL(Convert(Varchar,Sub_Menu_Name),Menu_Name) Sub_Menu_Type,CASE WHEN Sub_Menu_Name IS NULL THEN NULL ELSE Menu_Name END Menu_Name,CASE WHEN MENU_Type='Home' THEN '../'+Form_Url ELSE '../'+menu_type+'/'+Form_Url END +'?PandaCode='+'" + Request.QueryString["PandaCode"].ToString().Replace("'", "''") + "' Form_Url,Left_icon_Path,ISeperator FROM PORTAL_Rights_Master JOIN PORTAL_Menu_Master ON PORTAL_Rights_Master.Form_Id = PORTAL_Menu_Master.Form_Id WHERE Type='Sales' AND Form_Open = 1 AND Show_In_Menu =1 AND User_Id = '" + UserId + "' ORDER BY CASE WHEN Menu_Type = 'Home' THEN 'A' WHEN Menu_Type = 'Master' THEN 'B' WHEN Menu_Type = 'Report' THEN 'C' ELSE Menu_Type END,Portal_Menu_Master.Sub_Menu_Type,Order_No");
            }
            else if (Convert.ToString(Session["UserId"]) == "1")
            {
                // No rights join is used here, so Form_Open is not checked and no PandaCode suffix
                // is added.
                dtTemp = FunctionClassObj.GetData("SELECT  Menu_Type,ISNULL(Convert(Varchar,Sub_Menu_Name),Menu_Name) Sub_Menu_Type,CASE WHEN Sub_Menu_Name IS NULL THEN NULL ELSE Menu_Name END Menu_Name,CASE WHEN MENU_Type='Home' THEN '../'+Form_Url ELSE '../'+menu_type+'/'+Form_Url END Form_Url,Left_icon_Path,ISeperator FROM PORTAL_Menu_Master WHERE Type='Sales' AND Show_In_Menu =1 ORDER BY CASE WHEN Menu_Type = 'Home' THEN 'A' WHEN Menu_Type = 'Master' THEN 'B'  WHEN Menu_Type = 'Report' THEN 'C' ELSE Menu_Type  END,Portal_Menu_Master.Sub_Menu_Type,Order_No");
            }
            else
            {
                // A missing session value becomes an empty string in the User_Id filter.
                dtTemp = FunctionClassObj.GetData("SELECT Menu_Type,ISNULL(Convert(Varchar,Sub_Menu_Name),Menu_Name) Sub_Menu_Type,CASE WHEN Sub_Menu_Name IS NULL THEN NULL ELSE Menu_Name END Menu_Name,CASE WHEN MENU_Type='Home' THEN '../'+Form_Url ELSE '../'+menu_type+'/'+Form_Url END Form_Url,Left_icon_Path,ISeperator FROM PORTAL_Rights_Master JOIN PORTAL_Menu_Master ON PORTAL_Rights_Master.Form_Id = PORTAL_Menu_Master.Form_Id WHERE Type='Sales' AND Form_Open = 1 AND Show_In_Menu =1 AND User_Id = '" + Convert.ToString(Session["UserId"]) + "' ORDER BY CASE WHEN Menu_Type = 'Home' THEN 'A' WHEN Menu_Type = 'Master' THEN 'B' WHEN Menu_Type = 'Report' THEN 'C' ELSE Menu_Type END,Portal_Menu_Master.Sub_Menu_Type,Order_No");
            }

            Menu1.DataSource = dtTemp;
            // Each pipe-separated column is one menu level, starting from the top.
            Menu1.DataFields = "Menu_Type|Sub_Menu_Type|Menu_Name";

            EO.Web.DataBinding NavigateUrlBind = new EO.Web.DataBinding();
            EO.Web.DataBinding LeftIconNavigateUrlBind = new EO.Web.DataBinding();
            EO.Web.DataBinding IsSeparatorBind = new EO.Web.DataBinding();

            NavigateUrlBind.DataField = "Form_Url";
            NavigateUrlBind.Property = "NavigateUrl";

            LeftIconNavigateUrlBind.DataField = "Left_icon_Path";
            // Sets the Url of each item's LeftIcon.
            LeftIconNavigateUrlBind.Property = "LeftIcon-Url";

            IsSeparatorBind.DataField = "ISeperator";
            IsSeparatorBind.Property = "IsSeparator";

            Menu1.EnableKeyboardNavigation = true;

            Menu1.Bindings.Add(NavigateUrlBind);
            Menu1.Bindings.Add(LeftIconNavigateUrlBind);
            Menu1.Bindings.Add(IsSeparatorBind);

            // Must run after the source, the fields and all bindings are set.
            Menu1.DataBind();
        }
    }
}
