/*
 * Builds a report page that charts one survey metric for a chosen dealer across a chosen year. On
 * first load it fills the year and dealer lists according to the session's user type. A dealer
 * user gets their dealer preselected and the figures computed at once; other users press the
 * search button. GetData runs one of six aggregate SQL queries, picked by the metric list, each
 * returning one row per zone, month, day and dealer code with an AllScore column. It then averages
 * those rows into comma-separated series placed in hidden fields: monthly for the dealer, its zone
 * and all dealers, and daily for the dealer within one month.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
public class Trends : MyDataPage
{
    /// <summary>
    /// Filter inputs read by GetData: year, month for the daily view, dealer code and metric.
    /// </summary>
    protected DropDownList ddlYear;
    protected DropDownList ddlChartType;
    protected DropDownList ddlDealer;
    protected DropDownList METRICS_DLL;
    protected Button btnSearch;
    /// <summary>
    /// Outputs of GetData, each a comma-separated list of numbers except MonNPSScore, which holds a
    /// single average for the chosen month.
    /// </summary>
    protected HiddenField DealerZone;
    protected HiddenField NationalScore;
    protected HiddenField DealerData;
    protected HiddenField MonSampleData;
    protected HiddenField MonDayScore;
    protected HiddenField MonNPSScore;

    DataTable dtData = new DataTable();
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Page.IsPostBack)
        {
            // Years are bound before the current year is selected, since the selection needs the
            // item to exist already.
            BindYear(ref ddlYear);
            FunctionClassObj.SelectDropDown(ref ddlYear, System.DateTime.Now.ToString("yyyy"));
            // ADMIN and DEALER users get every dealer. DOM users get only the dealers listed in
            // the AreaDealers session value. Any other user type leaves the dealer list empty.
            if (Convert.ToString(Session["UserType"]) == "ADMIN" || Convert.ToString(Session["UserType"]) == "DEALER")
            {
                FunctionClassObj.BindDropDown(ref ddlDealer, "", @"SELECT DISTINCT Panda_Code_Sales,Full_Dealer_Name FROM Ford_Dealer_Master ORDER BY 1");
                if (Session["UserType"].ToString() == "DEALER")
                {
                    // AreaDealers holds quoted codes for use inside a SQL IN list, so the quotes
                    // are stripped to match a single list value. The list is then locked and data
                    // is loaded without waiting for a search.
                    FunctionClassObj.SelectValue(ref ddlDealer, Session["AreaDealers"].ToString().Replace("'", ""));
                    ddlDealer.Enabled = false;
                    GetData();
                }
            }
            else if (Convert.ToString(Session["UserType"]) == "DOM")
            {
                FunctionClassObj.BindDropDown(ref ddlDealer, "", @"SELECT DISTINCT Panda_Code_Sales,Full_Dealer_Name FROM Ford_Dealer_Master WHERE Panda_Code_Sales IN (" + Session["AreaDealers"].ToString() + ") ORDER BY 1");
            }
        }
    }
    /// <summary>
    /// Adds every year from the fixed start year up to the current year, in ascending order. When
    /// the current year equals the start year, only one item is added; each later year adds one
    /// more item, so the last item is always the current year.
    /// </summary>
    public void BindYear(ref DropDownList ddl)
    {
        int year = System.DateTime.Now.Year;
        int minYear = 2015;
        ddl.Items.Add(minYear.ToString());
        while (year > minYear)
        {
            ddl.Items.Add((minYear + 1).ToString());
            minYear++;
        }
    }
    protected void btnSearch_Click(object sender, EventArgs e)
    {
        GetData();
    }

    /// <summary>
    /// Builds the report series from the metric, year, dealer and month selections. The SQL result
    /// lands in dtTemp, and dtMain is reused as scratch for each filtered subset.
    /// </summary>
    private void GetData()
    {
        int selectedYear;
        // If the year text fails to parse, selectedYear stays 0, and the year condition then
        // matches no rows.
        int.TryParse(ddlYear.SelectedValue, out selectedYear);
        string Condition = "";
        Condition += " AND  YEAR(start_time)=" + selectedYear.ToString();

        // Computes a weighted score: each rating of 5, 4, 3, 2 or 1 counts as 1, 0.75, 0, -0.75 or
        // -1, and the sum is scaled by 100 over the number of ratings. With six 5s, two 4s, one 3
        // and one 1, the sum is 6 + 1.5 + 0 - 1 = 6.5, giving 6.5 * 100 / 10 = 65.00. Scores run
        // from -100 to 100.
        if (METRICS_DLL.SelectedValue == "NPS OSS")
        {
            dtTemp = FunctionClassObj.GetData("", @"SELECT Region [Zone],mon,Days,SUM(SAMPLE_DATA)SAMPLE_DATA,Panda_code_sales, ISNULL(CONVERT(DECIMAL(5,2),SUM(Product)*100/NULLIF(SUM(SAMPLE_DATA),0)),0) AllScore
FROM(
SELECT Region,sales_experience, Month(start_time)mon,DAY(start_time)Days,Panda_code_sales,
ISNULL(SUM(CASE WHEN Sales_Experience IN('1','2','3','4','5') THEN 1 ELSE 0 END),0) SAMPLE_DATA,
ISNULL(CASE 
WHEN Sales_Experience='5' THEN 1.0 * COUNT(Sales_Experience) 
WHEN  Sales_Experience='4' THEN .75 * COUNT(Sales_Experience)
WHEN  Sales_Experience='3' THEN 0.0 * COUNT(Sales_Experience) 
WHEN  Sales_Experience='2' THEN -0.75 * COUNT(Sales_Experience) 
WHEN  Sales_Experience='1' THEN -1.0 * COUNT(Sales_Experience) END,0) Product,
(ISNULL(CASE 
WHEN Sales_Experience='5' THEN 1.0 * COUNT(Sales_Experience) 
WHEN  Sales_Experience='4' THEN .75 * COUNT(Sales_Experience)
WHEN  Sales_Experience='3' THEN 0.0 * COUNT(Sales_Experience) 
WHEN  Sales_Experience='2' THEN -0.75 * COUNT(Sales_Experience) 
WHEN  Sales_Experience='1' THEN -1.0 * COUNT(Sales_Experience) END,0)*100)
/NULLIF(SUM(CASE WHEN Sales_Experience IN('1','2','3','4','5')THEN 1 ELSE 0 END),0) AllScore
FROM Ford_Sales_Master
JOIN 
(
	SELECT Master_Id,MAX(LOG_ID) MaxLOGID FROM Ford_Sales_Log 
	WHERE CallStatus IN('Validated','NI Validated','Close To Satisfaction','Work in Progress') " + Condition + @"
	GROUP BY Master_Id
) 
AS Ford_Sales_Log1
ON Ford_Sales_Log1.Master_Id=Ford_Sales_Master.Master_Id 
JOIN Ford_Sales_Log
ON Ford_Sales_Log.Log_Id=Ford_Sales_Log1.MaxLOGID
JOIN (select distinct Dealer_Code_Bill_to,Dealer_Code_Ship_to,Panda_Code_Sales,Region,RSM_NAME from Ford_Dealer_Master) 
AS Ford_Dealer_Master
ON Ford_Dealer_Master.Dealer_Code_Bill_to=Ford_Sales_Master.Dlr_code
GROUP BY Region,sales_experience, Month(start_time),DAY(start_time),Panda_code_sales
) T1
GROUP BY Region,mon,days,Panda_code_sales order by Zone");
        }
        else if (METRICS_DLL.SelectedValue == "HA Percent")
        {
            dtTemp = FunctionClassObj.GetData("", @"SELECT Region [Zone],mon,Days,SUM(SAMPLE_DATA)SAMPLE_DATA,Panda_code_sales, ISNULL(CONVERT(DECIMAL(5,2),SUM(Hot_alerts)*100/NULLIF(SUM(SAMPLE_DATA),0)),0) AllScore ,SUM(Hot_alerts) HA
FROM(
	SELECT Region,sales_experience, Month(start_time)mon,DAY(start_time)Days,Panda_code_sales,
	ISNULL(SUM(CASE WHEN Sales_Experience IN('1','2','3','4','5') THEN 1 ELSE 0 END),0) SAMPLE_DATA,
	 SUM(CASE WHEN Sales_Experience IN('1','2') OR MANUAL_TAGGING='Yes' THEN 1 ELSE 0 END) Hot_alerts 
FROM 
	Ford_Sales_Master 
JOIN 
(
	SELECT Master_Id,MAX(LOG_ID) MaxLOGID FROM Ford_Sales_Log 
	WHERE CallStatus IN('Validated','NI Validated','Close To Satisfaction','Work in Progress') " + Condition + @"
	GROUP BY Master_Id
)
AS Ford_Sales_Log1
ON Ford_Sales_Log1.Master_Id=Ford_Sales_Master.Master_Id  
JOIN Ford_Sales_Log
ON Ford_Sales_Log.Log_Id=Ford_Sales_Log1.MaxLOGID 
JOIN (select distinct Dealer_Code_Bill_to,Dealer_Code_Ship_to,Panda_Code_Sales,Region,RSM_NAME from Ford_Dealer_Master) 
AS Ford_Dealer_Master 
ON Ford_Dealer_Master.Dealer_Code_Bill_to=Ford_Sales_Master.Dlr_code 
GROUP BY Region,sales_experience, Month(start_time),DAY(start_time),Panda_code_sales
) T1
GROUP BY Region,mon,days,Panda_code_sales order by Zone");
        }
        else if (METRICS_DLL.SelectedValue == "SATISFACTION Percent")
        {
            dtTemp = FunctionClassObj.GetData("", @"SELECT Region [Zone],mon,Days,SUM(SAMPLE_DATA)SAMPLE_DATA,Panda_code_sales, ISNULL(CONVERT(DECIMAL(5,2),SUM(CloseToSatisfaction)*100/NULLIF(SUM(CloseToSatisfaction)+SUM(CloseToDissatisfaction),0)),0) AllScore 
FROM(
	SELECT Region,sales_experience,Month(start_time)Mon,DAY(start_time) Days,Panda_code_sales,  
SUM(CASE WHEN Sales_Experience IN('1','2') OR MANUAL_TAGGING='Yes' THEN 1 ELSE 0 END) SAMPLE_DATA,
SUM(CASE WHEN StatusDealer='Close To Satisfaction' THEN 1 ELSE 0 END)CloseToSatisfaction,
SUM(CASE WHEN StatusDealer='Close To Dissatisfaction' THEN 1 ELSE 0 END)CloseToDissatisfaction
FROM 
	Ford_Sales_Master 
JOIN 
(
	SELECT Master_Id,MAX(LOG_ID) MaxLOGID FROM Ford_Sales_Log 
	WHERE CallStatus IN('Validated','NI Validated','Close To Satisfaction','Work in Progress') " + Condition + @"
	GROUP BY Master_Id
)
AS Ford_Sales_Log1
ON Ford_Sales_Log1.Master_Id=Ford_Sales_Master.Master_Id 
JOIN Ford_Sales_Log
ON Ford_Sales_Log.Log_Id=Ford_Sales_Log1.MaxLOGID 
JOIN (select distinct Dealer_Code_Bill_to,Dealer_Code_Ship_to,Panda_Code_Sales,Region,RSM_NAME from Ford_Dealer_Master) 
AS Ford_Dealer_Master 
ON Ford_Dealer_Master.Dealer_Code_Bill_to=Ford_Sales_Master.Dlr_code 
GROUP BY Region,sales_experience, Month(start_time),DAY(start_time),Panda_code_sales
) T1
GROUP BY Region,mon,days,Panda_code_sales order by Zone");
        }
        else if (METRICS_DLL.SelectedValue == "EFFECTIVE Percent")
        {
            dtTemp = FunctionClassObj.GetData("", @"SELECT Region [Zone],MON,days,panda_code_sales, SUM(Sample_Data) Sample_Data, (ISNULL(SUM(validated),0)*100)/SUM(Sample_Data) AllScore
FROM(SELECT Region,Month(start_time)Mon,DAY(start_time)Days,panda_code_sales,
 SUM(validated)validated,COUNT(validated)Sample_Data
FROM
 Ford_Sales_Master
 JOIN 
 (SELECT SUM(validated)validated,MAX(Start_Time)Start_Time,Master_Id from 
 (select CASE WHEN 
  CallStatus IN('Validated','NI Validated','Close To Satisfaction','Work in Progress') then 1 else 0 end validated, Master_Id,CONVERT(DATE,Start_Time) Start_Time 
from Ford_Sales_Log where 1=1 " + Condition + @") AS T1 group by Master_Id) 
 AS Ford_Sales_Log1
ON Ford_Sales_Log1.Master_Id=Ford_Sales_Master.Master_Id 
JOIN (select distinct Dealer_Code_Bill_to,Dealer_Code_Ship_to,Panda_Code_Sales,Region,RSM_NAME from Ford_Dealer_Master) 
AS Ford_Dealer_Master
ON Ford_Dealer_Master.Dealer_Code_Bill_to=Ford_Sales_Master.Dlr_code 
GROUP BY Region,panda_code_sales,  Month(start_time),DAY(start_time),panda_code_sales)T1
GROUP BY Region,Mon,Days,panda_code_sales  order by Days ");
        }
        else if (METRICS_DLL.SelectedValue == "TAT")
        {
            dtTemp = FunctionClassObj.GetData("", @"SELECT Region [Zone],MON,days,Panda_code_sales,
 SUM(Hot_alerts) Sample_Data, ISNULL(AVG(TAT),0) AllScore
FROM(
SELECT Region,sales_experience,Month(start_time)Mon,DAY(start_time)Days,Panda_code_sales, 
ISNULL(AVG(DATEDIFF(DD,HAOpenDate,ClosingDate)),0) TAT,
CASE WHEN FinalHAStatus IN('Open','Reopen') THEN 'OPEN' ELSE 'CLOSE' END Status, 
SUM(CASE WHEN Sales_Experience IN('1','2') OR MANUAL_TAGGING='Yes' THEN 1 ELSE 0 END) Hot_alerts
FROM
Ford_Sales_Master
 JOIN  
(SELECT Master_Id,MAX(LOG_ID) MaxLOGID FROM Ford_Sales_Log
WHERE CallStatus IN('Validated','NI Validated','Close To Satisfaction','Work in Progress') " + Condition + @"
GROUP BY Master_Id) 
 AS Ford_Sales_Log1
ON Ford_Sales_Log1.Master_Id=Ford_Sales_Master.Master_Id 
JOIN Ford_Sales_Log
ON Ford_Sales_Log.Log_Id=Ford_Sales_Log1.MaxLOGID 
JOIN (select distinct Dealer_Code_Bill_to,Dealer_Code_Ship_to,Panda_Code_Sales,Region,RSM_NAME from Ford_Dealer_Master) 
AS Ford_Dealer_Master
ON Ford_Dealer_Master.Dealer_Code_Bill_to=Ford_Sales_Master.Dlr_code 
 and YEAR(start_time)=" + selectedYear + @"
GROUP BY Region,sales_experience,Panda_code_sales,  Month(start_time),DAY(start_time),
CASE WHEN FinalHAStatus IN('Open','Reopen') THEN 'OPEN' ELSE 'CLOSE' END)T1 
GROUP BY Region,Mon,Days,Panda_code_sales ");
        }
        else if (METRICS_DLL.SelectedValue == "AGEING")
        {
            dtTemp = FunctionClassObj.GetData("", @"SELECT Region [Zone],MON,days,Panda_code_sales,
 SUM(Hot_alerts) Sample_Data, ISNULL(AVG(Ageing),0) AllScore
FROM(
SELECT Region,sales_experience,Month(start_time)Mon,DAY(start_time)Days,Panda_code_sales, 
ISNULL(AVG(DATEDIFF(DD,CASE WHEN Sales_Experience IN('1','2') OR MANUAL_TAGGING='Yes' THEN HAOpenDate ELSE GETDATE() END,GETDATE())),0) Ageing,
CASE WHEN FinalHAStatus IN('Open','Reopen') THEN 'OPEN' ELSE 'CLOSE' END Status, 
SUM(CASE WHEN Sales_Experience IN('1','2') OR MANUAL_TAGGING='Yes' THEN 1 ELSE 0 END) Hot_alerts
FROM
Ford_Sales_Master
 JOIN  
(SELECT Master_Id,MAX(LOG_ID) MaxLOGID FROM Ford_Sales_Log
WHERE CallStatus IN('Validated','NI Validated','Close To Satisfaction','Work in Progress') " + Condition + @"
GROUP BY Master_Id) 
 AS Ford_Sales_Log1
ON Ford_Sales_Log1.Master_Id=Ford_Sales_Master.Master_Id 
JOIN Ford_Sales_Log
ON Ford_Sales_Log.Log_Id=Ford_Sales_Log1.MaxLOGID 
JOIN (select distinct Dealer_Code_Bill_to,Dealer_Code_Ship_to,Panda_Code_Sales,Region,RSM_NAME from Ford_Dealer_Master) 
AS Ford_Dealer_Master
ON Ford_Dealer_Master.Dealer_Code_Bill_to=Ford_Sales_Master.Dlr_code 
 and YEAR(start_time)=" + selectedYear + @"
GROUP BY Region,sales_experience,Panda_code_sales,  Month(start_time),DAY(start_time),
CASE WHEN FinalHAStatus IN('Open','Reopen') THEN 'OPEN' ELSE 'CLOSE' END)T1 
GROUP BY Region,Mon,Days,Panda_code_sales ");
        }

        if (dtTemp.Rows.Count > 0)
        {
            string zone = "";
            // Dt keeps only the selected dealer's rows. That dealer's zone is taken from its first
            // row; if the dealer has no rows, zone stays empty and the zone series comes out as
            // all zeros.
            DataTable Dt = FunctionClassObj.FilterRecords(dtTemp, "Panda_Code_Sales=" + ddlDealer.SelectedValue);
            if (Dt.Rows.Count > 0)
            {
                zone = Dt.Rows[0]["Zone"].ToString();
            }
            // The series are cleared before appending, because the fields keep their values across
            // postbacks.
            DealerData.Value = DealerZone.Value = NationalScore.Value = "";
            // Each month 1 to 12 adds one value followed by a trailing comma, and 0 where no rows
            // exist. The value is the plain mean of the per-day AllScore rows, so days with few
            // responses weigh the same as busy days.
            for (int i = 1; i < 13; i++)
            {

                dtMain = FunctionClassObj.FilterRecords(Dt, "Mon=" + i.ToString());
                if (dtMain.Rows.Count > 0)
                {

                    DealerData.Value += Math.Round(FunctionClassObj.StringToDecimal(dtMain.Compute("AVG(AllScore)", "").ToString()), 2).ToString() + ",";
                }
                else
                {
                    DealerData.Value += "0,";
                }

                dtMain = FunctionClassObj.FilterRecords(dtTemp, "Zone='" + zone + "' AND Mon=" + i.ToString());
                if (dtMain.Rows.Count > 0)
                {
                    DealerZone.Value += Math.Round(FunctionClassObj.StringToDecimal(dtMain.Compute("AVG(AllScore)", "").ToString()), 2).ToString() + ",";
                }
                else
                {
                    DealerZone.Value += "0,";
                }
                dtMain = FunctionClassObj.FilterRecords(dtTemp, "Mon=" + i.ToString());
                if (dtMain.Rows.Count > 0)
                {
                    NationalScore.Value += Math.Round(FunctionClassObj.StringToDecimal(dtMain.Compute("AVG(AllScore)", "").ToString()), 2).ToString() + ",";
                }
                else
                {
                    NationalScore.Value += "0,";
                }

            }
            string ChartTypeCondition = "";
            // The first month-list entry means no choice, so the current month is used. Its
            // two-digit text, such as "03", still compares as the number 3 in the filter.
            if (ddlChartType.SelectedIndex > 0)
            {
                ChartTypeCondition += " AND Mon=" + ddlChartType.SelectedValue;
            }
            else
            {
                ChartTypeCondition += " AND Mon=" + System.DateTime.Now.ToString("MM");
            }
            dtTemp = FunctionClassObj.FilterRecords(Dt, " 1=1 " + ChartTypeCondition);
            MonNPSScore.Value = Math.Round(FunctionClassObj.StringToDecimal(dtTemp.Compute("AVG(AllScore)", "").ToString()), 2).ToString();
            MonDayScore.Value = MonSampleData.Value = "";
            // Days 1 to 31 always produce 31 entries, even for shorter months, and days without
            // rows become 0. MonSampleData averages SAMPLE_DATA across the rows of each day.
            for (int i = 1; i < 32; i++)
            {

                dtMain = FunctionClassObj.FilterRecords(dtTemp, "Days=" + i.ToString());
                if (dtMain.Rows.Count > 0)
                {

                    MonDayScore.Value += Math.Round(FunctionClassObj.StringToDecimal(dtMain.Compute("AVG(AllScore)", "").ToString()), 2).ToString() + ",";
                    MonSampleData.Value += Math.Round(FunctionClassObj.StringToDecimal(dtMain.Compute("AVG(SAMPLE_DATA)", "").ToString()), 2).ToString() + ",";
                }
                else
                {
                    MonDayScore.Value += "0,";
                    MonSampleData.Value += "0,";
                }

            }
        }
    }

}
