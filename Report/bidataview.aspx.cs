/*
 * Builds the data behind a trends page for one metric and year, both chosen by the user, and
 * writes the results into page controls as comma-separated number strings. On first load the year
 * list is filled and set to the current year, and the data is loaded; the search button reloads it
 * with the current selections. GetData runs one of six SQL queries, each returning one row per
 * Zone, month and day with a SAMPLE_DATA count and an AllScore value. It then averages AllScore
 * into 12 monthly series, one for each of four zones plus a national series. Finally it narrows
 * the rows to one month, and optionally one zone, and builds a 31-slot daily series of scores and
 * sample counts.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class Trends : MyDataPage
{
    DataTable dtData = new DataTable();
    protected void Page_Load(object sender, EventArgs e)
    {
        // The year list is bound and preset only on the first request, so on postbacks the user's
        // chosen year is kept.
        if (!IsPostBack)
        {
            FunctionClassObj.BindYear(ref ddlYear);
            FunctionClassObj.SelectDropDown(ref ddlYear, DateTime.Now.ToString("yyyy"));
            GetData();
        }
    }

    /// <summary>
    /// Reruns the whole query and rebuilds every series using the dropdown selections current at
    /// the time of the click.
    /// </summary>
    protected void btnSearch_Click(object sender, EventArgs e)
    {
        GetData();
    }
    /// <summary>
    /// Each query keeps only the log row with the highest LOG_ID per Master_Id among matching
    /// statuses, except EFFECTIVE Percent. It gets Region by joining distinct dealer rows on the
    /// bill-to code. It groups by region, rating, month and day, then collapses the ratings so
    /// there is one row per region, month and day.
    /// </summary>
    private void GetData()
    {
        string Con = "";
        int year;
        // If the value does not parse, year stays 0, so the YEAR filter matches no rows.
        int.TryParse(ddlYear.SelectedValue, out year);

        // Con is spliced into each query's inner log subquery, so the year limits which log rows
        // are considered before the latest one per master is picked.
        Con += " AND  YEAR(start_time)=" + year.ToString();
        if (METRICS_DLL.SelectedValue == "NPS OSS")
        {
            // Weights ratings as 5=1.0, 4=0.75, 3=0, 2=-0.75, 1=-1.0 and scales by 100 over the
            // count of 1-5 ratings. For example, six 5s, two 4s and two 1s give (6+1.5-2)*100/10 =
            // 55.00. NULLIF turns a zero count into NULL, and ISNULL then makes the score 0.
            dtTemp = FunctionClassObj.GetData("", "SELECT Region [Zone],mon,Days,SUM(SAMPLE_DATA)SAMPLE_DATA, ISNULL(CONVERT(DECIMAL(5,2),SUM(Product)*100/NULLIF(SUM(SAMPLE_DATA),0)),0) AllScore FROM( SELECT Region,sales_experience, Month(start_time)mon,DAY(start_time)Days, ISNULL(SUM(CASE WHEN Sales_Experience IN('1','2','3','4','5') THEN 1 ELSE 0 END),0) SAMPLE_DATA, ISNULL(CASE WHEN Sales_Experience='5' THEN 1.0 * COUNT(Sales_Experience)   WHEN  Sales_Experience='4' THEN .75 * COUNT(Sales_Experience)  WHEN  Sales_Experience='3' THEN 0.0 * COUNT(Sales_Experience)   WHEN  Sales_Experience='2' THEN -0.75 * COUNT(Sales_Experience)   WHEN  Sales_Experience='1' THEN -1.0 * COUNT(Sales_Experience) END,0) Product, (ISNULL(CASE WHEN Sales_Experience='5' THEN 1.0 * COUNT(Sales_Experience)   WHEN  Sales_Experience='4' THEN .75 * COUNT(Sales_Experience)  WHEN  Sales_Experience='3' THEN 0.0 * COUNT(Sales_Experience)   WHEN  Sales_Experience='2' THEN -0.75 * COUNT(Sales_Experience)   WHEN  Sales_Experience='1' THEN -1.0 * COUNT(Sales_Experience) END,0)*100) /NULLIF(SUM(CASE WHEN Sales_Experience IN('1','2','3','4','5')THEN 1 ELSE 0 END),0) AllScore  FROM Ford_Sales_Master JOIN ( SELECT Master_Id,MAX(LOG_ID) MaxLOGID FROM Ford_Sales_Log  WHERE CallStatus IN('Validated','NI Validated','Close To Satisfaction','Work in Progress') " + Con + " GROUP BY Master_Id) AS Ford_Sales_Log1  ON Ford_Sales_Log1.Master_Id=Ford_Sales_Master.Master_Id   JOIN Ford_Sales_Log ON Ford_Sales_Log.Log_Id=Ford_Sales_Log1.MaxLOGID  JOIN (select distinct Dealer_Code_Bill_to,Dealer_Code_Ship_to,Panda_Code_Sales,Region,RSM_NAME from Ford_Dealer_Master)  AS Ford_Dealer_Master  ON Ford_Dealer_Master.Dealer_Code_Bill_to=Ford_Sales_Master.Dlr_code  GROUP BY Region,sales_experience, Month(start_time),DAY(start_time) ) T1  GROUP BY Region,mon,days order by Zone");
        }
        else if (METRICS_DLL.SelectedValue == "HA Percent")
        {
            // A hot alert is a rating of 1 or 2, or a row with MANUAL_TAGGING='Yes'. AllScore is
            // hot alerts as a percent of 1-5 ratings, e.g. 3 of 20 gives 15.00.
            dtTemp = FunctionClassObj.GetData("", "SELECT Region [Zone],mon,Days,SUM(SAMPLE_DATA)SAMPLE_DATA, ISNULL(CONVERT(DECIMAL(5,2),SUM(Hot_alerts)*100/NULLIF(SUM(SAMPLE_DATA),0)),0) AllScore ,SUM(Hot_alerts) HA FROM(  SELECT Region,sales_experience, Month(start_time)mon,DAY(start_time)Days, ISNULL(SUM(CASE WHEN Sales_Experience IN('1','2','3','4','5') THEN 1 ELSE 0 END),0) SAMPLE_DATA,  SUM(CASE WHEN Sales_Experience IN('1','2') OR MANUAL_TAGGING='Yes' THEN 1 ELSE 0 END) Hot_alerts FROM  Ford_Sales_Master  JOIN ( SELECT Master_Id,MAX(LOG_ID) MaxLOGID FROM Ford_Sales_Log  WHERE CallStatus IN('Validated','NI Validated','Close To Satisfaction','Work in Progress') " + Con + " GROUP BY Master_Id)  AS Ford_Sales_Log1  ON Ford_Sales_Log1.Master_Id=Ford_Sales_Master.Master_Id    JOIN Ford_Sales_Log ON Ford_Sales_Log.Log_Id=Ford_Sales_Log1.MaxLOGID   JOIN (select distinct Dealer_Code_Bill_to,Dealer_Code_Ship_to,Panda_Code_Sales,Region,RSM_NAME from Ford_Dealer_Master)  AS Ford_Dealer_Master   ON Ford_Dealer_Master.Dealer_Code_Bill_to=Ford_Sales_Master.Dlr_code   GROUP BY Region,sales_experience, Month(start_time),DAY(start_time) ) T1  GROUP BY Region,mon,days order by Zone");
        }
       
        else if (METRICS_DLL.SelectedValue == "SATISFACTION Percent")
        {
            // Here SAMPLE_DATA counts hot alerts, and AllScore is Close To Satisfaction as a
            // percent of both close statuses. For example, 4 satisfied and 1 dissatisfied give
            // 80.00.
            dtTemp = FunctionClassObj.GetData("", "SELECT Region [Zone],mon,Days,SUM(SAMPLE_DATA)SAMPLE_DATA, ISNULL(CONVERT(DECIMAL(5,2),SUM(CloseToSatisfaction)*100/NULLIF(SUM(CloseToSatisfaction)+SUM(CloseToDissatisfaction),0)),0) AllScore  FROM(  SELECT Region,sales_experience,Month(start_time)Mon,DAY(start_time) Days, SUM(CASE WHEN Sales_Experience IN('1','2') OR MANUAL_TAGGING='Yes' THEN 1 ELSE 0 END) SAMPLE_DATA, SUM(CASE WHEN StatusDealer='Close To Satisfaction' THEN 1 ELSE 0 END)CloseToSatisfaction, SUM(CASE WHEN StatusDealer='Close To Dissatisfaction' THEN 1 ELSE 0 END)CloseToDissatisfaction FROM  Ford_Sales_Master  JOIN ( SELECT Master_Id,MAX(LOG_ID) MaxLOGID FROM Ford_Sales_Log  WHERE CallStatus IN('Validated','NI Validated','Close To Satisfaction','Work in Progress') " + Con + "GROUP BY Master_Id)  AS Ford_Sales_Log1  ON Ford_Sales_Log1.Master_Id=Ford_Sales_Master.Master_Id JOIN Ford_Sales_Log ON Ford_Sales_Log.Log_Id=Ford_Sales_Log1.MaxLOGID JOIN (select distinct Dealer_Code_Bill_to,Dealer_Code_Ship_to,Panda_Code_Sales,Region,RSM_NAME from Ford_Dealer_Master)  AS Ford_Dealer_Master   ON Ford_Dealer_Master.Dealer_Code_Bill_to=Ford_Sales_Master.Dlr_code GROUP BY Region,sales_experience, Month(start_time),DAY(start_time)) T1  GROUP BY Region,mon,days order by Zone");
        }
       
        else if (METRICS_DLL.SelectedValue == "EFFECTIVE Percent")
        {
            // Does not pick one log per master; it counts each master's logs in the listed
            // statuses and keeps the latest start date. AllScore is the validated log count times
            // 100 divided by the master count, e.g. 3 over 4 gives 75. The result is ordered by
            // Days rather than Zone.
            dtTemp = FunctionClassObj.GetData("", "SELECT Region [Zone],MON,days, SUM(Sample_Data) Sample_Data, (ISNULL(SUM(validated),0)*100)/SUM(Sample_Data) AllScore  FROM( SELECT Region,Month(start_time)Mon,DAY(start_time)Days, SUM(validated)validated,COUNT(validated)Sample_Data FROM Ford_Sales_Master  JOIN (SELECT SUM(validated)validated,MAX(Start_Time)Start_Time,Master_Id from ( select CASE WHEN  CallStatus IN('Validated','NI Validated','Close To Satisfaction','Work in Progress') then 1 else 0 end validated, Master_Id,CONVERT(DATE,Start_Time) Start_Time from Ford_Sales_Log where 1=1  " + Con + ") AS T1 group by Master_Id)  AS Ford_Sales_Log1 ON Ford_Sales_Log1.Master_Id=Ford_Sales_Master.Master_Id  JOIN (select distinct Dealer_Code_Bill_to,Dealer_Code_Ship_to,Region,RSM_NAME from Ford_Dealer_Master)  AS Ford_Dealer_Master ON Ford_Dealer_Master.Dealer_Code_Bill_to=Ford_Sales_Master.Dlr_code   GROUP BY Region, Month(start_time),DAY(start_time))T1 GROUP BY Region,Mon,Days order by Days");
        }
        else if (METRICS_DLL.SelectedValue == "TAT")
        {
            // Uses only Validated and NI Validated logs. AllScore averages the whole days from
            // HAOpenDate to ClosingDate, and Sample_Data is the hot-alert count.
            dtTemp = FunctionClassObj.GetData("", "SELECT Region [Zone],MON,days,  SUM(Hot_alerts) Sample_Data, ISNULL(AVG(TAT),0) AllScore  FROM( SELECT Region,sales_experience,Month(start_time)Mon,DAY(start_time)Days,  ISNULL(AVG(DATEDIFF(DD,HAOpenDate,ClosingDate)),0) TAT,  CASE WHEN FinalHAStatus IN('Open','Reopen') THEN 'OPEN' ELSE 'CLOSE' END Status,  SUM(CASE WHEN Sales_Experience IN('1','2') OR MANUAL_TAGGING='Yes' THEN 1 ELSE 0 END) Hot_alerts FROM Ford_Sales_Master  JOIN (SELECT Master_Id,MAX(LOG_ID) MaxLOGID FROM Ford_Sales_Log WHERE CallStatus IN('Validated','NI Validated') " + Con + " GROUP BY Master_Id)  AS Ford_Sales_Log1 ON Ford_Sales_Log1.Master_Id=Ford_Sales_Master.Master_Id  JOIN Ford_Sales_Log ON Ford_Sales_Log.Log_Id=Ford_Sales_Log1.MaxLOGID  JOIN (select distinct Dealer_Code_Bill_to,Dealer_Code_Ship_to,Panda_Code_Sales,Region,RSM_NAME from Ford_Dealer_Master)  AS Ford_Dealer_Master ON Ford_Dealer_Master.Dealer_Code_Bill_to=Ford_Sales_Master.Dlr_code   GROUP BY Region,sales_experience,  Month(start_time),DAY(start_time),CASE WHEN FinalHAStatus IN('Open','Reopen') THEN 'OPEN' ELSE 'CLOSE' END )T1 GROUP BY Region,Mon,Days ");
        }
        
        else if (METRICS_DLL.SelectedValue == "AGEING")
        {
            // Ageing counts days from HAOpenDate to now for hot alerts. Other rows use GETDATE()
            // as both ends, so they add 0 days to the average.
            dtTemp = FunctionClassObj.GetData("", "SELECT Region [Zone],MON,days,  SUM(Hot_alerts) Sample_Data, ISNULL(AVG(Ageing),0) AllScore  FROM( SELECT Region,sales_experience,Month(start_time)Mon,DAY(start_time)Days,  ISNULL(AVG(DATEDIFF(DD,CASE WHEN Sales_Experience IN('1','2') OR MANUAL_TAGGING='Yes' THEN HAOpenDate ELSE GETDATE() END,GETDATE())),0) Ageing,  CASE WHEN FinalHAStatus IN('Open','Reopen') THEN 'OPEN' ELSE 'CLOSE' END Status,  SUM(CASE WHEN Sales_Experience IN('1','2') OR MANUAL_TAGGING='Yes' THEN 1 ELSE 0 END) Hot_alerts FROM Ford_Sales_Master  JOIN (SELECT Master_Id,MAX(LOG_ID) MaxLOGID FROM Ford_Sales_Log WHERE CallStatus IN('Validated','NI Validated') " + Con + " GROUP BY Master_Id)  AS Ford_Sales_Log1 ON Ford_Sales_Log1.Master_Id=Ford_Sales_Master.Master_Id  JOIN Ford_Sales_Log ON Ford_Sales_Log.Log_Id=Ford_Sales_Log1.MaxLOGID  JOIN (select distinct Dealer_Code_Bill_to,Dealer_Code_Ship_to,Panda_Code_Sales,Region,RSM_NAME from Ford_Dealer_Master)  AS Ford_Dealer_Master ON Ford_Dealer_Master.Dealer_Code_Bill_to=Ford_Sales_Master.Dlr_code    GROUP BY Region,sales_experience,  Month(start_time),DAY(start_time),CASE WHEN FinalHAStatus IN('Open','Reopen') THEN 'OPEN' ELSE 'CLOSE' END )T1 GROUP BY Region,Mon,Days ");
        }
        
        // With no rows, none of the output values are touched and they keep what they held before.
        if (dtTemp.Rows.Count > 0)
        {
            // Cleared first because each series is built by appending to it.
            EastZone.Value = WestZone.Value = NorthZone.Value = SouthZone.Value = NationalScore.Value = "";
            // Each zone string ends up with 12 comma-terminated entries, January to December,
            // including a trailing comma.
            for (int i = 1; i <= 12; i++)
            {
                // The monthly value is a plain average of the zone's daily AllScore rows, not
                // weighted by sample size. For example, days scoring 50 and 70 in March give "60,"
                // in slot 3.
                dtMain = FunctionClassObj.FilterRecords(dtTemp, "Zone='East' AND Mon=" + i.ToString());
                if (dtMain.Rows.Count > 0)
                {
                    EastZone.Value = EastZone.Value + Math.Round(FunctionClassObj .StringToDecimal(dtMain.Compute("AVG(AllScore)", "").ToString()),2).ToString() + ",";
                }
                else
                {
                    // A month with no rows for the zone still takes a slot, as 0, so positions
                    // stay aligned with month numbers.
                    EastZone.Value = EastZone.Value + "0" + ",";
                }
                dtMain = FunctionClassObj.FilterRecords(dtTemp, "Zone='West' AND Mon=" + i.ToString());
                if (dtMain.Rows.Count > 0)
                {
                    WestZone.Value = WestZone.Value + Math.Round(FunctionClassObj.StringToDecimal(dtMain.Compute("AVG(AllScore)", "").ToString()),2) .ToString() + ",";
                }
                else
                {
                    WestZone.Value = WestZone.Value + "0" + ",";
                }
                dtMain = FunctionClassObj.FilterRecords(dtTemp, "Zone='North' AND Mon=" + i.ToString());
                if (dtMain.Rows.Count > 0)
                {
                    NorthZone.Value = NorthZone.Value + Math.Round(FunctionClassObj .StringToDecimal(dtMain.Compute("AVG(AllScore)", "").ToString()),2).ToString() + ",";
                }
                else
                {
                    NorthZone.Value = NorthZone.Value + "0" + ",";
                }
                dtMain = FunctionClassObj.FilterRecords(dtTemp, "Zone='South' AND Mon=" + i.ToString());
                if (dtMain.Rows.Count > 0)
                {
                    SouthZone.Value = SouthZone.Value + Math.Round(FunctionClassObj .StringToDecimal(dtMain.Compute("AVG(AllScore)", "").ToString()),2).ToString() + ",";
                }
                else
                {
                    SouthZone.Value = SouthZone.Value + "0" + ",";
                }


                // The national value averages every zone's daily rows for the month together.
                dtMain = FunctionClassObj.FilterRecords(dtTemp, "Mon=" + i.ToString());
                if (dtMain.Rows.Count > 0)
                {
                    NationalScore.Value = NationalScore.Value + Math.Round(FunctionClassObj .StringToDecimal(dtMain.Compute("AVG(AllScore)", "").ToString()),2).ToString() + ",";
                }
                else
                {
                    NationalScore.Value = NationalScore.Value + "0" + ",";
                }
            }

            string Con1 = "";

            // Index 0 means no month was chosen, so the current month is used instead.
            if (ddlChartType.SelectedIndex > 0)
            {
                Con1 = Con1 + " AND Mon=" + ddlChartType.SelectedValue;
            }
            else
            {
                // "MM" gives values such as "03", which the row filter reads as the number 3.
                Con1 = Con1 + " AND Mon=" + DateTime.Now.ToString("MM");
            }
            if (Zones.SelectedIndex > 0)
            {
                // The zone is only narrowed when a specific zone is picked; otherwise all zones'
                // rows stay in the daily figures.
                Con1 = Con1 + " AND Zone='" + Zones.SelectedValue  + "'";
            }

            // dtTemp is replaced with the narrowed rows, so everything after this point sees only
            // the one month, and the zone if chosen.
            dtTemp = FunctionClassObj.FilterRecords(dtTemp, " 1=1 " + Con1);

            // A single headline figure: the mean AllScore over all rows left for the month.
            MonNPSScore.Value = Math.Round(FunctionClassObj .StringToDecimal(dtTemp.Compute("AVG(AllScore)", "").ToString()), 2).ToString();

            MonDayScore.Value = MonSampleData .Value= "";
            // Days 1 to 31 always produce 31 entries. Days that do not exist in the month, or have
            // no data, get 0 in both series.
            for (int i = 1; i < 32; i++)
            {
                dtMain = FunctionClassObj.FilterRecords(dtTemp, "Days=" + i.ToString());
                if (dtMain.Rows.Count > 0)
                {
                    MonDayScore.Value = MonDayScore.Value + Math.Round(FunctionClassObj .StringToDecimal(dtMain.Compute("AVG(AllScore)", "").ToString()),2).ToString() + ",";
                    // When several zones remain, the daily sample figure is their average, not
                    // their sum.
                    MonSampleData.Value = MonSampleData.Value + Math.Round(FunctionClassObj.StringToDecimal(dtMain.Compute("AVG(SAMPLE_DATA)", "").ToString()), 2).ToString() + ",";
                }
                else
                {
                    MonDayScore.Value = MonDayScore.Value + "0" + ",";
                    MonSampleData.Value = MonSampleData.Value + "0" + ",";
                }
            }
        }
    }
}
