/*
 * Builds a one-year trend table from sales survey and call-log records, binds it to GridView1 and
 * copies the headline figures into the avgjan…avgdec controls. Page_Load fills the year list and
 * draws once on first load, and the search button redraws with the current selections. FillGraph
 * chooses one of three SQL queries by ReportType.SelectedIndex and loads the result into dtTemp.
 * For indexes 0, 1, 2 and 4 it then fills a two-row table (metric, sample) with one column per
 * month, taking each month alone under "MTD" or a running total from January otherwise. Index 3
 * instead gives one percentage and one count per call status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;

public partial class Trends : MyDataPage
{
    /// <summary>
    /// Result table shared by FillGraph's steps and handed to GridView1. It starts with no columns
    /// on each request, which is why FillGraph can add its column set without removing an earlier
    /// one.
    /// </summary>
    DataTable dtData = new DataTable();

    /// <summary>
    /// Only the first GET builds the year list and the default graph; on postbacks the dropdowns
    /// keep their state and btnSearch_Click redraws.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            BindYear(ref ddlYear);
            // Preselects the current year, which BindYear always adds as its last item when the
            // clock is at or past FirstYear.
            FunctionClassObj.SelectDropDown(ref ddlYear, DateTime.Now.ToString("yyyy"));
            FillGraph();
        }
    }
    /// <summary>
    /// Appends FirstYear, then each later year up to the current year inclusive. If the clock reads
    /// a year before FirstYear, only FirstYear is listed.
    /// </summary>
    public void BindYear(ref DropDownList ddl)
    {
        int FirstYear = 2015;
        int LastYear = Convert.ToInt32(DateTime.Now.ToString("yyyy"));
        ddl.Items.Add(FirstYear.ToString());
        // Starts from FirstYear and adds i + 1, so FirstYear is not added twice and the last item
        // added equals LastYear.
        for (int i = FirstYear; LastYear > i; i++)
        {
            ddl.Items.Add((i + 1).ToString());
        }
    }

    /// <summary>
    /// Redraws the graph with the selected report type, year, chart type and filters.
    /// </summary>
    protected void btnSearch_Click(object sender, EventArgs e)
    {
        // Stores the report name in the GraphName control before the table is rebuilt.
        GraphName.Value = ReportType.SelectedItem.Text;
        FillGraph();
    }

    /// <summary>
    /// Turns a comma-separated list into a quoted SQL IN list. For example, the input a1, 'b2'
    /// becomes 'a1','b2'.
    /// </summary>
    private static string ToSqlInList(string values)
    {
        List<string> items = new List<string>();
        foreach (string value in values.Split(','))
        {
            // Strips spaces and then any surrounding single quotes, so values that were already
            // quoted are not quoted twice.
            string item = value.Trim().Trim('\'');
            // Doubles any quote left inside the value so it stays one string literal in the SQL.
            items.Add("'" + item.Replace("'", "''") + "'");
        }
        return string.Join(",", items);
    }

    /// <summary>
    /// Builds dtData for the selected report. The SQL goes to GetData, each month's rows are
    /// narrowed into dtMain, row 0 gets the metric and row 1 the sample, and the avg* controls are
    /// set at the end.
    /// </summary>
    private void FillGraph()
    {
        string strsql = "";

        // Clear removes rows but keeps columns, so this does not reset the column set.
        dtData.Clear();
        // Report types 0, 1, 2 and 4 share a layout: a label column, then twelve month columns
        // whose names end in the last two digits of the chosen year.
        if (ReportType.SelectedIndex <= 2 || ReportType.SelectedIndex == 4)
        {
            dtData.Columns.Add("Month");
            dtData.Columns.Add("Jan" + ddlYear.SelectedValue.Substring(2, 2));
            dtData.Columns.Add("Feb" + ddlYear.SelectedValue.Substring(2, 2));
            dtData.Columns.Add("Mar" + ddlYear.SelectedValue.Substring(2, 2));
            dtData.Columns.Add("Apr" + ddlYear.SelectedValue.Substring(2, 2));
            dtData.Columns.Add("May" + ddlYear.SelectedValue.Substring(2, 2));
            dtData.Columns.Add("Jun" + ddlYear.SelectedValue.Substring(2, 2));
            dtData.Columns.Add("Jul" + ddlYear.SelectedValue.Substring(2, 2));
            dtData.Columns.Add("Aug" + ddlYear.SelectedValue.Substring(2, 2));
            dtData.Columns.Add("Sep" + ddlYear.SelectedValue.Substring(2, 2));
            dtData.Columns.Add("Oct" + ddlYear.SelectedValue.Substring(2, 2));
            dtData.Columns.Add("Nov" + ddlYear.SelectedValue.Substring(2, 2));
            dtData.Columns.Add("Dec" + ddlYear.SelectedValue.Substring(2, 2));
            // Row 0 holds the metric and row 1 the sample count. The loop below writes into them
            // by index, so both rows must exist first.
            dtData.Rows.Add(dtData.NewRow());
            dtData.Rows.Add(dtData.NewRow());
            dtData.AcceptChanges();
        }
        // Types 0, 1 and 4 share one query, grouped by rating, month and open/closed status.
        if (ReportType.SelectedIndex == 0 || ReportType.SelectedIndex == 1 || ReportType.SelectedIndex == 4)
        {
            // Uses only each record's latest log entry among the listed statuses. Ageing is days
            // since HAOpenDate for hot rows (rating 1 or 2, or manual tagging) and 0 otherwise.
            // Product weights each group's count by its rating: 5 gives +1, 4 gives +0.75, 3 gives
            // 0, 2 gives -0.75 and 1 gives -1.
            strsql = @"SELECT  MAX(YEAR(start_time)) YR,ISNULL(AVG(DATEDIFF(DD,CASE WHEN Sales_Experience IN('1','2') OR MANUAL_TAGGING='Yes' THEN HAOpenDate ELSE GETDATE() END,GETDATE())),0) Ageing,ISNULL(AVG(DATEDIFF(DD,HAOpenDate,ClosingDate)),0) TAT, Month(start_time) MN, sales_experience,CASE WHEN ClosingDate IS NULL OR ClosingDate ='' THEN 'OPEN' ELSE 'CLOSE' END Status, SUM(CASE WHEN Sales_Experience IN('1','2') OR MANUAL_TAGGING='Yes' THEN 1 ELSE 0 END) Hot_alerts, COUNT(*) SAMPLE_DATA,ISNULL(CASE WHEN Sales_Experience='5' THEN 1.0 * COUNT(Sales_Experience)  WHEN  Sales_Experience='4' THEN .75 * COUNT(Sales_Experience)  WHEN  Sales_Experience='3' THEN 0.0 * COUNT(Sales_Experience)  WHEN  Sales_Experience='2' THEN -0.75 * COUNT(Sales_Experience)  WHEN  Sales_Experience='1' THEN -1.0 * COUNT(Sales_Experience) END,0) Product FROM Ford_Sales_Master  JOIN (SELECT Master_Id,MAX(LOG_ID) MaxLOGID FROM Ford_Sales_Log WHERE CallStatus IN('Validated','NI Validated','Close To Satisfaction','Work in Progress') GROUP BY Master_Id)  AS Ford_Sales_Log1 ON Ford_Sales_Log1.Master_Id=Ford_Sales_Master.Master_Id  JOIN Ford_Sales_Log ON Ford_Sales_Log.Log_Id=Ford_Sales_Log1.MaxLOGID JOIN (select distinct Dealer_Code_Bill_to,Dealer_Code_Ship_to,Panda_Code_Sales,Region from Ford_Dealer_Master) AS Ford_Dealer_Master ON Ford_Dealer_Master.Dealer_Code_Bill_to=Ford_Sales_Master.Dlr_code WHERE 1=1 ";
            // The PandaCode query-string value takes precedence and is passed through ToSqlInList.
            // Otherwise a non-empty Session["AreaDealers"] is inserted as it stands. With neither
            // set, no dealer filter is added.
            strsql += Request.QueryString["PandaCode"] != null ? "AND Panda_Code_Sales IN(" + ToSqlInList(Request.QueryString["PandaCode"].ToString()) + ")" : (Convert.ToString(Session["AreaDealers"]) != "") ? " AND Panda_Code_Sales IN (" + Convert.ToString(Session["AreaDealers"]) + ")" : "";
            strsql += " and YEAR(start_time)=";
            strsql += ddlYear.SelectedValue;
            strsql += " GROUP BY  sales_experience ,Month(start_time),CASE WHEN ClosingDate IS NULL OR ClosingDate ='' THEN 'OPEN' ELSE 'CLOSE' END ORDER BY  MONTH(start_time)";
        }
        else if (ReportType.SelectedIndex == 2)
        {
            // Type 2 gives one row per month. For each question it counts answers of Yes or No
            // (_Sample), Yes (_YES) and No (_NO). These column names are what the type 2 branch
            // below rebuilds from ddlQuestion and ddlCustResponse.
            strsql = @"select Month(start_time)MN,YEAR(start_time) YR, SUM(CASE WHEN Reasonable_Time IN('Yes','No') THEN 1 ELSE 0 END)Reasonable_Time_Sample, SUM(CASE WHEN Reasonable_Time='Yes' THEN 1 ELSE 0 END) Reasonable_Time_YES, SUM(CASE WHEN Reasonable_Time='No' THEN 1 ELSE 0 END) Reasonable_Time_NO, SUM(CASE WHEN Knowledge IN('Yes','No') THEN 1 ELSE 0 END)Knowledge_Sample, SUM(CASE WHEN Knowledge='Yes' THEN 1 ELSE 0 END) Knowledge_YES, SUM(CASE WHEN Knowledge='No' THEN 1 ELSE 0 END) Knowledge_NO, SUM(CASE WHEN Overall_Delivery IN('Yes','No') THEN 1 ELSE 0 END)Overall_Delivery_Sample, SUM(CASE WHEN Overall_Delivery='Yes' THEN 1 ELSE 0 END) Overall_Delivery_YES, SUM(CASE WHEN Overall_Delivery='No' THEN 1 ELSE 0 END) Overall_Delivery_NO, SUM(CASE WHEN Promised IN('Yes','No') THEN 1 ELSE 0 END)Promised_Sample, SUM(CASE WHEN Promised='Yes' THEN 1 ELSE 0 END) Promised_YES, SUM(CASE WHEN Promised='No' THEN 1 ELSE 0 END) Promised_NO, SUM(CASE WHEN Delivery_Timeline IN('Yes','No') THEN 1 ELSE 0 END)Delivery_Timeline_Sample, SUM(CASE WHEN Delivery_Timeline='Yes' THEN 1 ELSE 0 END) Delivery_Timeline_YES, SUM(CASE WHEN Delivery_Timeline='No' THEN 1 ELSE 0 END) Delivery_Timeline_NO, SUM(CASE WHEN Clean_Condtion IN('Yes','No') THEN 1 ELSE 0 END)Clean_Condtion_Sample, SUM(CASE WHEN Clean_Condtion='Yes' THEN 1 ELSE 0 END) Clean_Condtion_YES, SUM(CASE WHEN Clean_Condtion='No' THEN 1 ELSE 0 END) Clean_Condtion_NO, SUM(CASE WHEN Comitment IN('Yes','No') THEN 1 ELSE 0 END)Comitment_Sample, SUM(CASE WHEN Comitment='Yes' THEN 1 ELSE 0 END) Comitment_YES, SUM(CASE WHEN Comitment='No' THEN 1 ELSE 0 END) Comitment_NO, SUM(CASE WHEN Payment_Experience IN('Yes','No') THEN 1 ELSE 0 END)Payment_Experience_Sample, SUM(CASE WHEN Payment_Experience='Yes' THEN 1 ELSE 0 END) Payment_Experience_YES, SUM(CASE WHEN Payment_Experience='No' THEN 1 ELSE 0 END) Payment_Experience_NO, SUM(CASE WHEN Loan_Taken IN('Yes','No') THEN 1 ELSE 0 END)Loan_Taken_Sample, SUM(CASE WHEN Loan_Taken='Yes' THEN 1 ELSE 0 END) Loan_Taken_YES, SUM(CASE WHEN Loan_Taken='No' THEN 1 ELSE 0 END) Loan_Taken_NO FROM Ford_Sales_Master  JOIN (SELECT Master_Id,MAX(LOG_ID) MaxLOGID FROM Ford_Sales_Log WHERE CallStatus IN('Validated','NI Validated','Close To Satisfaction','Work in Progress') GROUP BY Master_Id)  AS Ford_Sales_Log1 ON Ford_Sales_Log1.Master_Id=Ford_Sales_Master.Master_Id  JOIN Ford_Sales_Log ON Ford_Sales_Log.Log_Id=Ford_Sales_Log1.MaxLOGID JOIN (select distinct Dealer_Code_Bill_to,Dealer_Code_Ship_to,Panda_Code_Sales,Region from Ford_Dealer_Master) AS Ford_Dealer_Master ON Ford_Dealer_Master.Dealer_Code_Bill_to=Ford_Sales_Master.Dlr_code WHERE 1=1 ";
            strsql += Request.QueryString["PandaCode"] != null ? "AND Panda_Code_Sales IN(" + ToSqlInList(Request.QueryString["PandaCode"].ToString()) + ")" : (Convert.ToString(Session["AreaDealers"]) != "") ? " AND Panda_Code_Sales IN (" + Convert.ToString(Session["AreaDealers"]) + ")" : "";
            strsql += " and YEAR(start_time)=";
            strsql += ddlYear.SelectedValue;
            strsql += " group by Month(start_time),YEAR(start_time)";
        }
        else
        {
            // Type 3 counts call statuses. The month column is added only for MTD, and the GROUP
            // BY at the end adds the matching month term.
            strsql = @" SELECT callstatus call_status,COUNT(callstatus) Cnt ";
            strsql += ddlChartType.SelectedItem.Text == "MTD" ? ",MONTH(Start_Time) MN " : "";
            // Keeps only records whose every log status is in the unreachable list, and then takes
            // each such record's latest log entry.
            strsql += @" FROM Ford_Sales_Log  JOIN(SELECT MAX(Log_id) LogID ,Master_Id FROM Ford_Sales_Log WHERE CallStatus IN('Busy','Call Back','Complaint','No Response','Not Available','Not Reachable','NDNC Registered','NI Not Validated','Wrong Number')  AND Master_Id NOT IN ( SELECT DISTINCT Master_Id FROM Ford_Sales_Log WHERE  CallStatus NOT IN('Busy','Call Back','Complaint','No Response','Not Available','Not Reachable','NDNC Registered','NI Not Validated','Wrong Number')) GROUP BY Master_Id) AS T1 ON T1.logId=Ford_Sales_Log.Log_Id JOIN Ford_Sales_Master ON Ford_Sales_Log.Master_Id=Ford_Sales_Master.Master_Id JOIN (SELECT DISTINCT Dealer_Code_Bill_to,Dealer_Code_Ship_to,Panda_Code_Sales,Region FROM Ford_Dealer_Master) AS Ford_Dealer_Master ON Ford_Dealer_Master.Dealer_Code_Bill_to=Ford_Sales_Master.Dlr_code WHERE 1=1 ";
            strsql += Request.QueryString["PandaCode"] != null ? "AND Panda_Code_Sales IN(" + ToSqlInList(Request.QueryString["PandaCode"].ToString()) + ")" : (Convert.ToString(Session["AreaDealers"]) != "") ? " AND Panda_Code_Sales IN (" + Convert.ToString(Session["AreaDealers"]) + ")" : "";
            strsql += @" AND  CallStatus IN('Busy','Call Back','Complaint','No Response','Not Available','Not Reachable','NDNC Registered','NI Not Validated','Wrong Number') AND YEAR(Start_Time)=";
            strsql += ddlYear.SelectedValue;
            // Dealer calls are left out of the counts.
            strsql += " AND CallType!='DEALER' GROUP BY callstatus";
            strsql += ddlChartType.SelectedItem.Text == "MTD" ? ",MONTH(Start_Time)" : ""; 
        }
        // dtTemp holds the raw query rows. Every branch below reads from it or from dtMain, which
        // is cut from it.
        dtTemp = FunctionClassObj.GetData("", strsql);

        // With no rows, the month cells stay empty and the final copy to the avg* controls turns
        // them into "0".
        if (dtTemp.Rows.Count > 0)
        {
            if (ReportType.SelectedIndex <= 2 || ReportType.SelectedIndex == 4)
            {
                // i is the zero-based month, so month i + 1 lands in column i + 1, after the label
                // column.
                for (int i = 0; i <= 11; i++)
                {
                    string Figure = "";
                    if (ReportType.SelectedIndex <= 2 || ReportType.SelectedIndex == 4)
                    {
                        // MTD narrows dtMain to one month's rows. Otherwise dtMain is the whole
                        // year, and the month limit is applied later in each Compute filter as MN
                        // <= i + 1.
                        if (ddlChartType.SelectedItem.Text == "MTD")
                        {
                            dtMain = FunctionClassObj.FilterRecords(dtTemp, "MN=" + (i + 1));
                        }
                        else
                        {
                            dtMain = dtTemp;
                        }
                        if (dtMain.Rows.Count <= 0)
                        {
                            // A month with no rows shows 0 for both metric and sample, and the
                            // branches below skip it because they test dtMain.Rows.Count.
                            dtData.Rows[1][i + 1] = dtData.Rows[0][i + 1] = "0";
                        }
                    }
                    if (ReportType.SelectedIndex == 0)
                    {
                        TrendName.Text = "(" + ddlChartType.SelectedItem.Text + ") ";

                        if (i == 0)
                        {
                            dtData.Rows[0][0] = ("Score");
                            dtData.Rows[1][0] = ("Sample");
                        }
                        if (dtMain.Rows.Count > 0)
                        {
                            if (ddlChartType.SelectedItem.Text == "MTD")
                            {
                                // Score is the share of hot samples among all samples for the
                                // month. For example, 6 hot out of 40 gives 6 * 100 / 40 = 15.
                                Figure = (((FunctionClassObj.StringToDecimal(dtMain.Compute("SUM(SAMPLE_DATA)", " Sales_Experience='1' OR Sales_Experience='2'").ToString()) * 100) / FunctionClassObj.StringToDecimal(dtMain.Compute("SUM(SAMPLE_DATA)", "").ToString()))).ToString();
                                dtData.Rows[0][i + 1] = Figure = Math.Round(FunctionClassObj.StringToDecimal(Figure), 0).ToString();
                                dtData.Rows[1][i + 1] = dtMain.Compute("SUM(SAMPLE_DATA)", "").ToString();
                            }
                            else if (i < Convert.ToInt32(DateTime.Now.ToString("MM")) || ddlYear.SelectedValue != DateTime.Now.ToString("yyyy"))
                            {
                                // The running branch runs only for months up to the current one
                                // when the current year is chosen. Because i is zero-based, i < MM
                                // covers months 1 through MM, and later months are set to 0.
                                int denominator = FunctionClassObj.StringToInt(dtMain.Compute("SUM(SAMPLE_DATA)", "MN <=" + (i + 1)).ToString());
                                if (denominator > 0)
                                {
                                    Figure = ((FunctionClassObj.StringToDecimal(dtMain.Compute("SUM(SAMPLE_DATA)", " (Sales_Experience='1' OR Sales_Experience='2') AND MN <=" + (i + 1)).ToString()) * 100) / denominator).ToString();
                                    dtData.Rows[0][i + 1] = Figure = Math.Round(FunctionClassObj.StringToDecimal(Figure), 0).ToString();
                                    // The sample cell shows the running total of samples from
                                    // January through this month.
                                    dtData.Rows[1][i + 1] = denominator;
                                }
                                else
                                {
                                    dtData.Rows[1][i + 1] = dtData.Rows[0][i + 1] = "0";
                                }
                            }
                            else
                            {
                                dtData.Rows[1][i + 1] = dtData.Rows[0][i + 1] = "0";
                            }
                        }
                    }
                    else if (ReportType.SelectedIndex == 1)
                    {
                        TrendName.Text = "(" + ddlChartType.SelectedItem.Text + ") " + ddlHA_Status.SelectedItem.Text;
                        // Keeps only the OPEN or CLOSE rows picked in ddlHA_Status. These values
                        // must match the Status text produced by the SQL.
                        dtMain = FunctionClassObj.FilterRecords(dtMain, "Status='" + ddlHA_Status.SelectedItem.Text + "'");
                        dtMain.AcceptChanges();
                        if (i == 0)
                        {
                            dtData.Rows[0][0] = ("Ageing");
                            dtData.Rows[1][0] = ("Sample");
                        }
                        if (dtMain.Rows.Count > 0)
                        {
                            if (ddlChartType.SelectedItem.Text == "MTD")
                            {
                                // Averages the Ageing values of the hot grouped rows. Each group's
                                // average counts once, whatever its SAMPLE_DATA.
                                Figure = Math.Round((FunctionClassObj.StringToDecimal(dtMain.Compute("AVG(Ageing)", "(Sales_Experience='1' OR Sales_Experience='2')").ToString())), 2).ToString();
                                dtData.Rows[0][i + 1] = Figure = Math.Round(FunctionClassObj.StringToDecimal(Figure), 2).ToString();
                                dtData.Rows[1][i + 1] = FunctionClassObj.StringToInt(dtMain.Compute("SUM(SAMPLE_DATA)", "(Sales_Experience='1' OR Sales_Experience='2') ").ToString()).ToString();
                            }
                            else if (i < Convert.ToInt32(DateTime.Now.ToString("MM")) || ddlYear.SelectedValue != DateTime.Now.ToString("yyyy"))
                            {
                                Figure = Math.Round((FunctionClassObj.StringToDecimal(dtMain.Compute("AVG(Ageing)", "(Sales_Experience='1' OR Sales_Experience='2') AND MN <=" + (i + 1)).ToString())), 2).ToString();
                                dtData.Rows[0][i + 1] = Figure = Math.Round(FunctionClassObj.StringToDecimal(Figure), 2).ToString();

                                // The sample here counts only hot rows, the same rows the ageing
                                // average is taken over.
                                dtData.Rows[1][i + 1] = FunctionClassObj.StringToInt(dtMain.Compute("SUM(SAMPLE_DATA)", "(Sales_Experience='1' OR Sales_Experience='2') AND MN <=" + (i + 1)).ToString());
                            }
                            else
                            {
                                dtData.Rows[1][i + 1] = dtData.Rows[0][i + 1] = "0";
                            }
                        }
                    }
                    else if (ReportType.SelectedIndex == 2)
                    {
                        // trendPercent is set from the chosen response only, and it is the same
                        // for every month of the loop.
                        if (ddlCustResponse.SelectedItem.Text == "YES")
                        {
                            trendPercent.Value = "96.5";
                        }
                        else
                        {
                            trendPercent.Value = "3.5";
                        }
                        TrendName.Text = "(" + ddlChartType.SelectedItem.Text + ") " + ddlQuestion.SelectedItem.Text;
                        if (i == 0)
                        {
                            dtData.Rows[0][0] = ("Percent");
                            dtData.Rows[1][0] = ("Sample");
                        }
                        if (ddlChartType.SelectedItem.Text == "MTD")
                        {
                            // Percent is matching answers × 100 / answered for the chosen
                            // question, and it is 0 when none answered. For example, 45 YES of 50
                            // answered gives 90. ddlQuestion and ddlCustResponse values must form
                            // existing column names such as Knowledge_YES.
                            dtData.Rows[0][i + 1] = FunctionClassObj.StringToDecimal(dtMain.Compute("SUM(" + ddlQuestion.SelectedValue + "_Sample)", "").ToString()) > 0 ? Math.Round(((FunctionClassObj.StringToDecimal(dtMain.Compute("SUM(" + ddlQuestion.SelectedValue + "_" + ddlCustResponse.SelectedValue + ")", "").ToString())) * 100) / FunctionClassObj.StringToDecimal(dtMain.Compute("SUM(" + ddlQuestion.SelectedValue + "_Sample)", "").ToString()), 2).ToString() : "0";
                            dtData.Rows[1][i + 1] = FunctionClassObj.StringToDecimal(dtMain.Compute("SUM(" + ddlQuestion.SelectedValue + "_Sample)", "").ToString());
                        }
                        else if (i < Convert.ToInt32(DateTime.Now.ToString("MM")) || ddlYear.SelectedValue != DateTime.Now.ToString("yyyy"))
                        {
                            // In this branch dtMain was set to dtTemp, so taking the divisor from
                            // dtTemp gives the same running total.
                            dtData.Rows[0][i + 1] = FunctionClassObj.StringToDecimal(dtMain.Compute("SUM(" + ddlQuestion.SelectedValue + "_Sample)", "MN <=" + (i + 1)).ToString()) > 0 ? Math.Round(FunctionClassObj.StringToDecimal(dtMain.Compute("SUM(" + ddlQuestion.SelectedValue + "_" + ddlCustResponse.SelectedValue + ")", "MN <=" + (i + 1)).ToString()) * 100 / FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(" + ddlQuestion.SelectedValue + "_Sample)", "MN <=" + (i + 1)).ToString()), 2).ToString() : "0";
                            dtData.Rows[1][i + 1] = FunctionClassObj.StringToDecimal(dtMain.Compute("SUM(" + ddlQuestion.SelectedValue + "_Sample)", "MN <=" + (i + 1)).ToString());
                        }
                        else
                        {
                            dtData.Rows[1][i + 1] = dtData.Rows[0][i + 1] = "0";
                        }
                    }
                    else if (ReportType.SelectedIndex == 4)
                    {
                        trendPercent.Value = "77";
                        TrendName.Text = "(" + ddlChartType.SelectedItem.Text + ") " + ReportType.SelectedItem.Text;
                        if (i == 0)
                        {
                            dtData.Rows[0][0] = ("Ageing");
                            dtData.Rows[1][0] = ("Sample");
                        }
                        if (dtMain.Rows.Count > 0)
                        {
                            if (ddlChartType.SelectedItem.Text == "MTD")
                            {
                                // The divisor counts only samples rated 1 to 5. Rows with other
                                // ratings have Product 0 from the SQL ISNULL, so they add nothing
                                // to the numerator either.
                                if (FunctionClassObj.StringToDecimal(dtMain.Compute("SUM(SAMPLE_DATA)", "(Sales_Experience='1' OR Sales_Experience='2'OR Sales_Experience='3' OR Sales_Experience='4' OR Sales_Experience='5')").ToString()) > 0)
                                {
                                    // Net score is the weighted sum × 100 / rated samples, rounded
                                    // to 2 places. For example, 20 ratings of 4 give 15 * 100 / 20
                                    // = 75, and 10 fives with 10 ones give 0.
                                    dtData.Rows[0][i + 1] = Math.Round((FunctionClassObj.StringToDecimal(dtMain.Compute("SUM(Product)", "").ToString())) * 100 / FunctionClassObj.StringToDecimal(dtMain.Compute("SUM(SAMPLE_DATA)", "(Sales_Experience='1' OR Sales_Experience='2'OR Sales_Experience='3' OR Sales_Experience='4' OR Sales_Experience='5')").ToString()), 2);
                                }
                                else
                                {
                                    dtData.Rows[0][i + 1] = "0";
                                }
                                dtData.Rows[1][i + 1] = FunctionClassObj.StringToInt(dtMain.Compute("SUM(SAMPLE_DATA)", "(Sales_Experience='1' OR Sales_Experience='2'OR Sales_Experience='3' OR Sales_Experience='4' OR Sales_Experience='5')").ToString()).ToString();
                            }
                            else if (i < Convert.ToInt32(DateTime.Now.ToString("MM")) || ddlYear.SelectedValue != DateTime.Now.ToString("yyyy"))
                            {
                                // Same calculation as the MTD branch, using running totals through
                                // month i + 1.
                                if (FunctionClassObj.StringToDecimal(dtMain.Compute("SUM(SAMPLE_DATA)", "(Sales_Experience='1' OR Sales_Experience='2'OR Sales_Experience='3' OR Sales_Experience='4' OR Sales_Experience='5') AND MN <=" + (i + 1)).ToString()) > 0)
                                {
                                    dtData.Rows[0][i + 1] = Math.Round((FunctionClassObj.StringToDecimal(dtMain.Compute("SUM(Product)", "MN <=" + (i + 1)).ToString())) * 100 / FunctionClassObj.StringToDecimal(dtMain.Compute("SUM(SAMPLE_DATA)", "(Sales_Experience='1' OR Sales_Experience='2'OR Sales_Experience='3' OR Sales_Experience='4' OR Sales_Experience='5') AND MN <=" + (i + 1)).ToString()), 2);
                                }
                                else
                                {
                                    dtData.Rows[0][i + 1] = "0";
                                }
                                dtData.Rows[1][i + 1] = FunctionClassObj.StringToInt(dtMain.Compute("SUM(SAMPLE_DATA)", "(Sales_Experience='1' OR Sales_Experience='2'OR Sales_Experience='3' OR Sales_Experience='4' OR Sales_Experience='5') AND MN <=" + (i + 1)).ToString()).ToString();
                            }
                            else
                            {
                                dtData.Rows[1][i + 1] = dtData.Rows[0][i + 1] = "0";
                            }
                        }
                    }
                }
            }
        }
        // Type 3 builds its own columns, because the month layout above was never created for it.
        if (ReportType.SelectedIndex == 3)
        {
            dtData.Clear();
            TrendName.Text = "(" + ddlChartType.SelectedItem.Text + ")";
            if (ddlChartType.SelectedItem.Text == "MTD")
            {
                // MTD here takes the clock's current month (or MN=0), not a month chosen on the
                // page and not the loop months.
                dtMain = FunctionClassObj.FilterRecords(dtTemp, "MN=" + DateTime.Now.ToString("MM") + " OR MN=0");
            }
            else
            {
                dtMain = dtTemp;
            }
            if (dtMain.Rows.Count > 0)
            {
                dtData.Columns.Add("Status");
                // DefaultValue makes statuses with no rows show "0" in the two rows added after
                // these columns.
                dtData.Columns.Add("Busy").DefaultValue = "0";
                dtData.Columns.Add("Call Back").DefaultValue = "0";
                dtData.Columns.Add("Complaint").DefaultValue = "0";
                dtData.Columns.Add("No Response").DefaultValue = "0";
                dtData.Columns.Add("Not Available").DefaultValue = "0";
                dtData.Columns.Add("Not Reachable").DefaultValue = "0";
                dtData.Columns.Add("NDNC Registered").DefaultValue = "0";
                dtData.Columns.Add("NI Not Validated").DefaultValue = "0";
                dtData.Columns.Add("Wrong Number").DefaultValue = "0";
                dtData.Columns.Add("Total");

                dtData.Rows.Add(dtData.NewRow());
                dtData.Rows.Add(dtData.NewRow());
                dtData.Rows[0][0] = ("Percent");
                dtData.Rows[1][0] = ("Sample");
                // Each result row is one status (and one month under MTD). A later row for the
                // same status overwrites an earlier one.
                for (int i = 0; dtMain.Rows.Count > i; i++)
                {
                    // Column lookup by name ignores case when there is no exact match, so
                    // "Call_Status" finds the SQL alias call_status.
                    if (dtData.Columns.Contains(dtMain.Rows[i]["Call_Status"].ToString()))
                    {
                        // Share of this status in the total count, to 2 places. For example, 30
                        // Busy out of 120 gives 25.
                        dtData.Rows[0][dtMain.Rows[i]["Call_Status"].ToString()] = Math.Round((((FunctionClassObj.StringToInt(dtMain.Rows[i]["Cnt"].ToString()) * 100) / (FunctionClassObj.StringToDecimal(dtMain.Compute("SUM(Cnt)", "").ToString())))), 2);
                        dtData.Rows[1][dtMain.Rows[i]["Call_Status"].ToString()] = dtMain.Rows[i]["Cnt"].ToString();
                    }
                }

                // These controls are filled in alphabetical order of status, not in column order.
                // avgoct, avgnov and avgdec are not set for this report.
                avgjan.Value = dtData.Rows[0]["Busy"].ToString() == "" ? "0" : dtData.Rows[0]["Busy"].ToString();
                avgfeb.Value = dtData.Rows[0]["Call Back"].ToString() == "" ? "0" : dtData.Rows[0]["Call Back"].ToString();
                avgmar.Value = dtData.Rows[0]["Complaint"].ToString() == "" ? "0" : dtData.Rows[0]["Complaint"].ToString();
                avgapr.Value = dtData.Rows[0]["NDNC Registered"].ToString() == "" ? "0" : dtData.Rows[0]["NDNC Registered"].ToString();
                avgmay.Value = dtData.Rows[0]["NI Not Validated"].ToString() == "" ? "0" : dtData.Rows[0]["NI Not Validated"].ToString();
                avgjun.Value = dtData.Rows[0]["No Response"].ToString() == "" ? "0" : dtData.Rows[0]["No Response"].ToString();
                avgjul.Value = dtData.Rows[0]["Not Available"].ToString() == "" ? "0" : dtData.Rows[0]["Not Available"].ToString();
                avgaug.Value = dtData.Rows[0]["Not Reachable"].ToString() == "" ? "0" : dtData.Rows[0]["Not Reachable"].ToString();
                avgsep.Value = dtData.Rows[0]["Wrong Number"].ToString() == "" ? "0" : dtData.Rows[0]["Wrong Number"].ToString();


                // Total is fixed at 100 because the shares are taken of the full count. Rounding
                // each share can leave their sum slightly off.
                dtData.Rows[0]["Total"] = "100";
                dtData.Rows[1]["Total"] = FunctionClassObj.StringToDecimal(dtMain.Compute("SUM(Cnt)", "").ToString());
                dtData.AcceptChanges();
            }
        }
        if (ReportType.SelectedIndex <= 2 || ReportType.SelectedIndex == 4)
        {
            // Copies the twelve month metrics into the avg* controls, with empty cells written as
            // "0".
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
        // Binds whichever table was built; for type 3 with no rows this is a table with no
        // columns.
        GridView1.DataSource = dtData;
        GridView1.DataBind();
    }
}
