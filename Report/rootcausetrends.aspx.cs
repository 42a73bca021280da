/*
 * Builds a root-cause trend report from sales log data. The first request fills the year list and
 * the top-level root-cause list, then draws the graph. Choosing a level-one cause fills the
 * level-two list, and choosing a level-two cause fills the level-three list; each of these
 * choices, and the search button, calls BindGraph again. BindGraph uses ReportType to pick one of
 * three cause levels and builds a SQL count query filtered by year, optional month and optional
 * region. It pivots the result into a two-row Percent/Sample table for the GridView and writes
 * comma-joined percentages and cause names into hidden fields for a chart drawn outside this
 * class.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;

public partial class Trends : MyDataPage
{
    /// <summary>
    /// Pivot target filled by BindGraph, which adds columns to it; each shown handler calls
    /// BindGraph once per request, which keeps the "Root Cause" column from being added twice.
    /// </summary>
    DataTable dtData = new DataTable();
    /// <summary>
    /// Lists are filled only on the first request; on postbacks they keep their items and
    /// selections through view state.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // The years must be added before SelectDropDown runs, because the current year can
            // only be selected once it is an item.
            BindYear(ref ddlYear);
            FunctionClassObj.SelectDropDown(ref ddlYear, DateTime.Now.ToString("yyyy"));         
                                                     
            // Only the top cause level is filled here; the lower levels stay empty until a parent
            // cause is chosen.
            FunctionClassObj.BindDropDown(ref RootCause1, "", "SELECT DISTINCT Root_Cause,Root_Cause from ford_root_cause_master ORDER BY 1");
           
            

            BindGraph();
        }
    }
    /// <summary>
    /// Adds years in ascending order from 2015 through the current year. For example, in 2018 the
    /// loop runs for i = 2015 to 2017 and adds 2016, 2017 and 2018 after 2015. If the clock reads a
    /// year before 2015, only 2015 is listed.
    /// </summary>
    public void BindYear(ref DropDownList ddl)
    {
        int minYear = 2015;//Default Minimum Year
        int maxYear = Convert.ToInt32(DateTime.Now.ToString("yyyy"));
        ddl.Items.Add(minYear.ToString());
        for (int i = minYear; i < maxYear; i++)
        {
            ddl.Items.Add((i + 1).ToString());
        }
    }
    protected void btnSearch_Click(object sender, EventArgs e)
    {
        GraphName.Value = ReportType.SelectedItem.Text;
        BindGraph();
    }
    /// <summary>
    /// Fills level two with the children of the chosen level-one cause, then redraws so that a
    /// level-one report uses the new parent.
    /// </summary>
    protected void RootCause1_SelectedIndexChanged(object sender, EventArgs e)
    {
        FunctionClassObj.BindDropDown(ref RootCause2, "", "SELECT DISTINCT Root_Cause1,Root_Cause1 from ford_root_cause_master WHERE Root_Cause='" + RootCause1.SelectedValue.Replace("'", "''") + "' ORDER BY 1");
        BindGraph();
    }
    /// <summary>
    /// Fills level three with the children of the chosen level-two cause, then redraws so that a
    /// level-two report uses the new parent.
    /// </summary>
    protected void RootCause2_SelectedIndexChanged(object sender, EventArgs e)
    {
        FunctionClassObj.BindDropDown(ref RootCause3, "", "SELECT DISTINCT Root_Cause2,Root_Cause2 from ford_root_cause_master WHERE Root_Cause1='" + RootCause2.SelectedValue.Replace("'", "''") + "' ORDER BY 1");
        BindGraph();
    }    
    /// <summary>
    /// Builds and runs the count query for the selected cause level, then fills the grid and the
    /// GraphData and GraphCat hidden fields from its rows.
    /// </summary>
    private void BindGraph()
    {
        GraphName.Value = ReportType.SelectedItem.Text;
        TrendName.Text = ddlChartType.SelectedItem.Text + "(" + ReportType.SelectedItem.Text + ")";
        string SelectQuery = "";
        // Index 0 counts top-level causes across every cause in the master table, with no parent
        // filter.
        if (ReportType.SelectedIndex == 0)
        {
            // The inner subquery takes each Master_Id's highest LOG_ID among logs with the listed
            // statuses, so each sales record is counted once, through its latest such log. The
            // month filter is added only when ddlChartType parses above zero, and the region
            // filter only when an item past the first is chosen. The RIGHT JOIN keeps every master
            // cause and ISNULL turns a missing count into 0. For example, with causes A, B and C
            // and four matching rows all for A, the result is A 4, B 0, C 0.
            SelectQuery = "SELECT Ford_Root_Cause_Master.Root_Cause,ISNULL(Cnt,0) Cnt FROM (SELECT " +
                                                     "Root_Cause,COUNT(*) Cnt " +
                                                     "FROM Ford_Sales_Master  " +
                                                     "JOIN (SELECT Master_Id,MAX(LOG_ID) MaxLOGID FROM Ford_Sales_Log  WHERE CallStatus IN('Validated','NI Validated','Close To Satisfaction','Work in Progress') GROUP BY Master_Id) " +
                                                      "AS Ford_Sales_Log1 " +
                                                      "ON Ford_Sales_Log1.Master_Id=Ford_Sales_Master.Master_Id " +
                                                     "JOIN Ford_Sales_Log " +
                                                     "ON Ford_Sales_Log.Log_Id=Ford_Sales_Log1.MaxLOGID " +
                                                     "JOIN (select distinct Dealer_Code_Bill_to,Dealer_Code_Ship_to,Panda_Code_Sales,Region from Ford_Dealer_Master) AS Ford_Dealer_Master ON Ford_Dealer_Master.Dealer_Code_Bill_to=Ford_Sales_Master.Dlr_code " +
                                                     "WHERE 1=1 AND Root_Cause IS NOT NULL  " +
                                                     "AND Year(Start_Time)=" + FunctionClassObj.StringToInt(ddlYear.SelectedValue) + (FunctionClassObj.StringToInt(ddlChartType.SelectedValue) > 0 ? " AND MONTH(Start_Time)=" + FunctionClassObj.StringToInt(ddlChartType.SelectedValue) : "") +
                                                     (Region.SelectedIndex > 0 ? " AND Region='" + Region.SelectedValue.Replace("'", "''") + "'" : "") +
                                                     " GROUP BY Root_Cause) AS T1 " +
                                                     "RIGHT JOIN (SELECT DISTINCT Root_Cause FROM Ford_Root_Cause_Master )Ford_Root_Cause_Master ON T1.Root_Cause=Ford_Root_Cause_Master.Root_Cause ";            

        }
        else if (ReportType.SelectedIndex == 1)
        {
            // Level one is limited to the children of RootCause1. It is aliased to Root_Cause so
            // the pivot code below reads the same column name for every level.
            SelectQuery = "SELECT Ford_Root_Cause_Master.Root_Cause1 Root_Cause,ISNULL(Cnt,0) Cnt FROM (SELECT " +
                                                     "Root_Cause1 Root_Cause,COUNT(*) Cnt " +
                                                     "FROM Ford_Sales_Master  " +
                                                     "JOIN (SELECT Master_Id,MAX(LOG_ID) MaxLOGID FROM Ford_Sales_Log  WHERE CallStatus IN('Validated','NI Validated','Close To Satisfaction','Work in Progress') GROUP BY Master_Id) " +
                                                      "AS Ford_Sales_Log1 " +
                                                      "ON Ford_Sales_Log1.Master_Id=Ford_Sales_Master.Master_Id " +
                                                     "JOIN Ford_Sales_Log " +
                                                     "ON Ford_Sales_Log.Log_Id=Ford_Sales_Log1.MaxLOGID " +
                                                     "JOIN (select distinct Dealer_Code_Bill_to,Dealer_Code_Ship_to,Panda_Code_Sales,Region from Ford_Dealer_Master) AS Ford_Dealer_Master ON Ford_Dealer_Master.Dealer_Code_Bill_to=Ford_Sales_Master.Dlr_code " +
                                                     "WHERE 1=1 AND Root_Cause1 IS NOT NULL  " +
                                                     "AND Year(Start_Time)=" + FunctionClassObj.StringToInt(ddlYear.SelectedValue) + (FunctionClassObj.StringToInt(ddlChartType.SelectedValue) > 0 ? " AND MONTH(Start_Time)=" + FunctionClassObj.StringToInt(ddlChartType.SelectedValue) : "") +
                                                     (Region.SelectedIndex > 0 ? " AND Region='" + Region.SelectedValue.Replace("'", "''") + "'" : "") +
                                                     " GROUP BY Root_Cause1) AS T1 " +
                                                     "RIGHT JOIN (SELECT DISTINCT Root_Cause1 FROM Ford_Root_Cause_Master WHERE Root_Cause='" + RootCause1.SelectedValue.Replace("'", "''") + "')Ford_Root_Cause_Master ON T1.Root_Cause=Ford_Root_Cause_Master.Root_Cause1 ";            

        }
        else if (ReportType.SelectedIndex == 2)
        {
            // Level two is limited to the children of the cause chosen in RootCause2, and is
            // aliased the same way.
            SelectQuery = "SELECT Ford_Root_Cause_Master.Root_Cause2 Root_Cause,ISNULL(Cnt,0) Cnt FROM (SELECT " +
                                                     "Root_Cause2 Root_Cause,COUNT(*) Cnt " +
                                                     "FROM Ford_Sales_Master  " +
                                                     "JOIN (SELECT Master_Id,MAX(LOG_ID) MaxLOGID FROM Ford_Sales_Log  WHERE CallStatus IN('Validated','NI Validated','Close To Satisfaction','Work in Progress') GROUP BY Master_Id) " +
                                                      "AS Ford_Sales_Log1 " +
                                                      "ON Ford_Sales_Log1.Master_Id=Ford_Sales_Master.Master_Id " +
                                                     "JOIN Ford_Sales_Log " +
                                                     "ON Ford_Sales_Log.Log_Id=Ford_Sales_Log1.MaxLOGID " +
                                                     "JOIN (select distinct Dealer_Code_Bill_to,Dealer_Code_Ship_to,Panda_Code_Sales,Region from Ford_Dealer_Master) AS Ford_Dealer_Master ON Ford_Dealer_Master.Dealer_Code_Bill_to=Ford_Sales_Master.Dlr_code " +
                                                     "WHERE 1=1 AND Root_Cause2 IS NOT NULL  " +
                                                     "AND Year(Start_Time)=" + FunctionClassObj.StringToInt(ddlYear.SelectedValue) + (FunctionClassObj.StringToInt(ddlChartType.SelectedValue) > 0 ? " AND MONTH(Start_Time)=" + FunctionClassObj.StringToInt(ddlChartType.SelectedValue) : "") +
                                                     (Region.SelectedIndex > 0 ? " AND Region='" + Region.SelectedValue.Replace("'", "''") + "'" : "") +
                                                     " GROUP BY Root_Cause2) AS T1 " +
                                                     "RIGHT JOIN (SELECT DISTINCT Root_Cause2 FROM Ford_Root_Cause_Master WHERE Root_Cause1='" + RootCause2.SelectedValue.Replace("'", "''") + "')Ford_Root_Cause_Master ON T1.Root_Cause=Ford_Root_Cause_Master.Root_Cause2 ";            

        }
      
        dtTemp = FunctionClassObj.GetData("", SelectQuery);

        // With no rows, nothing is rebound, so the grid and the hidden fields keep the values they
        // already had.
        if (dtTemp.Rows.Count > 0)
        {
            GraphData.Value = "";
                      
            // The first column labels the rows. Each cause becomes one column, with row 0 holding
            // its percentage and row 1 its raw count.
            dtData.Columns.Add("Root Cause", typeof(System.String));
            dtData.Rows.Add(dtData.NewRow());
            dtData.Rows.Add(dtData.NewRow());
            
                                   
            dtData.Rows[0][0] = "Percent";
            dtData.Rows[1][0] = "Sample";
            for (int i = 0; i < dtTemp.Rows.Count; i++)
            {

                // The column name is the cause value itself. The DISTINCT in the master subquery
                // keeps these names from repeating, which DataTable requires.
                dtData.Columns.Add(dtTemp.Rows[i]["Root_Cause"].ToString(), typeof(System.String)).DefaultValue = "0";

                // The total is checked so that a period where every count is 0 never divides by
                // zero. For example, counts 3 and 1 give a total of 4 and percentages of 75 and
                // 25. Three counts of 1 give 33.33 each after rounding to two places.
                if (FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(CNT)", "").ToString()) > 0)
                {
                    dtData.Rows[0][dtTemp.Rows[i]["Root_Cause"].ToString()] = Math.Round(FunctionClassObj.StringToDecimal(dtTemp.Rows[i]["Cnt"].ToString()) * 100 / FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(CNT)", "").ToString()), 2);
                }
                else
                {
                    // Written as "0.00" to match the two-decimal form of the computed percentages.
                    dtData.Rows[0][dtTemp.Rows[i]["Root_Cause"].ToString()] = "0.00";
                }
                dtData.Rows[1][dtTemp.Rows[i]["Root_Cause"].ToString()] = dtTemp.Rows[i]["Cnt"].ToString();
                // Appends the percentages in row order with no trailing comma, so the nth value
                // lines up with the nth column.
                if (GraphData.Value == "")
                {
                    GraphData.Value += dtData.Rows[0][dtTemp.Rows[i]["Root_Cause"].ToString()].ToString();
                }
                else
                {
                    GraphData.Value += "," + dtData.Rows[0][dtTemp.Rows[i]["Root_Cause"].ToString()].ToString();
                }
            }
            
            // Cause names are joined in the same row order as GraphData, so each name pairs with
            // the percentage at the same position. Aggregate has no seed and would throw on an
            // empty sequence, but the row-count check above ensures at least one row.
            GraphCat.Value = dtTemp.AsEnumerable()
                                    .Select(row => row["Root_Cause"].ToString())
                                    .Aggregate((s1, s2) => s1 + "," + s2);
            GridView1.DataSource = dtData;
            GridView1.DataBind();
        }
       
    }
    
}
