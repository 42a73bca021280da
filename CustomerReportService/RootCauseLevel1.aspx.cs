/*
 * Builds a root-cause trend report for a chosen region, month and year. On the first request it
 * fills the year list and draws the report. The search button records the region and redraws.
 * FillGraph runs a stored procedure, copies nine column values of its first result row into page
 * value controls, and binds the whole result to a grid.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Data.OleDb;

public partial class CustomerReportService_RootCauseLevel1 : MyDataPage
{
    DataTable dtData = new DataTable();

    protected void Page_Load(object sender, EventArgs e)
    {
        // Only the first request builds the year list, so postbacks keep the user's selection.
        if (!IsPostBack)
        {               
            BindYear(ref ddlYear);
            FunctionClassObj.SelectDropDown(ref ddlYear, DateTime.Now.ToString("yyyy"));      
            FillGraph();
           
        }
    }
    public void BindYear(ref DropDownList ddl)
    {
        // Adds 2015, then each following year up to the current one; in 2017 the list is 2015,
        // 2016, 2017.
        int FromYear = 2015;
        int ToYear = Convert.ToInt32(DateTime.Now.ToString("yyyy"));
        ddl.Items.Add(FromYear.ToString());
        for (int i = FromYear; i < ToYear; i++)
        {
            
            ddl.Items.Add((i + 1).ToString());
        }
    }    
    private void FillGraph()
    {
        string strSqlText="";
        dtData.Clear();
        // "National" is sent as an empty region argument.
        if (ddlregion.Text == "National")
        {
            // Single quotes are doubled so each value stays inside its SQL string literal.
            strSqlText = "EXEC sp_RootCause1Trend '','" + ddlmonth.SelectedValue.Replace("'", "''") + "','" + ddlYear.Text.Replace("'", "''") + "'";
        }
        else
        {
            strSqlText = "EXEC sp_RootCause1Trend '" + ddlregion.Text.Replace("'", "''") + "','" + ddlmonth.SelectedValue.Replace("'", "''") + "','" + ddlYear.Text.Replace("'", "''") + "'";
        }
        dtData = FunctionClassObj.GetData("", strSqlText);

        // Reads only the first row and skips column 0. It needs at least one row and ten columns.
        // Blank cells, including database nulls, become "0".
        CTNVpercent.Value = dtData.Rows[0][1].ToString() == "" ? "0" : dtData.Rows[0][1].ToString();
        DFNGpercent.Value = dtData.Rows[0][2].ToString() == "" ? "0" : dtData.Rows[0][2].ToString();
        DHApercent.Value = dtData.Rows[0][3].ToString() == "" ? "0" : dtData.Rows[0][3].ToString();
        FCpercent.Value = dtData.Rows[0][4].ToString() == "" ? "0" : dtData.Rows[0][4].ToString();
        NSWFIpercent.Value = dtData.Rows[0][5].ToString() == "" ? "0" : dtData.Rows[0][5].ToString();
        Otherpercent.Value = dtData.Rows[0][6].ToString() == "" ? "0" : dtData.Rows[0][6].ToString();
        PQRpercent.Value = dtData.Rows[0][7].ToString() == "" ? "0" : dtData.Rows[0][7].ToString();
        PQWVCpercent.Value = dtData.Rows[0][8].ToString() == "" ? "0" : dtData.Rows[0][8].ToString();
        PSFSTpercent.Value = dtData.Rows[0][9].ToString() == "" ? "0" : dtData.Rows[0][9].ToString();

        GridView1.DataSource = dtData;
        GridView1.DataBind();
    }
    protected void btnsearch_Click1(object sender, EventArgs e)
    {

        // The chosen region is stored before the redraw.
        GraphName.Value = ddlregion.Text;
        FillGraph();
    }
}
