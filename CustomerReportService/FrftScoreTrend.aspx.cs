/*
 * Builds a month-by-month trend for a chosen region, report type and year. The first load fills
 * the year list, selects the current year and draws the data. The search button draws it again
 * with the current selections. FillGraph runs a stored procedure built from the three selections,
 * copies month columns from the first result row into hidden fields for some report types, and
 * binds the whole table to the grid.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
public partial class CustomerReportService_FrftScoreTrend : MyDataPage
{

    /// <summary>
    /// Holds the result of the latest FillGraph call within the current request.
    /// </summary>
    DataTable dtData = new DataTable();


    protected void Page_Load(object sender, EventArgs e)
    {

        if (!IsPostBack)
        {
            // This runs only on the first request, so the year list is built once and kept across
            // postbacks.
            BindYear(ref ddlYear);
            FunctionClassObj.SelectDropDown(ref ddlYear, DateTime.Now.ToString("yyyy"));
            FillGraph();
        }
    }

    public void BindYear(ref DropDownList ddl)
    {
        int iYearFrom = 2015;
        int iYearTo = Convert.ToInt32(DateTime.Now.ToString("yyyy"));
        ddl.Items.Add(iYearFrom.ToString());
        // Adds the start year and then each later year up to the current one. If the current year
        // is before the start year, only the start year is listed.
        for (int i = iYearFrom; i < iYearTo; i++)
        {

            ddl.Items.Add((i + 1).ToString());

        }
    }

    private static string SqlText(string value)
    {
        // Doubles each single quote so the value stays inside its quoted SQL literal. Null becomes
        // an empty string.
        return value == null ? "" : value.Replace("'", "''");
    }

    private void FillGraph()
    {
        string query = "";

        trendPercent.Value = "89";

        dtData.Clear();
        // "All" sends an empty region argument instead of the literal text.
        if (dbregion.Text == "All")
        {
            query = "EXEC sp_FRFTTrend '','" + SqlText(ReportType.SelectedItem.Text) + "','" + SqlText(ddlYear.Text) + "'";            
        }
        else
        {
            query = "EXEC sp_FRFTTrend '" + SqlText(dbregion.Text) + "','" + SqlText(ReportType.SelectedItem.Text) + "','" + SqlText(ddlYear.Text) + "'";            
        }

        dtData = FunctionClassObj.GetData("", query);

        // Only report indexes 0, 1, 2 and 4 read month columns. Columns 1 to 12 of the first row
        // map to January through December, and an empty cell becomes "0".
        if (ReportType.SelectedIndex <= 2 || ReportType.SelectedIndex == 4)
        {
            avgjan.Value = dtData.Rows[0][1].ToString() == "" ? "0" : dtData.Rows[0][1].ToString();
            avgfeb.Value = dtData.Rows[0][2].ToString() == "" ? "0" : dtData.Rows[0][2].ToString();
            avgmar.Value = dtData.Rows[0][3].ToString() == "" ? "0" : dtData.Rows[0][3].ToString();
            avgapr.Value = dtData.Rows[0][4].ToString() == "" ? "0" : dtData.Rows[0][4].ToString();
            avgmay.Value = dtData.Rows[0][5].ToString() == "" ? "0" : dtData.Rows[0][5].ToString();
            avgjun.Value = dtData.Rows[0][6].ToString() == "" ? "0" : dtData.Rows[0][6].ToString();
            avgjul.Value = dtData.Rows[0][7].ToString() == "" ? "0" : dtData.Rows[0][7].ToString();
            avgaug.Value = dtData.Rows[0][8].ToString() == "" ? "0" : dtData.Rows[0][8].ToString();
            avgsep.Value = dtData.Rows[0][9].ToString() == "" ? "0" : dtData.Rows[0][9].ToString();
            avgoct.Value = dtData.Rows[0][10].ToString() == "" ? "0" : dtData.Rows[0][10].ToString();
            avgnov.Value = dtData.Rows[0][11].ToString() == "" ? "0" : dtData.Rows[0][11].ToString();
            avgdec.Value = dtData.Rows[0][12].ToString() == "" ? "0" : dtData.Rows[0][12].ToString();
        }

        GridView1.DataSource = dtData;
        GridView1.DataBind();

    }

    protected void btnsearch_Click(object sender, EventArgs e)
    {
        // Stores the selected report text before FillGraph redraws the data.
        GraphName.Value = ReportType.SelectedItem.Text;
        FillGraph();
    }
}
