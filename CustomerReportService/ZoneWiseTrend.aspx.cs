/*
 * Runs a stored procedure for the chosen chart type and copies the first two result rows into the
 * Mtd and ytd zone fields, turning blank values into "0". It also binds the whole table to the
 * grid. The first load fills the page once, and the search button refills it.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class CustomerReportService_ZoneWiseTrend : MyDataPage
{
    DataTable dtData = new DataTable();
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            FillGraph();
        }
    }

   

    private void FillGraph()
    {
        string strSql = "";


        dtData.Clear();
        // Doubling single quotes keeps the selected text inside the quoted procedure argument.
        strSql = @"EXEC sp_ZoneWiseTrend '"+ ddcharttype.Text.Replace("'", "''") +"'";

        dtData = FunctionClassObj.GetData("", strSql);

        // The result needs at least two rows and five columns. Column 0 is skipped, and fewer rows
        // throws.
        Mtdnorth.Value = dtData.Rows[0][1].ToString() == "" ? "0" : dtData.Rows[0][1].ToString();
        Mtdeast.Value = dtData.Rows[0][2].ToString() == "" ? "0" : dtData.Rows[0][2].ToString();
        Mtdsouth.Value = dtData.Rows[0][3].ToString() == "" ? "0" : dtData.Rows[0][3].ToString();
        Mtdwest.Value = dtData.Rows[0][4].ToString() == "" ? "0" : dtData.Rows[0][4].ToString();

        ytdnorth.Value = dtData.Rows[1][1].ToString() == "" ? "0" : dtData.Rows[1][1].ToString();
        ytdeast.Value = dtData.Rows[1][2].ToString() == "" ? "0" : dtData.Rows[1][2].ToString();
        ytdsouth.Value = dtData.Rows[1][3].ToString() == "" ? "0" : dtData.Rows[1][3].ToString();
        ytdwest.Value = dtData.Rows[1][4].ToString() == "" ? "0" : dtData.Rows[1][4].ToString();

        GridView1.DataSource = dtData;
        GridView1.DataBind();
    }


    protected void btnsearch_Click1(object sender, EventArgs e)
    {
        // The chart name is stored before refilling, so it matches the new data.
        GraphName.Value=ddcharttype.SelectedItem.Text;
        FillGraph();
    }


}
