/*
 * Builds a summary report page that filters data by year, month, region, manager, consultant,
 * dealer and city, and shows the result in a grid or exports it. On the first load it fills the
 * filter lists and uses the query string or the user's session type to choose which dealers are
 * offered and whether the dealer and report type lists are locked. Both the search and export
 * buttons go through GetData, which builds one WHERE fragment and passes it with the report type
 * text to a stored procedure.
 */
using System;
using System.Web.SessionState;
using System.Data;
using System.Linq;
using System.Data.SqlClient;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class Customer_Reports_CustomerReports : MyDataPage, IRequiresSessionState
{
    /// <summary>
    /// Hides the base Master with a typed one; the cast throws if the page is given any other
    /// master page type.
    /// </summary>
    public ReportMasterPage Master
    {
        get { return (ReportMasterPage)base.Master; }
    }

    /// <summary>
    /// An empty override skips ASP.NET's check that server controls render inside a server form, so
    /// a control such as a grid that is not on the page can be rendered on its own.
    /// </summary>
    public override void VerifyRenderingInServerForm(Control control)
    {
    }

    #region Page Load Event

    protected void Page_Load(object sender, EventArgs e)
    {
        // Response.Redirect(string) ends the response, so no code below runs for a user who is not
        // signed in.
        if (Session["UserId"] == null) Response.Redirect("~/login.aspx");
        if (!IsPostBack)
        {
            FunctionClassObj.BindDropDown(ref RsmName, "", "SELECT DISTINCT RSM_NAME,RSM_NAME FROM Lanromex_Dealer_Master WHERE RSM_NAME !='' AND RSM_NAME IS NOT NULL ORDER BY 1");
            FunctionClassObj.BindDropDown(ref ddlCity, "", "SELECT DISTINCT M_City,M_City FROM Lanromex_Sales_Master WHERE M_City !='' AND M_City IS NOT NULL ORDER BY 1");
            FunctionClassObj.BindDropDown(ref Names, "", "SELECT DISTINCT Sales_Consultant_Name,Sales_Consultant_Name FROM Lanromex_Sales_Master WHERE Sales_Consultant_Name !='' AND Sales_Consultant_Name IS NOT NULL ORDER BY 1");
            
            BindYear(ref ddlYear);
            FunctionClassObj.SelectDropDown(ref ddlYear, DateTime.Now.ToString("yyyy"));
            // A PandaCode in the query string wins over the session type: that dealer is
            // preselected and both the dealer and report type lists are locked.
            if (Request.QueryString["PandaCode"] != null)
            {
                FunctionClassObj.BindDropDown(ref Dealers, "", "select distinct Panda_Code_Sales,Panda_Code_Sales from Lanromex_Dealer_Master ORDER BY 1");
                FunctionClassObj.SelectValue(ref Dealers, Request.QueryString["PandaCode"].ToString().Replace("'", ""));
                Dealers.Enabled = false;
                ReportType.Enabled = false;
            }
            else if (Session["UserType"].ToString() == "ADMIN" || Session["UserType"].ToString() == "DEALER")
            {
                FunctionClassObj.BindDropDown(ref Dealers, "", "select distinct Panda_Code_Sales,Panda_Code_Sales from Lanromex_Dealer_Master ORDER BY 1");
                if (Session["UserType"].ToString() == "DEALER")
                {
                    FunctionClassObj.SelectValue(ref Dealers, Session["AreaDealers"].ToString().Replace("'", ""));
                    Dealers.Enabled = false;
                    ReportType.Enabled = false;
                }
            }
            else if (Session["UserType"].ToString() == "DOM")
            {
                // A DOM user only sees dealers in the session's AreaDealers list, which is
                // inserted directly into the IN clause.
                FunctionClassObj.BindDropDown(ref Dealers, "", "select distinct Panda_Code_Sales,Panda_Code_Sales from Lanromex_Dealer_Master WHERE Panda_Code_Sales IN(" + Session["AreaDealers"].ToString() + ") ORDER BY 1");
            }
        }
        Master.registerpostback(Button2);
    }
    #endregion
    #region User Methods

    public void BindYear(ref DropDownList ddl)
    {
        // Lists every year from 2015 through the current year. In 2015 itself the loop does not
        // run and only 2015 is listed.
        int FirstYear = 2015; int CurrentYear = Convert.ToInt32(DateTime.Now.ToString("yyyy"));
        ddl.Items.Add(FirstYear.ToString());
        for (int k = FirstYear; k < CurrentYear; k++)
            ddl.Items.Add(Convert.ToString(k + 1));
    }

    private static string QuoteNested(string value)
    {
        // The value sits inside the procedure's quoted argument, so each quote becomes four. The
        // argument then receives two, the escaped form a literal inside that text needs. For
        // example, O'Neil becomes O''''Neil.
        return (value ?? "").Replace("'", "''''");
    }

    #endregion
    protected void btnSearch_Click(object sender, EventArgs e)
    {
        GetData("Show");
        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "check", "EnableDisable();", true);
    }
    private void GetData(string sType)
    {
        // Procedure used for both search and download

        string sSQL = "";
        string sWhere = "";

        sSQL = "";
        // The year filter is always added, so the fragment always starts with " AND". A month of 0
        // adds no month filter.
        sWhere = sWhere + " AND Year(Start_time)=" + FunctionClassObj.StringToInt(ddlYear.SelectedValue);
        if (FunctionClassObj.StringToInt(ddlMOnth.SelectedValue) > 0)
        {
            sWhere = sWhere + " AND MONTH(Start_time)=" + FunctionClassObj.StringToInt(ddlMOnth.SelectedValue);
        }
        // For each list, index 0 is taken as "all" and adds no filter.
        if (Zones.SelectedIndex > 0)
        {
            sWhere = sWhere + " AND Region=''" + QuoteNested(Zones.SelectedValue) + "''";
        }
        if (RsmName.SelectedIndex > 0)
        {
            sWhere = sWhere + " AND RSM_NAME=''" + QuoteNested(RsmName.SelectedValue) + "''";
        }
        if (Names.SelectedIndex > 0)
        {
            sWhere = sWhere + " AND Sales_Consultant_Name=''" + QuoteNested(Names.SelectedValue) + "''";
        }
        // A chosen dealer replaces the AreaDealers restriction. The list's quotes are doubled
        // once, so 'A','B' reaches the procedure as a quoted list. A missing session value
        // converts to "" and adds nothing.
        if (Dealers.SelectedIndex > 0)
        {
            sWhere = sWhere + " AND Panda_Code_Sales=''" + QuoteNested(Dealers.SelectedValue) + "''";
        }
        else if (Convert.ToString(Session["AreaDealers"]) != "")
        {
            sWhere = sWhere + " AND Panda_Code_Sales IN(" + Session["AreaDealers"].ToString().Replace("'", "''") + ")";
        }
        if (ddlCity.SelectedIndex > 0)
        {
            sWhere = sWhere + " AND M_City=''" + QuoteNested(ddlCity.SelectedValue) + "''";
        }
        sSQL = sSQL + "EXEC LanromexSummaryReports '" + ReportType.SelectedItem.Text.Replace("'", "''") + "','" + sWhere + "'";
        if (sType == "Show")
        {
            // The second report type is bound to GridView2 and every other type to GridView1, with
            // only the bound grid made visible.
            if (ReportType.SelectedIndex == 1)
            {
                GridView1.Visible = false;
                GridView2.Visible = true;
                GridView2.DataSource = (dtTemp = FunctionClassObj.GetData("", sSQL));
                GridView2.DataBind();
            }
            else
            {
                GridView1.Visible = true;
                GridView2.Visible = false;
                GridView1.DataSource = (dtTemp = FunctionClassObj.GetData("", sSQL));
                GridView1.DataBind();
            }
        }
        else
        {
            // The export binds a new grid that is not on the page. It runs the query again rather
            // than reusing dtTemp.
            GridView gvnew = new GridView();
            gvnew.DataSource = FunctionClassObj.GetData("", sSQL);
            gvnew.DataBind();
            ExportData(gvnew, "Summary.xls", "Excel");
        }
    }
    protected void Button2_Click(object sender, EventArgs e)
    {
        GetData("Excel");
    }
}
