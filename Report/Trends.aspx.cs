/*
 * Builds a dealer satisfaction report page that checks for a logged-in user, fills its filter
 * drop-downs by user type, and on request runs one of two SQL reports, shown in a grid or sent as
 * an Excel export. The search and export buttons both go through GetData. GetData first computes
 * an overall weighted score and sample size, then either ranks ten dealers by how far they move
 * that score or lists hot-alert counts and rates for each dealer. Filters are read from the
 * region, month, dealer and RSM drop-downs and the AreaDealers session value at the moment of the
 * click.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.CodeDom.Compiler;
using System.Drawing;

public partial class Trends : MyDataPage, System.Web.SessionState.IRequiresSessionState
{
    DataTable dtData = new DataTable();

    protected void Page_Load(object sender, EventArgs e)
    {
        // Without a UserId the user is sent to login; Response.Redirect with one argument ends the
        // response, so the Session reads below are not reached for such requests.
        if (Session["UserId"] == null)
        {
            Response.Redirect("~/login.aspx");
        }

        if (!IsPostBack)  // If the page is not a re-post, then do the following stuff:
        {
            FunctionClassObj.BindDropDown(ref RsmName, "", "SELECT DISTINCT RSM_NAME,RSM_NAME FROM Ford_Dealer_Master ORDER BY 1");
            // ADMIN and DEALER users get every dealer code, DOM users only the codes in
            // AreaDealers, and any other user type gets no dealer list from this code.
            if (Session["UserType"].ToString() == "ADMIN" || Session["UserType"].ToString() == "DEALER")
            {
                FunctionClassObj.BindDropDown(ref Dealers, "", "select distinct Panda_Code_Sales,Panda_Code_Sales from Ford_Dealer_Master ORDER BY 1");
                if (Session["UserType"].ToString() == "DEALER")
                {
                    // A dealer's login name is treated as its dealer code, and disabling the list
                    // keeps the report on that one code.
                    FunctionClassObj.SelectValue(ref Dealers,Session["UserName"].ToString());
                    Dealers.Enabled = false;
                }
            }
            else if (Session["UserType"].ToString() == "DOM")
            {
                // AreaDealers is placed inside IN(...) as it stands, so it must already be a
                // comma-separated list of quoted codes.
                FunctionClassObj.BindDropDown(ref Dealers, "", "select distinct Panda_Code_Sales,Panda_Code_Sales from Ford_Dealer_Master WHERE Panda_Code_Sales IN(" + Session["AreaDealers"].ToString() + ") ORDER BY 1");
            }
            
        }
        // Runs on every request, postbacks included, so the export button is registered again each
        // time.
        Master.registerpostback(btnExcel);
        // Cleared on each request so that a "Record not found" message from an earlier search does
        // not carry over.
        lblMsg.Text = "";

      
    }

    /// <summary>
    /// Search and export share GetData and differ only in the mode string.
    /// </summary>
    protected void btnSearch_Click(object sender, EventArgs e)
    {
        GetData("Show");
    }

    /// <summary>
    /// A mode of "Show" binds the on-page grid, and any other value exports the same query to
    /// Excel.
    /// </summary>
    private void GetData(string sType)
    {
        // These defaults stay in place only when the score query returns no row.
        string NPS = "0";
        string SAMPLE_DATA = "0";
        string strSql="";
        // Each answer counts as 5→1.0, 4→0.75, 3→0, 2→-0.75 or 1→-1.0, and the sum is scaled to a
        // percentage of the answers. For example, six 5s, two 4s and two 1s give 6+1.5-2=5.5,
        // which becomes 5.5*100/10=55. Only the latest log per sales record with one of the listed
        // call statuses counts, and only records in the current year.
        DataTable dtNps = FunctionClassObj.GetData("", "select CONVERT(DECIMAL(10,0),(SUM(PRODUCT)*100)/SUM(SAMPLE_DATA)) PRODUCT,SUM(SAMPLE_DATA) SAMPLE_DATA from (SELECT Sales_Experience,ISNULL(CASE " +
                " WHEN Sales_Experience='5' THEN 1.0 * COUNT(Sales_Experience) WHEN  Sales_Experience='4' THEN .75 * COUNT(Sales_Experience) WHEN " +
                " Sales_Experience='3' THEN 0.0 * COUNT(Sales_Experience) WHEN  Sales_Experience='2' THEN -0.75 * COUNT(Sales_Experience) WHEN " +
                " Sales_Experience='1' THEN -1.0 * COUNT(Sales_Experience) END,0) Product,SUM(CASE WHEN Sales_Experience IN ('1','2','3','4','5') THEN 1 " +
                " ELSE 0 END) SAMPLE_DATA  FROM Ford_Sales_Master  " +
                " JOIN (SELECT Master_Id,MAX(LOG_ID) MaxLOGID FROM Ford_Sales_Log  WHERE CallStatus " +
                " IN('Validated','NI Validated','Close To Satisfaction', " +
                " 'Work in Progress') GROUP BY Master_Id ) AS Ford_Sales_Log1 ON Ford_Sales_Log1.Master_Id=Ford_Sales_Master.Master_Id  " +
                " JOIN Ford_Sales_Log ON Ford_Sales_Log.Log_Id=Ford_Sales_Log1.MaxLOGID  JOIN (select distinct Dealer_Code_Bill_to,Panda_Code_Sales,Region from Ford_Dealer_Master) " +
                " AS Ford_Dealer_Master ON Ford_Dealer_Master.Dealer_Code_Bill_to=Ford_Sales_Master.Dlr_code   WHERE 1=1  and YEAR(start_time)=YEAR(GETDATE())" + 
                (ddlRegion.SelectedIndex > 0 ? " AND REGION='" + ddlRegion.SelectedValue.Replace("'", "''") + "'" : "") + (ddlChartType.SelectedIndex > 0 ? " AND MONTH(START_TIME)=" + FunctionClassObj.StringToInt(ddlChartType.SelectedValue) : "") +
                " GROUP BY Sales_Experience) as t1 ");
        if (dtNps.Rows.Count > 0)
        {
            NPS = dtNps.Rows[0]["PRODUCT"].ToString();
            SAMPLE_DATA = dtNps.Rows[0]["Sample_Data"].ToString();
        }

        // Indexes 1 and 2 pick the ten-dealer ranking. Index 1 sorts it descending and index 2
        // ascending.
        if (ReportType.SelectedIndex == 1 || ReportType.SelectedIndex == 2)
        {
            TrendName.Text = ddlChartType.SelectedItem.Text + "(" + ddlQuestion.SelectedItem.Text + ")";

             // Impact Score is (overall score − dealer score) × dealer sample. With an overall
             // score of 55 and a dealer scoring 30 on 4 answers, it is (55−30)*4=100. NPS IMPACT
             // divides that by the overall sample, so 100/200 gives 0.5. Descending order puts the
             // dealers furthest below the overall score first. This query filters only by region,
             // month and current year, not by dealer or RSM.
             strSql = "SELECT TOP 10 Panda_Code_Sales [Panda Code]," +
                    " Dealer_Name [Name]," +
                    " CONVERT(DECIMAL(6,2),(" + FunctionClassObj.StringToInt(NPS) + "-(SUM(Product)*100)/NULLIF(SUM(SAMPLE_DATA),0))*SUM(sample_data),2) [Impact Score]," +
                    " SUM(sample_data) [Sample Data], convert(decimaL(6,2),CONVERT(DECIMAL(6,2),(" + FunctionClassObj.StringToInt(NPS) + "-(SUM(Product)*100)/NULLIF(SUM(SAMPLE_DATA),0))*SUM(sample_data),2)/" + FunctionClassObj.StringToInt(SAMPLE_DATA) + ") [NPS IMPACT]" +
                    " from (SELECT   Panda_Code_Sales, Dealer_Name, SUM(CASE WHEN Sales_Experience IN('1','2','3','4','5') THEN 1 ELSE 0 END) SAMPLE_DATA," +
                    "ISNULL(CASE  WHEN Sales_Experience='5' THEN 1.0 * COUNT(Sales_Experience)   WHEN  Sales_Experience='4' THEN .75 * COUNT(Sales_Experience)   WHEN  " +
                    " Sales_Experience='3' THEN 0.0 * COUNT(Sales_Experience)   WHEN  Sales_Experience='2' THEN -0.75 * COUNT(Sales_Experience)   WHEN  Sales_Experience='1' " +
                    " THEN -1.0 * COUNT(Sales_Experience) END,0) Product  FROM Ford_Sales_Master  " +
                    " JOIN (SELECT Master_Id,MAX(LOG_ID) MaxLOGID FROM Ford_Sales_Log WHERE CallStatus IN" +
                    " ('Validated','NI Validated','Close To Satisfaction','Work in Progress') " +
                    " GROUP BY Master_Id )  AS Ford_Sales_Log1 ON Ford_Sales_Log1.Master_Id=Ford_Sales_Master.Master_Id " +
                    " JOIN Ford_Sales_Log ON Ford_Sales_Log.Log_Id=Ford_Sales_Log1.MaxLOGID  JOIN (select distinct Dealer_Code_Bill_to,Panda_Code_Sales,Region from Ford_Dealer_Master) " +
                    " AS Ford_Dealer_Master ON Ford_Dealer_Master.Dealer_Code_Bill_to=Ford_Sales_Master.Dlr_code  WHERE 1=1  and YEAR(start_time)=YEAR(GETDATE()) " +
                    (ddlRegion.SelectedIndex > 0 ? " AND REGION='" + ddlRegion.SelectedValue.Replace("'", "''") + "'" : "") +
                    (ddlChartType.SelectedIndex > 0 ? " AND MONTH(START_TIME)=" + FunctionClassObj.StringToInt(ddlChartType.SelectedValue) : "") +
                    " GROUP BY Panda_Code_Sales ,Sales_Experience,Dealer_Name ) AS Bottomdlr " +
                    " GROUP BY Panda_Code_Sales, Dealer_Name order by " +
                    "  CONVERT(DECIMAL(6,2),(" + FunctionClassObj.StringToInt(NPS) + "-(SUM(Product)*100)/NULLIF(SUM(SAMPLE_DATA),0))*SUM(sample_data),2) " + (ReportType.SelectedIndex == 1 ? " DESC" : "ASC") + " ";
        }
        else
        {
            // The title uses the report type text here and the question text in the ranking
            // branch.
            TrendName.Text = ddlChartType.SelectedItem.Text + "(" + ReportType.SelectedItem.Text + ")";

            // A hot alert is an answer of 1 or 2, or a record with MANUAL_TAGGING 'Yes'. PercentDS
            // and PercentReopen are integer percentages of hot alerts, so 3 of 7 gives 300/7=42.
            // NULLIF makes them NULL for a dealer with no hot alerts. A chosen dealer overrides
            // AreaDealers, and there is no year filter in this query.
            strSql = "SELECT Panda_Code_Sales [Dealer Code],Region,RSM_NAME RSM,Dealer_Name [Dealer Name], SUM(CASE WHEN StatusDealer='Close To Dissatisfaction' THEN 1 ELSE 0 END) CountDS," +
                 " SUM(CASE WHEN FinalHaStatus='Reopen' THEN 1 ELSE 0 END) CountReOpen, SUM(CASE WHEN Sales_Experience IN('1','2') OR MANUAL_TAGGING='Yes'" +
                 " THEN 1 ELSE 0 END) Hotalerts, ((SUM(CASE WHEN StatusDealer='Close To Dissatisfaction' THEN 1 ELSE 0 END)*100)" +
                 " /NULLIF(SUM(CASE WHEN Sales_Experience IN('1','2') OR MANUAL_TAGGING='Yes' THEN 1 ELSE 0 END),0)) PercentDS, " +
                 " ((SUM(CASE WHEN FinalHaStatus='Reopen' THEN 1 ELSE 0 END)*100)/NULLIF(SUM(CASE WHEN Sales_Experience IN('1','2') OR MANUAL_TAGGING='Yes'" +
                 " THEN 1 ELSE 0 END),0)) PercentReopen FROM Ford_Sales_Master  JOIN (SELECT Master_Id,MAX(LOG_ID) MaxLOGID FROM Ford_Sales_Log WHERE " +
                 " CallStatus IN('Validated','NI Validated','Close To Satisfaction','Work in Progress') GROUP BY Master_Id)  AS Ford_Sales_Log1 " +
                 " ON Ford_Sales_Log1.Master_Id=Ford_Sales_Master.Master_Id  JOIN " +
                 " Ford_Sales_Log ON Ford_Sales_Log.Log_Id=Ford_Sales_Log1.MaxLOGID JOIN (select distinct Dealer_Code_Bill_to,Dealer_Code_Ship_to,Panda_Code_Sales,Region,RSM_NAME from Ford_Dealer_Master) " +
                 " AS Ford_Dealer_Master ON Ford_Dealer_Master.Dealer_Code_Bill_to=Ford_Sales_Master.Dlr_code WHERE 1=1"
                   + (ddlRegion.SelectedIndex > 0 ? " AND REGION='" + ddlRegion.SelectedValue.Replace("'", "''") + "'" : "") +
                   (Dealers.SelectedIndex > 0 ? " AND Panda_Code_Sales='" + Dealers.SelectedValue.Replace("'", "''") + "'" : Convert.ToString(Session["AreaDealers"]) != "" ? " AND Panda_Code_Sales IN (" + Session["AreaDealers"].ToString() + ")" : "") +
                   (RsmName.SelectedIndex > 0 ? " AND RSM_NAME='" + RsmName.SelectedValue.Replace("'", "''") + "'" : "") +
                   (FunctionClassObj.StringToInt(ddlChartType.SelectedValue) > 0 ? " AND Month(Start_time)=" + FunctionClassObj.StringToInt(ddlChartType.SelectedValue) : "") +
                  " GROUP BY Panda_Code_Sales,Region,RSM_NAME,Dealer_Name";
        }
        if (sType == "Show")
        {

            // The result is also stored in dtTemp as well as bound to the grid.
            GridView1.DataSource = dtTemp = FunctionClassObj.GetData("", strSql);
            GridView1.DataBind();
            if (GridView1.Rows.Count <= 0)
            {
                lblMsg.Text = "Record not found !!";
            }
        }
        else
        {
            // A separate grid is built for the export so the on-page grid keeps its current data.
            // The file is always named AdminReport.xls.
            GridView dgExport = new GridView();
            dgExport.DataSource = FunctionClassObj.GetData("", strSql);
            dgExport.DataBind();
            ExportData(dgExport, "AdminReport.xls", "Excel");
        }
        

    }

    protected void GridView1_Sorting(object sender, GridViewSortEventArgs e)
    {
        // NOT REQUIRED
    }

    /// <summary>
    /// Exports whatever the current filters select, without needing a search first.
    /// </summary>
    protected void btnExcel_Click(object sender, EventArgs e)
    {
        GetData("Excel");
    }
}
