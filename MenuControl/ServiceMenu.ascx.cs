/*
 * Builds the service menu on the first request only. It picks one of three SQL queries based on
 * how the caller is identified: first by the PandaCode query string, then by session user id. The
 * matching rows are loaded into a DataTable and bound to the menu. Rows nest through the
 * pipe-separated data fields, and three bindings copy each row's URL, left icon and separator flag
 * onto its menu item.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class MenuControl_ServiceMenu : System.Web.UI.UserControl
{
    /// <summary>
    /// Helper that runs the user lookup and the menu queries.
    /// </summary>
    private FunctionClass FunctionClassObj = new FunctionClass();

    /// <summary>
    /// Holds the rows from whichever query branch ran and serves as the menu's data source.
    /// </summary>
    private DataTable dtTemp;
    private DataTable dtMain;
    private DataTable dtSub;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Skipped on postbacks, so the queries are not rerun and the three bindings are not added
        // again.
        if (!IsPostBack)
        {
            // Removes any existing items so that only the data-bound rows appear.
            Menu1.Items.Clear();
            if (Request.QueryString["PandaCode"] != null)
            {
                // Maps the PandaCode user name to its User_Id. Single quotes are doubled so the
                // value stays inside the SQL string literal.
                string UserCode = FunctionClassObj.ExecuteScalarString("SELECT User_Id From Portal_user_master where User_Name='" + Request.QueryString["PandaCode"].ToString().Replace("'", "''") + "'");
                // Same rights-filtered query as the final branch, except each Form_Url also gets
                // ?PandaCode=value appended so the links carry the code. The ORDER BY maps Home,
                // Master and Report to A, B and C, so they sort ahead of the other menu types.
                dtTemp = FunctionClassObj.GetData("SELECT CASE WHEN Menu_Type='CustomerReportService' THEN 'Customer Report' WHEN Menu_Type='ServiceSummaryReport' THEN 'Summary Report' ELSE Menu_Type END Menu_Type,ISNULL(Convert(Varchar,Sub_Menu_Name),Menu_Name) Sub_Menu_Type,CASE WHEN Sub_Menu_Name IS NULL THEN NULL ELSE Menu_Name END Menu_Name,CASE WHEN MENU_Type='Home' THEN '../'+Form_Url ELSE '../'+menu_type+'/'+Form_Url END +'?PandaCode='+'" + Request.QueryString["PandaCode"].ToString().Replace("'", "''") + "' Form_Url,Left_icon_Path,ISeperator FROM PORTAL_Rights_Master JOIN PORTAL_Menu_Master ON PORTAL_Rights_Master.Form_Id = PORTAL_Menu_Master.Form_Id WHERE PORTAL_Menu_Master.Type='Service' and Form_Open = 1 AND Show_In_Menu =1 AND  User_Id = '" + Convert.ToString(UserCode).Replace("'", "''") + "' ORDER BY CASE WHEN Menu_Type = 'Home' THEN 'A' WHEN Menu_Type = 'Master' THEN 'B' WHEN Menu_Type = 'Report' THEN 'C' ELSE Menu_Type END,Portal_Menu_Master.Sub_Menu_Type,Order_No");
            }
            else if (Convert.ToString(Session["UserId"]) == "1")
            {
                // User id 1 gets every service row with Show_In_Menu = 1, with no rights join and
                // no Form_Open check.
                dtTemp = FunctionClassObj.GetData("SELECT  CASE WHEN Menu_Type='CustomerReportService' THEN 'Customer Report' WHEN Menu_Type='ServiceSummaryReport' THEN 'Summary Report' ELSE Menu_Type END Menu_Type,ISNULL(Convert(Varchar,Sub_Menu_Name),Menu_Name) Sub_Menu_Type,CASE WHEN Sub_Menu_Name IS NULL THEN NULL ELSE Menu_Name END Menu_Name,CASE WHEN MENU_Type='Home' THEN '../'+Form_Url ELSE '../'+menu_type+'/'+Form_Url END Form_Url,Left_icon_Path,ISeperator FROM PORTAL_Menu_Master WHERE PORTAL_Menu_Master.Type='Service' and  Show_In_Menu =1 ORDER BY CASE WHEN Menu_Type = 'Home' THEN 'A' WHEN Menu_Type = 'Master' THEN 'B'  WHEN Menu_Type = 'Report' THEN 'C' ELSE Menu_Type  END,Portal_Menu_Master.Sub_Menu_Type,Order_No");
            }
            else
            {
                // Other users get only the forms that their session user id has open in
                // PORTAL_Rights_Master.
                dtTemp = FunctionClassObj.GetData("SELECT CASE WHEN Menu_Type='CustomerReportService' THEN 'Customer Report' WHEN Menu_Type='ServiceSummaryReport' THEN 'Summary Report' ELSE Menu_Type END Menu_Type,ISNULL(Convert(Varchar,Sub_Menu_Name),Menu_Name) Sub_Menu_Type,CASE WHEN Sub_Menu_Name IS NULL THEN NULL ELSE Menu_Name END Menu_Name,CASE WHEN MENU_Type='Home' THEN '../'+Form_Url ELSE '../'+menu_type+'/'+Form_Url END Form_Url,Left_icon_Path,ISeperator FROM PORTAL_Rights_Master JOIN PORTAL_Menu_Master ON PORTAL_Rights_Master.Form_Id = PORTAL_Menu_Master.Form_Id WHERE PORTAL_Menu_Master.Type='Service' and Form_Open = 1 AND Show_In_Menu =1 AND User_Id = '" + Convert.ToString(Session["UserId"]).Replace("'", "''") + "' ORDER BY CASE WHEN Menu_Type = 'Home' THEN 'A' WHEN Menu_Type = 'Master' THEN 'B' WHEN Menu_Type = 'Report' THEN 'C' ELSE Menu_Type END,Portal_Menu_Master.Sub_Menu_Type,Order_No");
            }
            Menu1.DataSource = dtTemp;
            // Each field is one menu level. A row with no sub-menu name has Menu_Name null and
            // Sub_Menu_Type set to its Menu_Name, so it ends at level two. For example, Report,
            // Sales, null yields Report > Sales.
            Menu1.DataFields = "Menu_Type|Sub_Menu_Type|Menu_Name";

            // Create the arguments for the DataBinding.
            EO.Web.DataBinding db1 = new EO.Web.DataBinding();
            EO.Web.DataBinding db2 = new EO.Web.DataBinding();
            EO.Web.DataBinding db3 = new EO.Web.DataBinding();

            // Assign a database field to a menu item's property.
            db1.DataField = "Form_Url";
            db1.Property = "NavigateUrl";

            db2.DataField = "Left_icon_Path";
            db2.Property = "LeftIcon-Url";

            db3.DataField = "ISeperator";
            db3.Property = "IsSeparator";

            Menu1.EnableKeyboardNavigation = true;

            // Attach the DataBindings.
            Menu1.Bindings.Add(db1);
            Menu1.Bindings.Add(db2);
            // All three bindings must be added before DataBind, or the items are built without
            // URLs, icons or separators.
            Menu1.Bindings.Add(db3);

            // Bind the menu to the data.
            Menu1.DataBind();
        }
    }
}
