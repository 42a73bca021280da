/*
 * Shows a zone trend table for a chosen year, chart type and question. On first load it fills the
 * year list, selects the current year and binds the results. The search button rebinds them.
 * FillGraph maps the question text to a letter code, builds a stored-procedure call from the three
 * choices and binds the returned table to GridView1.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Data.OleDb;

public partial class CustomerReportService_ZoneTrend : MyDataPage
{
    DataTable dtData = new DataTable();
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            BindYear(ref ddlYear);
            // Runs after BindYear so that the current year is already in the list when it is
            // selected.
            FunctionClassObj.SelectDropDown(ref ddlYear, DateTime.Now.ToString("yyyy"));
            FillGraph();
        }
    }

    public void BindYear(ref DropDownList ddl)
    {
        int start = 2015;
        int end = Convert.ToInt32(DateTime.Now.ToString("yyyy"));
        ddl.Items.Add(start.ToString());
        // Lists 2015 through the current year inclusive; in 2017 this gives 2015, 2016, 2017.
        for (int i = start; i < end; i++)
        {
            ddl.Items.Add((i + 1).ToString());
        }
    }
    #region ------Data Fill Graph Start-------- 
    private void FillGraph()
    {
        String strSQL = "";
        dtData.Clear();

        string val="";

        if(ddlquestion.Text=="Overall Service Experience")
        {
            val="A";
        }
        else if(ddlquestion.Text=="Service Advisor Overall")
        {
            val="B";
        }
        else if(ddlquestion.Text=="Vehicle Collection")
        {
            val="C";
        }
        else
        {
            // Any question text other than the three above maps to D.
            val="D";
        }

        // The user-chosen texts go through EscapeSql; val is one of the fixed letters set above.
        strSQL = "EXEC sp_ZoneTrend '" + EscapeSql(ddcharttype.SelectedItem.Text) + "','" + EscapeSql(ddlYear.Text) +"','"+val+"'";
        dtData = FunctionClassObj.GetData("", strSQL);

        GridView1.DataSource = dtData;
        GridView1.DataBind();
    }
    #endregion ------

    private static string EscapeSql(string value)
    {
        // Doubles each single quote, so O'Neil becomes O''Neil; null passes through unchanged.
        return value == null ? value : value.Replace("'", "''");
    }

    protected void btnsearch_Click1(object sender, EventArgs e)
    {
        FillGraph();
    }
}
