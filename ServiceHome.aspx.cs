/*
 * Builds a service-survey dashboard. Users with no UserId in the session are sent to the login
 * page. Otherwise the page picks the dealer or admin panel and fills gauges, trend arrows,
 * counters and hidden fields from three SQL queries run through FunctionClassObj.GetData. Every
 * query gets the same WHERE tail: a region clause from the clicked region button plus a
 * dealer-code clause from GetFilterCondition, so both filters always apply together. Each query
 * keeps only the latest completed call log per master record in the current calendar year.
 * FillData runs the queries in a fixed order, reuses dtTemp for each result and derives figures in
 * memory with DataTable.Compute.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class ServiceHome : MyDataPage
{
    /// <summary>
    /// Year-to-date count of responses rated 1 to 5, kept as text. FillData sets it and copies it
    /// into HASAMPLE.Text, which later becomes the divisor for the monthly scores. A new page
    /// instance is made for each request, so it starts empty on every postback.
    /// </summary>
    string HtSample = string.Empty;
    

    /// <summary>
    /// Runs on every request. The panel choice and the first FillData call happen only on the
    /// initial GET. After that, the region buttons drive FillData through btnNational_Click, and
    /// the controls keep their state across postbacks.
    /// </summary>
    protected void Page_Load(Object sender, EventArgs e)
    {
        // Response.Redirect(url) ends the response by default, so nothing below runs for a user
        // who is not logged in.
        if (Session["UserId"] == null)
        {
            // With endResponse left at its default, the rest of Page_Load is skipped after this
            // call.
            Response.Redirect("Login.aspx");
        }

        // On postbacks the panel visibility and month label are not recomputed; they persist
        // through view state.
        if (!IsPostBack)
        {
            // Any run of four or more M's in a .NET format string gives the full month name, so
            // the label reads as the full month name, a hyphen, and the four-digit year.
            MonthYear.Text = DateTime.Now.ToString("MMMMMMMMMM") + "-" + DateTime.Now.ToString("yyyy");
            
            //////////////////Dealer Code Null Case//////
            if (Request.QueryString["PandaCode"] != null)
            {
                // A PandaCode in the query string always shows the dealer view, whatever the
                // session's UserType is. The same PandaCode also narrows every query through
                // GetFilterCondition.
                DealerDiv.Visible = true;
                AdminDiv.Visible = false;
            }
            else
            {
                // Session UserType is read only when no PandaCode is given. Only the exact
                // uppercase value "DEALER" selects the dealer panel; every other value selects the
                // admin panel.
                if (Session["UserType"].ToString() == "DEALER")
                {
                    // Same layout as the PandaCode case: dealer panel shown, admin panel hidden.
                    DealerDiv.Visible = true;
                    AdminDiv.Visible = false;
                }
                else
                {
                    // Any non-DEALER user type falls through to the admin panel.
                    AdminDiv.Visible = true;
                    DealerDiv.Visible = false;
                }
            }

            ////////////////////End Dealer Code Null Case//////

            FillData("");
        }

    }

    /// <summary>
    /// Shared click handler for the five region buttons (National, East, West, North, South). It
    /// highlights the clicked button and reloads all figures with a region filter.
    /// </summary>
    protected void btnNational_Click(Object sender, EventArgs e)
    {
        // The sender is cast directly to LinkButton, so only LinkButton controls should be wired
        // to this handler.
        LinkButton lblBtn = (LinkButton)sender;
        // Every button is reset to the base class first, so exactly one button carries the
        // "active" class after the chain below.
        btnNational.CssClass = btnEast.CssClass = btnWest.CssClass = btnNorth.CssClass = btnSouth.CssClass = "blue_button_right2";

        // Buttons are matched by ID rather than by reference. A sender whose ID matches none of
        // them leaves all five inactive but still reaches FillData below.
        if (lblBtn.ID == btnNational.ID)
        {
            btnNational.CssClass = "blue_button_right2 active";
        }
        else if (lblBtn.ID == btnEast.ID)
        {
            btnEast.CssClass = "blue_button_right2 active";
        }
        else if (lblBtn.ID == btnWest.ID)
        {
            btnWest.CssClass = "blue_button_right2 active";
        }
        else if (lblBtn.ID == btnNorth.ID)
        {
            btnNorth.CssClass = "blue_button_right2 active";
        }
        else if (lblBtn.ID == btnSouth.ID)
        {
            btnSouth.CssClass = "blue_button_right2 active";
        }





        // National passes an empty zone, so only the dealer filter from GetFilterCondition
        // applies.
        if (lblBtn.ID == btnNational.ID)
        {
            FillData("");
        }
        else
        {
            // The button's visible text becomes the Region value, so the text must match the
            // Region column exactly after trimming. For example, "East" yields " AND
            // Region='East'". Single quotes are doubled to stay inside the SQL literal.
            FillData(" AND Region='" + lblBtn.Text.Trim().Replace("'", "''") + "'");
        }

    }

    /// <summary>
    /// Returns the dealer-code clause appended after the zone clause in all three queries. A
    /// PandaCode in the query string takes precedence over session AreaDealers; with neither
    /// present, no dealer restriction is added.
    /// </summary>
    private string GetFilterCondition()
    {
        if (Request.QueryString["PandaCode"] != null)
        {
            // The query-string codes pass through ToSqlList, which turns a comma-separated string
            // into quoted SQL literals.
            return " AND Process_258_master.Dealer_Code IN (" + ToSqlList(Request.QueryString["PandaCode"].ToString()) + ") ";
        }
        // Convert.ToString turns a missing session value into an empty string, so a null
        // AreaDealers is treated the same as an empty one.
        if (Convert.ToString(Session["AreaDealers"]) != "")
        {
            // AreaDealers is placed inside IN(...) unchanged, so it must already be a
            // comma-separated list of SQL literals.
            return " AND Process_258_master.Dealer_Code IN (" + Convert.ToString(Session["AreaDealers"]) + ")";
        }
        return "";
    }

    /// <summary>
    /// Turns a comma-separated list of codes into SQL string literals for an IN clause. Whitespace
    /// and any surrounding single quotes are removed, then remaining quotes are doubled. For
    /// example, "D01, 'D02'" becomes 'D01','D02'.
    /// </summary>
    private static string ToSqlList(string codes)
    {
        // Split always returns at least one element, so the IN list is never empty.
        string[] items = codes.Split(',');
        for (int k = 0; k < items.Length; k++)
        {
            items[k] = "'" + items[k].Trim().Trim('\'').Replace("'", "''") + "'";
        }
        return string.Join(",", items);
    }

    /// <summary>
    /// Fills every dashboard figure in three stages. The first query feeds the hot-alert and
    /// overall-score widgets, the second the FRFT gauge, the third the seven attribute MTD/YTD
    /// fields. zone is either empty or a leading " AND Region=..." clause. dtTemp is replaced by
    /// each query, so each stage must finish reading its table before the next GetData call.
    /// </summary>
    private void FillData(String zone)
    {

        string strData = @"SELECT  MAX(YEAR(start_time)) YR, ISNULL(AVG(DATEDIFF(DD,CASE WHEN ServiceExperience IN('1','2') OR FinalTagging='Yes' THEN HAOpenDate " +
                          @" ELSE GETDATE() END,GETDATE())),0) Ageing,ISNULL(AVG(DATEDIFF(DD,HAOpenDate,ClosingDate)),0) TAT, Month(start_time) MN,FinalTagging,ServiceExperience, " +
                          @" CASE WHEN FinalHAStatus IN('Open','Reopen')THEN 'OPEN' ELSE 'CLOSE' END [Status], "+
                          @" SUM(CASE WHEN ServiceExperience IN('1','2') OR FinalTagging='Yes' THEN 1 ELSE 0 END) Hot_alerts,COUNT(*) SAMPLE_DATA,ISNULL(CASE WHEN ServiceExperience='5' "+
                          @" THEN 1 * COUNT(ServiceExperience) WHEN  ServiceExperience='4' THEN .75 * COUNT(ServiceExperience) "+
                          @" WHEN  ServiceExperience='3' THEN 0 * COUNT(ServiceExperience) WHEN  ServiceExperience='2' THEN -.75 * COUNT(ServiceExperience) "+
                          @" WHEN  ServiceExperience='1' THEN -1 * COUNT(ServiceExperience) END,0) Product, "+
                          @" COUNT(Callstatus) [Survey_Completed] FROM Process_190_Master "+
                 @" JOIN  "+
                          @" (Select Max(log_id)Last_Log_id,master_id from process_190_log where YEAR(process_190_log.start_time)=YEAR(GETDATE()) and callstatus='Complete' "+
                @" Group by master_id )Last_Log ON process_190_master.master_id=Last_log.master_id JOIN process_190_Log ON process_190_Log.log_id=Last_log.Last_log_id "+
                @" JOIN Process_258_master ON Process_258_Master.Dealer_Code=Process_190_Master.Dealer_Code"+
                " WHERE 1=1 " + zone + GetFilterCondition() + 
                @"  and YEAR(process_190_Log.start_time)=YEAR(GETDATE())  GROUP BY FinalTagging,ServiceExperience ,Month(process_190_Log.start_time), " +
                          @" CASE WHEN FinalHAStatus IN('Open','Reopen') THEN 'OPEN' ELSE 'CLOSE' END ORDER BY " +
                          @" MONTH(start_time), CASE WHEN FinalHAStatus IN('Open','Reopen')THEN 'OPEN' ELSE 'CLOSE' END,ServiceExperience";

        // The first result has one row per FinalTagging, ServiceExperience, month and OPEN/CLOSE
        // status group. SAMPLE_DATA is the group's row count and Product is the weighted count for
        // its single rating. Ageing and TAT are per-group average day counts.
        dtTemp = FunctionClassObj.GetData("", strData);

        // With no rows, every hot-alert and overall-score control keeps its previous value.
        if (dtTemp.Rows.Count > 0)
        {
            // Only ratings 1 to 5 count toward the sample. Groups with another or missing
            // ServiceExperience are excluded from this divisor but not from other sums.
            HtSample = dtTemp.Compute("SUM(SAMPLE_DATA)", "(ServiceExperience='1' OR ServiceExperience='2'OR ServiceExperience='3' OR ServiceExperience='4' OR ServiceExperience='5')").ToString();

            // Assigning HASAMPLE here matters, because the monthly score lines below read their
            // divisor back from HASAMPLE.Text.
            FIRFTSample.Text = HASAMPLE.Text = QTNPSAMPEL.Text = HtSample;


            //weightage 5=100%,4=75%,3=0%,2=-75%,1=-100%.

            var OverAllScore = FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Product)", "").ToString()) * 100 / FunctionClassObj.StringToDecimal(HtSample);

            // Hot-alert rate over the whole year: rows rated 1 or 2, or tagged YES, as a
            // percentage of the rated sample. For example, 15 such responses in a sample of 200
            // give 7.5.
            var HotAlertsScore = FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(SAMPLE_DATA)", " ServiceExperience='1' OR ServiceExperience='2' or FinalTagging='YES' ").ToString()) * 100 / FunctionClassObj.StringToDecimal(HtSample);

            // MN is compared against the two-digit current month, such as "03", which the
            // expression evaluator reads as the number 3. The divisor is the full-year sample, not
            // the month's, so monthly scores are shares of the yearly total.
            var OverAllScoreSMLY = FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Product)", "MN=" + DateTime.Now.ToString("MM")).ToString()) * 100 / FunctionClassObj.StringToDecimal(HASAMPLE.Text);
             

            // This divisor is the sum of SAMPLE_DATA over all rows, including unrated groups, so
            // it can exceed HtSample.
            var HotAlertsSMLY = FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(SAMPLE_DATA)", " (ServiceExperience='1' OR ServiceExperience='2' OR FinalTagging='YES') AND MN=" + DateTime.Now.ToString("MM")).ToString()) * 100 / FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(SAMPLE_DATA)", "").ToString());
            

            // In January, AddMonths(-1) gives month 12, and the current-year query holds no rows
            // for it.
            var OverAllScoreLMLY = FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Product)", "MN=" + DateTime.Now.AddMonths(-1).ToString("MM")).ToString()) * 100 / FunctionClassObj.StringToDecimal(HASAMPLE.Text);


            // Last month's hot-alert share, using the same all-rows divisor as this month's value
            // so the two are directly comparable.
            var HotAlertsLMLY = FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(SAMPLE_DATA)", " (ServiceExperience='1' OR ServiceExperience='2' OR FinalTagging='YES') AND MN=" + DateTime.Now.AddMonths(-1).ToString("MM")).ToString()) * 100 / FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(SAMPLE_DATA)", "").ToString());
            
            //////Compare Month to Month

            ////// Overall Avergae Up Down Arrow :
            if (Math.Round(FunctionClassObj.StringToDecimal(HotAlertsSMLY.ToString()), 2) >= Math.Round(FunctionClassObj.StringToDecimal(HotAlertsLMLY.ToString()), 2))
            {
                // A rise in the hot-alert rate shows orange when the rates round equal at two
                // decimals. It also shows orange when this month's overall score plus 0.1 is still
                // at or below last month's; otherwise it shows green. A fall shows a red down
                // arrow.
                if (Math.Round(FunctionClassObj.StringToDecimal(HotAlertsSMLY.ToString()), 2) == Math.Round(FunctionClassObj.StringToDecimal(HotAlertsLMLY.ToString()), 2) || Math.Round(FunctionClassObj.StringToDecimal(OverAllScoreSMLY.ToString()) + .1M, 2) <= Math.Round(FunctionClassObj.StringToDecimal(OverAllScoreLMLY.ToString()), 2))
                {
                    HAIMG.ImageUrl = "Images/arrow_up_orange.png";        /////Orange////
                }
                else
                {
                    HAIMG.ImageUrl = "Images/arrow_up_green.png";
                }
            }
            else
            {
                HAIMG.ImageUrl = "Images/arrow_down_red.png";
            }

            // Overall-score trend arrow: red when this month is below last month; otherwise orange
            // or green by the same rules as the hot-alert arrow.
            if (Math.Round(FunctionClassObj.StringToDecimal(OverAllScoreSMLY.ToString()), 2) >= Math.Round(FunctionClassObj.StringToDecimal(OverAllScoreLMLY.ToString()), 2))
            {
                // The equality test catches the flat case. The second test can only hold when the
                // scores are equal after rounding, since this branch requires this month to be at
                // least last month.
                if (Math.Round(FunctionClassObj.StringToDecimal(OverAllScoreSMLY.ToString()), 2) == Math.Round(FunctionClassObj.StringToDecimal(OverAllScoreLMLY.ToString()), 2) || Math.Round(FunctionClassObj.StringToDecimal(OverAllScoreSMLY.ToString()) + .1M, 2) <= Math.Round(FunctionClassObj.StringToDecimal(OverAllScoreLMLY.ToString()), 2))
                {
                    QTNPIMG.ImageUrl = "Images/arrow_up_orange.png";
                }
                else
                {
                    QTNPIMG.ImageUrl = "Images/arrow_up_green.png";
                }
            }
            else
            {
                QTNPIMG.ImageUrl = "Images/arrow_down_red.png";
            }

            //////End Compare Month to Month

            OverAllScore = Math.Round(FunctionClassObj.StringToDecimal(OverAllScore.ToString()), 0);

            // The score is stored only on the first FillData call of a session, so later region
            // clicks never overwrite it. If that first load was dealer-filtered, the dealer's
            // score is what gets kept.
            if (Session["nationalScore"] == null)
            {
                Session["nationalScore"] = OverAllScore.ToString();
            }

            // Rounded to a whole number before it reaches the gauge and the threshold check below.
            HotAlertsScore = Math.Round(FunctionClassObj.StringToDecimal(HotAlertsScore.ToString()), 0);

            // The gauge reads its value from the data-percent attribute, and the same number is
            // shown as its text.
            QTNPChart.Attributes.Add("data-percent", OverAllScore.ToString());
            QTNPChart.InnerText = OverAllScore.ToString();

            // A whole-number score above 68 is green; 68 itself is red.
            if (Convert.ToInt32(OverAllScore) > Convert.ToInt32(68))
            {
                QTNPChartColor.Value = "Green";
            }
            else
            {
                QTNPChartColor.Value = "Red";
            }

            // The minus sign is stripped, so a negative rate would display as its magnitude.
            HotAlerts.Attributes.Add("data-percent", HotAlertsScore.ToString().Replace("-", ""));
            HotAlerts.InnerText = HotAlertsScore.ToString().Replace("-", "");

            // Hot alerts are colored the opposite way to the score: above 10 is red, 10 or less is
            // green.
            if (Convert.ToInt32(HotAlertsScore) > Convert.ToInt32(10))
            {
                HotAlertsColor.Value = "Red";
            }
            else
            {
                HotAlertsColor.Value = "Green";
            }

            // QT to NPI MTD Widget Data :
            HAMTD.Text = dtTemp.Compute("SUM(SAMPLE_DATA)", "(ServiceExperience='1' OR ServiceExperience='2' OR FinalTagging='YES') AND MN=" + DateTime.Now.ToString("MM")).ToString();
            // Year-to-date hot-alert count. Unlike the rates above, it is a raw count of
            // responses, not a percentage.
            HAYTD.Text = dtTemp.Compute("SUM(SAMPLE_DATA)", "(ServiceExperience='1' OR ServiceExperience='2' OR FinalTagging='YES') ").ToString();

            // Both month-to-date open labels get the same count of hot alerts still marked Open or
            // Reopen.
            HAMMTDOPEN.Text =  HAMTDOPEN.Text = dtTemp.Compute("SUM(SAMPLE_DATA)", "(ServiceExperience='1' OR ServiceExperience='2' OR FinalTagging='YES') AND MN=" + DateTime.Now.ToString("MM") + " AND Status='OPEN'").ToString();
            HAMMYTDOPEN.Text = HAYTDOPEN.Text = dtTemp.Compute("SUM(SAMPLE_DATA)", "(ServiceExperience='1' OR ServiceExperience='2' OR FinalTagging='YES') AND Status='OPEN'").ToString();

            // Closed counts pass through StringToInt, so a whole-number value is displayed.
            HAMMTDCLOSE.Text = HAMTDCLOSE.Text = FunctionClassObj.StringToInt(dtTemp.Compute("SUM(SAMPLE_DATA)", "(ServiceExperience='1' OR ServiceExperience='2' OR FinalTagging='YES') AND MN=" + DateTime.Now.ToString("MM") + " AND Status='CLOSE'").ToString()).ToString();
            HAMYTDCLOSE.Text = HAYTDCLOSE.Text = FunctionClassObj.StringToInt(dtTemp.Compute("SUM(SAMPLE_DATA)", "(ServiceExperience='1' OR ServiceExperience='2' OR FinalTagging='YES') AND Status='CLOSE'").ToString()).ToString();

            // AVG here averages the per-group averages from SQL, with no weighting by row count.
            // For example, groups averaging 2 and 10 days give 6, even if the second group has
            // many more rows.
            HAMYTDAGING.Text = Math.Round(FunctionClassObj.StringToDecimal(dtTemp.Compute("AVG(Ageing)", "Status='OPEN' AND (ServiceExperience='1' OR ServiceExperience='2' OR FinalTagging='YES')").ToString()), 0).ToString();
            HAMMTDAGING.Text = Math.Round(FunctionClassObj.StringToDecimal(dtTemp.Compute("AVG(Ageing)", "Status='OPEN' AND (ServiceExperience='1' OR ServiceExperience='2' OR FinalTagging='YES') AND MN=" + DateTime.Now.ToString("MM")).ToString()), 0).ToString();

            // Turnaround is averaged only over closed hot alerts, because TAT needs a closing
            // date.
            HAMYTDTAT.Text = Math.Round(FunctionClassObj.StringToDecimal(dtTemp.Compute("AVG(TAT)", "(ServiceExperience='1' OR ServiceExperience='2' OR FinalTagging='YES') AND Status='CLOSE'").ToString()), 0).ToString();
            HAMMTDTAT.Text = Math.Round(FunctionClassObj.StringToDecimal(dtTemp.Compute("AVG(TAT)", "(ServiceExperience='1' OR ServiceExperience='2' OR FinalTagging='YES') AND Status='CLOSE' AND MN=" + DateTime.Now.ToString("MM")).ToString()), 0).ToString();

        }

        // The second query returns one row per region. SAMPLE_DATA counts non-null FRFT answers
        // and FRFTT counts those equal to 'Yes', limited to responses rated 1 to 5.
        strData = @"SELECT  COUNT(FRFT) SAMPLE_DATA,SUM(CASE WHEN FRFT='Yes' THEN 1 ELSE 0 END) FRFTT,region FROM Process_190_Master "+
                  @"JOIN (SELECT Master_Id,MAX(LOG_ID) MaxLOGID FROM Process_190_Log " +
                  @" WHERE CallStatus IN('Complete')and YEAR(start_time)=YEAR(GETDATE()) GROUP BY Master_Id)  AS Sales_Log1 ON Sales_Log1.Master_Id=Process_190_Master.Master_Id  " +
                  @"JOIN Process_190_Log ON  Process_190_Log.Log_Id=Sales_Log1.MaxLOGID "+
                  @" JOIN Process_258_master " +
                  @" ON Process_258_master.Dealer_Code=Process_190_Master.Dealer_Code "+
                " WHERE 1=1 " + zone + GetFilterCondition() + 
                  @" and YEAR(start_time)=year(getdate())  AND ServiceExperience IN('1','2','3','4','5')  GROUP BY region ORDER BY region";

        // Replaces dtTemp; the first query's table is no longer needed at this point.
        dtTemp = FunctionClassObj.GetData("", strData);

        ////////////New Logic For FIRFT////////////Begin//////////

        var FRFT_SAMPLE = FunctionClassObj.StringToDecimal(dtTemp.Compute("sum(SAMPLE_DATA)","").ToString());
        // The sample is kept as text because StringToDecimal is applied to it again on the next
        // line.
        string FRFT_S = FRFT_SAMPLE.ToString();
        // A zero sample short-circuits to 0. Otherwise it is the share of 'Yes' answers, so 80 yes
        // out of 100 gives 80.
        var FRFT = FRFT_SAMPLE == 0 ? 0 : FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(FRFTT)", "").ToString()) * 100 / FunctionClassObj.StringToDecimal(FRFT_S);
        var FRFT_temp = FRFT.ToString();

        // The FRFT gauge shows a whole percentage, rounded before display.
        FRFT = Math.Round(FunctionClassObj.StringToDecimal(FRFT_temp), 0);
        FRFT_temp = FRFT.ToString();

        // Like the hot-alert gauge, any minus sign is removed before the value is shown.
        QTFIRFTChart.Attributes.Add("data-percent", FRFT_temp.Replace("-", ""));
        QTFIRFTChart.InnerText = FRFT_temp.Replace("-", "");

        ////////////New Logic For FIRFT////////////End//////////


        //////////////Logic For Service experience data of InnerChart Calculation ///////Beginnig/////////////

        strData = " select  Month(start_time) MN,YEAR(start_time) YR, ServiceExperience,ISNULL(CASE WHEN ServiceExperience='5'  " +
        
          @" THEN 1 * COUNT(ServiceExperience) WHEN  ServiceExperience='4' THEN .75 * COUNT(ServiceExperience) " +
          @" WHEN  ServiceExperience='3' THEN 0 * COUNT(ServiceExperience) WHEN  ServiceExperience='2' THEN -.75 * COUNT(ServiceExperience) " +
          @" WHEN  ServiceExperience='1' THEN -1 * COUNT(ServiceExperience) END,0) ServiceProduct, Overall_Exp_OnBooking," +
          @"ISNULL(CASE WHEN Overall_Exp_OnBooking='5'  " +
          @" THEN 1 * COUNT(Overall_Exp_OnBooking) WHEN  Overall_Exp_OnBooking='4' THEN .75 * COUNT(Overall_Exp_OnBooking) " +
          @" WHEN  Overall_Exp_OnBooking='3' THEN 0 * COUNT(Overall_Exp_OnBooking) WHEN  Overall_Exp_OnBooking='2' THEN -.75 * COUNT(Overall_Exp_OnBooking) " +
          @" WHEN  Overall_Exp_OnBooking='1' THEN -1 * COUNT(Overall_Exp_OnBooking) END,0) Overall_Exp_OnBookingProduct," +
          @" Vehicle_Pickup,ISNULL(CASE WHEN Vehicle_Pickup='5'  " +
          @" THEN 1 * COUNT(Vehicle_Pickup) WHEN  Vehicle_Pickup='4' THEN .75 * COUNT(Vehicle_Pickup) " +
          @" WHEN  Vehicle_Pickup='3' THEN 0 * COUNT(Vehicle_Pickup) WHEN  Vehicle_Pickup='2' THEN -.75 * COUNT(Vehicle_Pickup) " +
          @" WHEN  Vehicle_Pickup='1' THEN -1 * COUNT(Vehicle_Pickup) END,0) Vehicle_PickupProduct," +
          @" Dealer_Facility,ISNULL(CASE WHEN Dealer_Facility='5' " +
          @" THEN 1 * COUNT(Dealer_Facility) WHEN  Dealer_Facility='4' THEN .75 * COUNT(Dealer_Facility) " +
          @" WHEN  Dealer_Facility='3' THEN 0 * COUNT(Dealer_Facility) WHEN  Dealer_Facility='2' THEN -.75 * COUNT(Dealer_Facility) " +
          @" WHEN  Dealer_Facility='1' THEN -1 * COUNT(Dealer_Facility) END,0) Dealer_FacilityProduct,  PerformanceSA2,ISNULL(CASE WHEN PerformanceSA2='5'  " +
          @" THEN 1 * COUNT(PerformanceSA2) WHEN  PerformanceSA2='4' THEN .75 * COUNT(PerformanceSA2) " +
          @" WHEN  PerformanceSA2='3' THEN 0 * COUNT(PerformanceSA2) WHEN  PerformanceSA2='2' THEN -.75 * COUNT(PerformanceSA2) " +
          @" WHEN  PerformanceSA2='1' THEN -1 * COUNT(PerformanceSA2) END,0) PerformanceSA2Product,  VehicleCollection2,ISNULL(CASE WHEN VehicleCollection2='5'  " +
          @" THEN 1 * COUNT(VehicleCollection2) WHEN  VehicleCollection2='4' THEN .75 * COUNT(VehicleCollection2) " +
          @" WHEN  VehicleCollection2='3' THEN 0 * COUNT(VehicleCollection2) WHEN  VehicleCollection2='2' THEN -.75 * COUNT(VehicleCollection2) " +
          @" WHEN  VehicleCollection2='1' THEN -1 * COUNT(VehicleCollection2) END,0) VehicleCollection2Product," +
          @" Cleanliness,ISNULL(CASE WHEN Cleanliness='5'  " +
          @" THEN 1 * COUNT(Cleanliness) WHEN  Cleanliness='4' THEN .75 * COUNT(Cleanliness) " +
          @" WHEN  Cleanliness='3' THEN 0 * COUNT(Cleanliness) WHEN  Cleanliness='2' THEN -.75 * COUNT(Cleanliness) " +
          @" WHEN  Cleanliness='1' THEN -1 * COUNT(Cleanliness) END,0) CleanlinessProduct,count(callstatus) Survey_Completed " +
          @" from process_190_master JOIN" +
          @"(Select Max(log_id)Last_Log_id,master_id from process_190_log where YEAR(process_190_log.start_time)=YEAR(GETDATE()) and callstatus='Complete'  Group by master_id )Last_Log " +
          @" ON process_190_master.master_id=Last_log.master_id JOIN process_190_Log ON process_190_Log.log_id=Last_log.Last_log_id "+
          @" JOIN Process_258_master ON " +
          @" Process_258_master.Dealer_Code=Process_190_Master.Dealer_Code" +
                " WHERE 1=1 " + zone + GetFilterCondition() + 
          @" and YEAR(process_190_Log.start_time)=YEAR(GETDATE()) group by ServiceExperience,Overall_Exp_OnBooking,Vehicle_Pickup,Dealer_Facility,PerformanceSA2, VehicleCollection2,Cleanliness,Month(start_time),YEAR(start_time)";

        //////////////for Weight age Labels///////////
        //5=100,4=75,3=0,2=-75,1=-100

        dtTemp = FunctionClassObj.GetData("", strData);
        // Rows group on every combination of the seven rated attributes plus month and year.
        // Because each group holds a single value of each attribute, the weighted count for each
        // attribute is exact per group. With no rows, the hidden fields keep their prior values.
        if (dtTemp.Rows.Count > 0)
        {
            // A single divisor is used for all fourteen fields: year-to-date completed surveys
            // with a ServiceExperience rating of 1 to 5. Other attributes share it even where
            // their own answer is missing.
            string ServiceExperienceCount = dtTemp.Compute("SUM(Survey_Completed)","(ServiceExperience='1' OR ServiceExperience='2'OR ServiceExperience='3' OR ServiceExperience='4' OR ServiceExperience='5')").ToString();

            // MTD values divide the current month's weighted sum by the yearly count and are
            // rounded to two decimals. For example, a month product of 12 over 300 surveys gives
            // 4.
            MTD1.Value = Math.Round(FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(ServiceProduct)", "MN=" + DateTime.Now.ToString("MM")).ToString()) * 100 / FunctionClassObj.StringToDecimal(ServiceExperienceCount), 2).ToString();
            MTD2.Value = Math.Round(FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Overall_Exp_OnBookingProduct)", "MN=" + DateTime.Now.ToString("MM")).ToString()) * 100 / FunctionClassObj.StringToDecimal(ServiceExperienceCount), 2).ToString();

            MTD3.Value = Math.Round(FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Vehicle_PickupProduct)", "MN=" + DateTime.Now.ToString("MM")).ToString()) * 100 / FunctionClassObj.StringToDecimal(ServiceExperienceCount), 2).ToString();
            MTD4.Value = Math.Round(FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Dealer_FacilityProduct)", "MN=" + DateTime.Now.ToString("MM")).ToString()) * 100 / FunctionClassObj.StringToDecimal(ServiceExperienceCount), 2).ToString();
            MTD5.Value = Math.Round(FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(PerformanceSA2Product)", "MN=" + DateTime.Now.ToString("MM")).ToString()) * 100 / FunctionClassObj.StringToDecimal(ServiceExperienceCount), 2).ToString();
            MTD6.Value = Math.Round(FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(VehicleCollection2Product)", "MN=" + DateTime.Now.ToString("MM")).ToString()) * 100 / FunctionClassObj.StringToDecimal(ServiceExperienceCount), 2).ToString();
            MTD7.Value = Math.Round(FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(CleanlinessProduct)", "MN=" + DateTime.Now.ToString("MM")).ToString()) * 100 / FunctionClassObj.StringToDecimal(ServiceExperienceCount), 2).ToString();

            // YTD values use an empty filter, so every current-year row counts, with the same
            // divisor as MTD.
            YTD1.Value = Math.Round(FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(ServiceProduct)", "").ToString()) * 100 / FunctionClassObj.StringToDecimal(ServiceExperienceCount), 2).ToString();
            YTD2.Value = Math.Round(FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Overall_Exp_OnBookingProduct)", "").ToString()) * 100 / FunctionClassObj.StringToDecimal(ServiceExperienceCount), 2).ToString();
            YTD3.Value = Math.Round(FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Vehicle_PickupProduct)", "").ToString()) * 100 / FunctionClassObj.StringToDecimal(ServiceExperienceCount), 2).ToString();
            YTD4.Value = Math.Round(FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Dealer_FacilityProduct)", "").ToString()) * 100 / FunctionClassObj.StringToDecimal(ServiceExperienceCount), 2).ToString();
            YTD5.Value = Math.Round(FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(PerformanceSA2Product)", "").ToString()) * 100 / FunctionClassObj.StringToDecimal(ServiceExperienceCount), 2).ToString();
            YTD6.Value = Math.Round(FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(VehicleCollection2Product)", "").ToString()) * 100 / FunctionClassObj.StringToDecimal(ServiceExperienceCount), 2).ToString();
            YTD7.Value = Math.Round(FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(CleanlinessProduct)", "").ToString()) * 100 / FunctionClassObj.StringToDecimal(ServiceExperienceCount), 2).ToString();
           

        }
        //////////////Logic For Service experience data of InnerChart Calculation ///////End/////////////
    }
}
