/*
 * Shows a monthly satisfaction trend for a chosen year, region, report type and question. On first
 * load, BindYear fills the year list, the current year is selected, and FillGraph runs a stored
 * procedure and binds its result to GridView1. The search button copies the report type text into
 * a hidden field and reruns FillGraph.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class CustomerReportService_ProcessSatisfactionTrend : MyDataPage
{
    /// <summary>
    /// Shared by every FillGraph call, which clears it and then replaces it with the query result.
    /// </summary>
    DataTable dtData = new DataTable();
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            BindYear(ref ddlYear);
            FunctionClassObj.SelectDropDown(ref ddlYear, DateTime.Now.ToString("yyyy"));
            FillGraph();
        }
    }
    public void BindYear(ref DropDownList ddl)
    {
        // Years run from 2015 through the current year inclusive; in 2018 the list is 2015, 2016,
        // 2017, 2018, and before 2015 only 2015 is added.
        int year = 2015;
        int currentYear = Convert.ToInt32(DateTime.Now.ToString("yyyy"));

        ddl.Items.Add(year.ToString());
        for (; currentYear > year; year++)
        {
            ddl.Items.Add((year + 1).ToString());
        }
    }
    private void FillGraph()
    {
        string StrSql = "";
        dtData.Clear();
        string SelectedQuestion=string.Empty;
         
        // Maps the question text to a one-letter code; any text that matches neither case falls
        // through to "C".
        if(ddlQuestion.Text=="Overall Service Experience")
        {
            SelectedQuestion = "A";

        }
        else if (ddlQuestion.Text == "Service Advisor Overall")
        {
            SelectedQuestion = "B";

        }
        else
        {
            SelectedQuestion = "C";
        }

        // "All" sends an empty region argument; single quotes in text values are doubled because
        // the values are joined into SQL string literals.
        if (dbregion.Text == "All")
        {
            StrSql = "EXEC sp_ProcessSatisfactionTrend '','" + ReportType.SelectedItem.Text.Replace("'", "''") + "','" + ddlYear.Text.Replace("'", "''") + "','" + SelectedQuestion + "'";
        }
        else
        {
            StrSql = "EXEC sp_ProcessSatisfactionTrend '" + dbregion.Text.Replace("'", "''") + "','" + ReportType.SelectedItem.Text.Replace("'", "''") + "','" + ddlYear.Text.Replace("'", "''") + "','" + SelectedQuestion + "'";

        }
        dtData = FunctionClassObj.GetData("", StrSql);

        // Only report type indexes 0, 1, 2 and 4 fill the month fields, reading columns 1 to 12 of
        // the first row (column 1 is January) and turning blanks into "0".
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
        // Set before FillGraph so the hidden field holds the report type text of this search.
        GraphName.Value = ReportType.SelectedItem.Text;
        FillGraph();//Fill Graph
    }
}
