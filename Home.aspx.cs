/*
 * Builds a sales-feedback dashboard for the current calendar year, scoped to a region and a set of
 * dealer codes. Page_Load sends users with no UserId in session to the login page, chooses the
 * dealer or admin panel, and on first load calls FillData with no region filter. The region
 * buttons call FillData again with a Region clause. FillData runs up to three SQL queries in turn
 * into the shared dtTemp table and derives every figure with DataTable.Compute: score, hot-alert
 * ratio, trend arrows, counts, ageing and turnaround, per-question No percentages, and, for dealer
 * views, national and regional rank.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class Home : MyDataPage
{
    /// <summary>
    /// Runs on every request. The panel choice and data load happen only on the first GET, so a
    /// postback from a region button keeps the panel chosen then and lets the click handler reload
    /// the data.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["UserId"] == null)
        {
            // The single-argument Redirect ends the response, so nothing below runs for a user
            // without a session.
            Response.Redirect("Login.aspx");
        }
        if (!IsPostBack)
        {
            // Full month name, a hyphen, then the four-digit year, built from two separate reads
            // of the clock.
            MonthYear.Text = DateTime.Now.ToString("MMMMMMMMMM") + "-" + DateTime.Now.ToString("yyyy");
            // A PandaCode in the query string forces the dealer panel whatever the user type, so
            // Session["UserType"] is read only when no PandaCode is given.
            if (Request.QueryString["PandaCode"] != null)
            {
                DealerDiv.Visible = true;
                AdminDiv.Visible = false;
                 
            }
            else if (Session["UserType"].ToString() == "DEALER")
            {
                DealerDiv.Visible = true;
                AdminDiv.Visible = false;
            }
            else
            {
                AdminDiv.Visible = true;
                DealerDiv.Visible = false;
            }
            // An empty zone string adds no region condition to the queries.
            FillData("");
        }
        
    }
    /// <summary>
    /// Shared click handler for the five region buttons, told apart by the sender's ID. It first
    /// resets every button to the plain class and then adds "active" to the clicked one, so exactly
    /// one button is highlighted.
    /// </summary>
    protected void btnNational_Click(object sender, EventArgs e)
    {
        var ControlObj = (LinkButton)sender;
        btnNational.CssClass = btnEast.CssClass = btnWest.CssClass = btnNorth.CssClass = btnSouth.CssClass = "blue_button_right2";
        if (ControlObj.ID == btnNational.ID)
        {
            btnNational.CssClass = "blue_button_right2 active";
        }
        else if (ControlObj.ID == btnEast.ID)
        {
            btnEast.CssClass = "blue_button_right2 active";
        }
        else if (ControlObj.ID == btnWest.ID)
        {
            btnWest.CssClass = "blue_button_right2 active";
        }
        else if (ControlObj.ID == btnNorth.ID)
        {
            btnNorth.CssClass = "blue_button_right2 active";
        }
        else if (ControlObj.ID == btnSouth.ID)
        {
            btnSouth.CssClass = "blue_button_right2 active";
        }
        // National reloads with no region filter. Any other button filters on Region equal to its
        // trimmed display text, so that text must match the Region values stored in the dealer
        // table.
        if (ControlObj.ID == btnNational.ID)
        { FillData(""); }
        else
        { FillData(" AND Region='" + ControlObj.Text.Trim() + "'"); }
    }
    /// <summary>
    /// Removes every character that is not a letter, digit, underscore, comma, single quote or
    /// space from PandaCode. Quotes and commas are kept so a quoted, comma-separated list still
    /// fits inside the IN (...) clause. Only called when the key is present.
    /// </summary>
    private string SafePandaCode()
    {
        return Regex.Replace(Request.QueryString["PandaCode"].ToString(), "[^A-Za-z0-9_,' ]", "");
    }
    /// <summary>
    /// zone is raw SQL text appended right after "WHERE 1=1", so it must be empty or start with "
    /// AND". A PandaCode in the query string takes precedence over Session["AreaDealers"], and with
    /// neither no dealer filter is applied. Every query is limited to YEAR(GETDATE()).
    /// </summary>
    private void FillData(string zone)
    {
        // Takes each master record's latest log among validated call statuses, joins it to the
        // distinct dealer rows, and groups by dealer code, rating, month and OPEN/CLOSE status.
        // Product weights each rating's count: 5 gives 1.0, 4 gives 0.75, 3 gives 0, 2 gives
        // -0.75, 1 gives -1.0. Ageing counts days from HAOpenDate to today for rows rated 1 or 2
        // or manually tagged, and 0 for all others. TAT is the average number of days from
        // HAOpenDate to ClosingDate.
        string query = "SELECT  MAX(YEAR(start_time)) YR,ISNULL(AVG(DATEDIFF(DD,CASE WHEN Sales_Experience IN('1','2') OR MANUAL_TAGGING='Yes' THEN HAOpenDate ELSE GETDATE() END,GETDATE())),0) Ageing,ISNULL(AVG(DATEDIFF(DD,HAOpenDate,ClosingDate)),0) TAT, Month(start_time) MN,Panda_Code_Sales, sales_experience, CASE WHEN FinalHAStatus IN('Open','Reopen')THEN 'OPEN' ELSE 'CLOSE' END Status, SUM(CASE WHEN Sales_Experience IN('1','2') OR MANUAL_TAGGING='Yes' THEN 1 ELSE 0 END) Hot_alerts, COUNT(*) SAMPLE_DATA,ISNULL(CASE WHEN Sales_Experience='5' THEN 1.0 * COUNT(Sales_Experience)  WHEN  Sales_Experience='4' THEN .75 * COUNT(Sales_Experience)  WHEN  Sales_Experience='3' THEN 0.0 * COUNT(Sales_Experience)  WHEN  Sales_Experience='2' THEN -0.75 * COUNT(Sales_Experience)  WHEN  Sales_Experience='1' THEN -1.0 * COUNT(Sales_Experience) END,0) Product FROM Ford_Sales_Master  JOIN (SELECT Master_Id,MAX(LOG_ID) MaxLOGID FROM Ford_Sales_Log WHERE  CallStatus IN('Validated','NI Validated')  AND callstatus not in('Close To Satisfaction','Close To Dissatisfaction','Work in Progress')  GROUP BY Master_Id)  AS Ford_Sales_Log1 ON Ford_Sales_Log1.Master_Id=Ford_Sales_Master.Master_Id  JOIN Ford_Sales_Log ON Ford_Sales_Log.Log_Id=Ford_Sales_Log1.MaxLOGID JOIN (select distinct Dealer_Code_Bill_to,Panda_Code_Sales,Region from Ford_Dealer_Master) AS Ford_Dealer_Master ON Ford_Dealer_Master.Dealer_Code_Bill_to=Ford_Sales_Master.Dlr_code WHERE 1=1 " + zone + (Request.QueryString["PandaCode"] != null ? " AND Panda_Code_Sales IN (" + SafePandaCode() + ") " : Convert.ToString(Session["AreaDealers"]) != "" ? " AND Panda_Code_Sales IN (" + Convert.ToString(Session["AreaDealers"]) + ")" : "") + " and YEAR(start_time)=YEAR(GETDATE()) GROUP BY Panda_Code_Sales, sales_experience ,Month(start_time), CASE WHEN FinalHAStatus IN('Open','Reopen') THEN 'OPEN' ELSE 'CLOSE' END ORDER BY  MONTH(start_time)";
        // dtTemp is overwritten by each of the three queries in turn, so every Compute below reads
        // the most recent result.
        dtTemp = FunctionClassObj.GetData("", query);
        if (dtTemp.Rows.Count > 0)
        {
            // Total of SAMPLE_DATA over rows rated 1 to 5. It is the denominator for the year
            // score and ratio, and it is shown in two labels.
            var TotPorc = dtTemp.Compute("SUM(SAMPLE_DATA)", "(Sales_Experience='1' OR Sales_Experience='2'OR Sales_Experience='3' OR Sales_Experience='4' OR Sales_Experience='5')").ToString();
            HASAMPLE.Text = QTNPSAMPEL.Text = TotPorc;
            // Year score equals summed Product times 100 over the rated total. For example, six
            // 5s, two 4s and two 1s give 6 + 1.5 − 2 = 5.5, and 5.5 × 100 / 10 = 55.
            var Product = FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Product)", "").ToString()) * 100 / FunctionClassObj.StringToDecimal(TotPorc);
            var SumPorcentage = Product.ToString();
            /// hot alerts
            var ratioFor = FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(SAMPLE_DATA)", " Sales_Experience='1' OR Sales_Experience='2'").ToString()) * 100 / FunctionClassObj.StringToDecimal(TotPorc);
            var CurPorcentageRatioFor = ratioFor.ToString();
            // The current month's Product sum is divided by the year-to-date sample in HASAMPLE,
            // not by the month's own sample. MN is compared with the two-digit month text, for
            // example "03", which the filter reads as the number 3.
            var ProductMonth = FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Product)", "MN=" + DateTime.Now.ToString("MM")).ToString()) * 100 / FunctionClassObj.StringToDecimal(HASAMPLE.Text);
            var CurPorcentageMonthProduct = ProductMonth.ToString();
            // Month hot-alert share over SAMPLE_DATA summed across all rows of the result, with no
            // rating filter.
            var ratio = FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(SAMPLE_DATA)", " (Sales_Experience='1' OR Sales_Experience='2') AND MN=" + DateTime.Now.ToString("MM")).ToString()) * 100 / FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(SAMPLE_DATA)", "").ToString());
            var CurPorcentageRatio = ratio.ToString();
            // The previous month uses the same calculation. In January AddMonths(-1) yields 12,
            // and because the query keeps only the current year, no rows match.
            var ProductMonthLater = FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Product)", "MN=" + DateTime.Now.AddMonths(-1).ToString("MM")).ToString()) * 100 / FunctionClassObj.StringToDecimal(HASAMPLE.Text);
            var CurPorcentageMonthProductLater = ProductMonthLater.ToString();
            var ratioLater = FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(SAMPLE_DATA)", " (Sales_Experience='1' OR Sales_Experience='2') AND MN=" + DateTime.Now.AddMonths(-1).ToString("MM")).ToString()) * 100 / FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(SAMPLE_DATA)", "").ToString());
            var CurPorcentageRatioLater = ratioLater.ToString();
            // Both values are rounded to two places before comparing. If the current ratio is
            // below last month's, the arrow is red. If it is equal, the arrow is orange. If it is
            // higher, the arrow is green unless the month-product test beside it holds.
            if (Math.Round(FunctionClassObj.StringToDecimal(CurPorcentageRatio), 2) >= Math.Round(FunctionClassObj.StringToDecimal(CurPorcentageRatioLater), 2))
            {
                if (Math.Round(FunctionClassObj.StringToDecimal(CurPorcentageRatio), 2) == Math.Round(FunctionClassObj.StringToDecimal(CurPorcentageRatioLater), 2) || (Math.Round(FunctionClassObj.StringToDecimal(CurPorcentageMonthProduct) + 0.1000000000M, 2) <= Math.Round(FunctionClassObj.StringToDecimal(CurPorcentageMonthProductLater), 2)))
                {
                    HAIMG.ImageUrl = "Images/arrow_up_orange.png";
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
            // Same three-way arrow for the score, comparing this month's product figure with last
            // month's.
            if (Math.Round(FunctionClassObj.StringToDecimal(CurPorcentageMonthProduct), 2) >= Math.Round(FunctionClassObj.StringToDecimal(CurPorcentageMonthProductLater), 2))
            {
                if (Math.Round(FunctionClassObj.StringToDecimal(CurPorcentageMonthProduct), 2) == Math.Round(FunctionClassObj.StringToDecimal(CurPorcentageMonthProductLater), 2) || (Math.Round(FunctionClassObj.StringToDecimal(CurPorcentageMonthProduct) + 0.1000000000M, 2) <= Math.Round(FunctionClassObj.StringToDecimal(CurPorcentageMonthProductLater), 2)))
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
            // The score is rounded to a whole number here because Convert.ToInt32 below needs
            // integer text.
            SumPorcentage = Math.Round(FunctionClassObj.StringToDecimal(SumPorcentage), 0).ToString();
            // Stored only when the session has no value yet, so later calls with a region or
            // dealer filter leave the first stored score in place.
            if (Session["nationalScore"] == null)
            {
                Session["nationalScore"] = SumPorcentage;
            }
            CurPorcentageRatioFor = Math.Round(FunctionClassObj.StringToDecimal(CurPorcentageRatioFor), 0).ToString();
            // The chart gets the rounded score both as its data-percent attribute and as its text.
            QTNPChart.Attributes.Add("data-percent", SumPorcentage);
            QTNPChart.InnerText = SumPorcentage;
            // For example, a score of 55 is not above 77, so the colour is Red.
            if (Convert.ToInt32(SumPorcentage) > 77)
            {
                QTNPChartColor.Value = "Green";
            }
            else
            {
                QTNPChartColor.Value = "Red";
            }
            // Any minus sign is stripped, so the hot-alert figure is always shown without a sign.
            HotAlerts.Attributes.Add("data-percent", CurPorcentageRatioFor.Replace("-", ""));
            HotAlerts.InnerText = CurPorcentageRatioFor.Replace("-", "");
            // The int is compared with 3.5, so 3 or lower gives Green and 4 or higher gives Red.
            if (Convert.ToInt32(CurPorcentageRatioFor) > 3.5)
            {
                HotAlertsColor.Value = "Red";
            }
            else
            {
                HotAlertsColor.Value = "Green";
            }

            // Month-to-date and year-to-date counts of records rated 1 or 2.
            HAMTD.Text = dtTemp.Compute("SUM(SAMPLE_DATA)", "(Sales_Experience='1' OR Sales_Experience='2') AND MN=" + DateTime.Now.ToString("MM")).ToString();
            HAYTD.Text = dtTemp.Compute("SUM(SAMPLE_DATA)", "(Sales_Experience='1' OR Sales_Experience='2') ").ToString();

            // One Compute feeds two labels. The open counts show Compute's text unchanged, while
            // the close counts below pass through StringToInt first.
            HAMMTDOPEN.Text= HAMTDOPEN.Text = dtTemp.Compute("SUM(SAMPLE_DATA)", "(Sales_Experience='1' OR Sales_Experience='2') AND MN=" + DateTime.Now.ToString("MM")+" AND Status='OPEN'").ToString();
            HAMMYTDOPEN.Text= HAYTDOPEN.Text = dtTemp.Compute("SUM(SAMPLE_DATA)", "(Sales_Experience='1' OR Sales_Experience='2') AND Status='OPEN'").ToString();

            HAMMTDCLOSE.Text = HAMTDCLOSE.Text = FunctionClassObj.StringToInt(dtTemp.Compute("SUM(SAMPLE_DATA)", "(Sales_Experience='1' OR Sales_Experience='2') AND MN=" + DateTime.Now.ToString("MM") + " AND Status='CLOSE'").ToString()).ToString();
            HAMYTDCLOSE.Text =HAYTDCLOSE.Text = FunctionClassObj.StringToInt(dtTemp.Compute("SUM(SAMPLE_DATA)", "(Sales_Experience='1' OR Sales_Experience='2') AND Status='CLOSE'").ToString()).ToString();

            // Averages the Ageing column of open hot-alert rows. Each grouped row counts once,
            // however many records it holds.
            HAMYTDAGING.Text = Math.Round(FunctionClassObj.StringToDecimal(dtTemp.Compute("AVG(Ageing)", "Status='OPEN' AND (Sales_Experience='1' OR Sales_Experience='2')").ToString()), 0).ToString();
            HAMMTDAGING.Text= Math.Round(FunctionClassObj.StringToDecimal(dtTemp.Compute("AVG(Ageing)", "Status='OPEN' AND (Sales_Experience='1' OR Sales_Experience='2') AND MN=" + DateTime.Now.ToString("MM")).ToString()), 0).ToString();
            // Turnaround uses closed hot-alert rows only, for the year and then for the current
            // month.
            HAMYTDTAT.Text = Math.Round(FunctionClassObj.StringToDecimal(dtTemp.Compute("AVG(TAT)", "(Sales_Experience='1' OR Sales_Experience='2') AND Status='CLOSE'").ToString()), 0).ToString();
            HAMMTDTAT.Text = Math.Round(FunctionClassObj.StringToDecimal(dtTemp.Compute("AVG(TAT)", "(Sales_Experience='1' OR Sales_Experience='2') AND Status='CLOSE' AND MN=" + DateTime.Now.ToString("MM")).ToString()), 0).ToString();
            
        }



        // Per-month counts for nine Yes/No questions. Each _Sample column counts only Yes or No
        // answers, so blank or other values are left out of the denominators. This query accepts a
        // different set of call statuses than the first and adds no rating condition.
        query = "select Month(start_time)MN,YEAR(start_time) YR, SUM(CASE WHEN Reasonable_Time IN('Yes','No') THEN 1 ELSE 0 END)Reasonable_Time_Sample, SUM(CASE WHEN Reasonable_Time='Yes' THEN 1 ELSE 0 END) Reasonable_Time_YES, SUM(CASE WHEN Reasonable_Time='No' THEN 1 ELSE 0 END) Reasonable_Time_NO, SUM(CASE WHEN Knowledge IN('Yes','No') THEN 1 ELSE 0 END)Knowledge_Sample, SUM(CASE WHEN Knowledge='Yes' THEN 1 ELSE 0 END) Knowledge_YES, SUM(CASE WHEN Knowledge='No' THEN 1 ELSE 0 END) Knowledge_NO, SUM(CASE WHEN Overall_Delivery IN('Yes','No') THEN 1 ELSE 0 END)Overall_Delivery_Sample, SUM(CASE WHEN Overall_Delivery='Yes' THEN 1 ELSE 0 END) Overall_Delivery_YES, SUM(CASE WHEN Overall_Delivery='No' THEN 1 ELSE 0 END) Overall_Delivery_NO, SUM(CASE WHEN Promised IN('Yes','No') THEN 1 ELSE 0 END)Promised_Sample, SUM(CASE WHEN Promised='Yes' THEN 1 ELSE 0 END) Promised_YES, SUM(CASE WHEN Promised='No' THEN 1 ELSE 0 END) Promised_NO, SUM(CASE WHEN Delivery_Timeline IN('Yes','No') THEN 1 ELSE 0 END)Delivery_Timeline_Sample, SUM(CASE WHEN Delivery_Timeline='Yes' THEN 1 ELSE 0 END) Delivery_Timeline_YES, SUM(CASE WHEN Delivery_Timeline='No' THEN 1 ELSE 0 END) Delivery_Timeline_NO, SUM(CASE WHEN Clean_Condtion IN('Yes','No') THEN 1 ELSE 0 END)Clean_Condtion_Sample, SUM(CASE WHEN Clean_Condtion='Yes' THEN 1 ELSE 0 END) Clean_Condtion_YES, SUM(CASE WHEN Clean_Condtion='No' THEN 1 ELSE 0 END) Clean_Condtion_NO, SUM(CASE WHEN Comitment IN('Yes','No') THEN 1 ELSE 0 END)Comitment_Sample, SUM(CASE WHEN Comitment='Yes' THEN 1 ELSE 0 END) Comitment_YES, SUM(CASE WHEN Comitment='No' THEN 1 ELSE 0 END) Comitment_NO, SUM(CASE WHEN Payment_Experience IN('Yes','No') THEN 1 ELSE 0 END)Payment_Experience_Sample, SUM(CASE WHEN Payment_Experience='Yes' THEN 1 ELSE 0 END) Payment_Experience_YES, SUM(CASE WHEN Payment_Experience='No' THEN 1 ELSE 0 END) Payment_Experience_NO, SUM(CASE WHEN Loan_Taken IN('Yes','No') THEN 1 ELSE 0 END)Loan_Taken_Sample, SUM(CASE WHEN Loan_Taken='Yes' THEN 1 ELSE 0 END) Loan_Taken_YES, SUM(CASE WHEN Loan_Taken='No' THEN 1 ELSE 0 END) Loan_Taken_NO FROM Ford_Sales_Master  JOIN (SELECT Master_Id,MAX(LOG_ID) MaxLOGID FROM Ford_Sales_Log WHERE CallStatus IN('Validated','NI Validated','Close To Satisfaction','Work in Progress') GROUP BY Master_Id)  AS Ford_Sales_Log1 ON Ford_Sales_Log1.Master_Id=Ford_Sales_Master.Master_Id  JOIN Ford_Sales_Log ON Ford_Sales_Log.Log_Id=Ford_Sales_Log1.MaxLOGID JOIN (select distinct Dealer_Code_Bill_to,Panda_Code_Sales,Region from Ford_Dealer_Master) AS Ford_Dealer_Master ON Ford_Dealer_Master.Dealer_Code_Bill_to=Ford_Sales_Master.Dlr_code WHERE 1=1 " + zone + (Request.QueryString["PandaCode"] != null ? " AND Panda_Code_Sales IN (" + SafePandaCode() + ") " : Convert.ToString(Session["AreaDealers"]) != "" ? " AND Panda_Code_Sales IN (" + Convert.ToString(Session["AreaDealers"]) + ")" : "") + " and YEAR(start_time)=YEAR(GETDATE()) group by Month(start_time),YEAR(start_time)";
        dtTemp = FunctionClassObj.GetData("", query);
        
        // If the year has no rows, all MTD and YTD fields keep their previous values.
        if (dtTemp.Rows.Count > 0)
        {
            // Percentage of No answers among Yes/No answers this month, rounded to two places. A
            // sample of zero or less gives "0" instead of dividing. For example, 3 No out of 40
            // gives 7.5.
            MTD1.Value = FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Reasonable_Time_Sample)", " MN=" + DateTime.Now.ToString("MM")).ToString()) <= 0 ? "0" : Math.Round(FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Reasonable_Time_NO)", " MN=" + DateTime.Now.ToString("MM")).ToString()) * 100 / FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Reasonable_Time_Sample)", " MN=" + DateTime.Now.ToString("MM")).ToString()), 2).ToString();
            MTD2.Value = FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Knowledge_Sample)", " MN=" + DateTime.Now.ToString("MM")).ToString()) <= 0 ? "0" : Math.Round(FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Knowledge_NO)", " MN=" + DateTime.Now.ToString("MM")).ToString()) * 100 / FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Knowledge_Sample)", " MN=" + DateTime.Now.ToString("MM")).ToString()), 2).ToString();
            MTD3.Value = FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Overall_Delivery_Sample)", " MN=" + DateTime.Now.ToString("MM")).ToString()) <= 0 ? "0" : Math.Round(FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Overall_Delivery_NO)", " MN=" + DateTime.Now.ToString("MM")).ToString()) * 100 / FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Overall_Delivery_Sample)", " MN=" + DateTime.Now.ToString("MM")).ToString()), 2).ToString();
            MTD4.Value = FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Promised_Sample)", " MN=" + DateTime.Now.ToString("MM")).ToString()) <= 0 ? "0" : Math.Round(FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Promised_NO)", " MN=" + DateTime.Now.ToString("MM")).ToString()) * 100 / FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Promised_Sample)", " MN=" + DateTime.Now.ToString("MM")).ToString()), 2).ToString();
            MTD5.Value = FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Delivery_Timeline_Sample)", " MN=" + DateTime.Now.ToString("MM")).ToString()) <= 0 ? "0" : Math.Round(FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Delivery_Timeline_NO)", " MN=" + DateTime.Now.ToString("MM")).ToString()) * 100 / FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Delivery_Timeline_Sample)", " MN=" + DateTime.Now.ToString("MM")).ToString()), 2).ToString();
            MTD6.Value = FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Clean_Condtion_Sample)", " MN=" + DateTime.Now.ToString("MM")).ToString()) <= 0 ? "0" : Math.Round(FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Clean_Condtion_NO)", " MN=" + DateTime.Now.ToString("MM")).ToString()) * 100 / FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Clean_Condtion_Sample)", " MN=" + DateTime.Now.ToString("MM")).ToString()), 2).ToString();
            MTD7.Value = FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Comitment_Sample)", " MN=" + DateTime.Now.ToString("MM")).ToString()) <= 0 ? "0" : Math.Round(FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Comitment_NO)", " MN=" + DateTime.Now.ToString("MM")).ToString()) * 100 / FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Comitment_Sample)", " MN=" + DateTime.Now.ToString("MM")).ToString()), 2).ToString();
            MTD8.Value = FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Payment_Experience_Sample)", " MN=" + DateTime.Now.ToString("MM")).ToString()) <= 0 ? "0" : Math.Round(FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Payment_Experience_NO)", " MN=" + DateTime.Now.ToString("MM")).ToString()) * 100 / FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Payment_Experience_Sample)", " MN=" + DateTime.Now.ToString("MM")).ToString()), 2).ToString();
            MTD9.Value = FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Loan_Taken_Sample)", " MN=" + DateTime.Now.ToString("MM")).ToString()) <= 0 ? "0" : Math.Round(FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Loan_Taken_NO)", " MN=" + DateTime.Now.ToString("MM")).ToString()) * 100 / FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Loan_Taken_Sample)", " MN=" + DateTime.Now.ToString("MM")).ToString()), 2).ToString();
            // The YTD fields repeat the nine MTD calculations over every month in the result,
            // using an empty filter.
            YTD1.Value = FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Reasonable_Time_Sample)", "").ToString()) <= 0 ? "0" : Math.Round(FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Reasonable_Time_NO)", "").ToString()) * 100 / FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Reasonable_Time_Sample)", "").ToString()), 2).ToString();
            YTD2.Value = FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Knowledge_Sample)", "").ToString()) <= 0 ? "0" : Math.Round(FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Knowledge_NO)", "").ToString()) * 100 / FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Knowledge_Sample)", "").ToString()), 2).ToString();
            YTD3.Value = FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Overall_Delivery_Sample)", "").ToString()) <= 0 ? "0" : Math.Round(FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Overall_Delivery_NO)", "").ToString()) * 100 / FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Overall_Delivery_Sample)", "").ToString()), 2).ToString();
            YTD4.Value = FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Promised_Sample)", "").ToString()) <= 0 ? "0" : Math.Round(FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Promised_NO)", "").ToString()) * 100 / FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Promised_Sample)", "").ToString()), 2).ToString();
            YTD5.Value = FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Delivery_Timeline_Sample)", "").ToString()) <= 0 ? "0" : Math.Round(FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Delivery_Timeline_NO)", "").ToString()) * 100 / FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Delivery_Timeline_Sample)", "").ToString()), 2).ToString();
            YTD6.Value = FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Clean_Condtion_Sample)", "").ToString()) <= 0 ? "0" : Math.Round(FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Clean_Condtion_NO)", "").ToString()) * 100 / FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Clean_Condtion_Sample)", "").ToString()), 2).ToString();
            YTD7.Value = FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Comitment_Sample)", "").ToString()) <= 0 ? "0" : Math.Round(FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Comitment_NO)", "").ToString()) * 100 / FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Comitment_Sample)", "").ToString()), 2).ToString();
            YTD8.Value = FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Payment_Experience_Sample)", "").ToString()) <= 0 ? "0" : Math.Round(FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Payment_Experience_NO)", "").ToString()) * 100 / FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Payment_Experience_Sample)", "").ToString()), 2).ToString();
            YTD9.Value = FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Loan_Taken_Sample)", "").ToString()) <= 0 ? "0" : Math.Round(FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Loan_Taken_NO)", "").ToString()) * 100 / FunctionClassObj.StringToDecimal(dtTemp.Compute("SUM(Loan_Taken_Sample)", "").ToString()), 2).ToString();
        }

        // Ranking is shown only for dealer users or when a PandaCode is supplied.
        if (Session["UserType"].ToString() == "DEALER" || Request.QueryString["PandaCode"] != null)
        {
            //National Ranking
           query = "SELECT RANK() OVER(ORDER BY CONVERT(DECIMAL(5,2),SUM(Product)*100/SUM(SAMPLE_DATA),2) DESC)RANKNOCountry, RANK() OVER(PARTITION BY REGION ORDER BY CONVERT(DECIMAL(5,2),SUM(Product)*100/SUM(SAMPLE_DATA),2) DESC)RANKNOZONE, Panda_Code_Sales,Region,SUM(SAMPLE_DATA)SAMPLE_DATA,SUM(Product)Product,CONVERT(DECIMAL(5,2),SUM(Product)*100/SUM(SAMPLE_DATA),2) RankingData FROM( SELECT Panda_Code_Sales,Region, sales_experience, COUNT(CASE WHEN Sales_Experience IN('1','2','3','4','5')THEN 1 ELSE 0 END) SAMPLE_DATA,ISNULL(CASE  WHEN Sales_Experience='5' THEN 1.0 * COUNT(Sales_Experience)   WHEN  Sales_Experience='4' THEN .75 * COUNT(Sales_Experience)   WHEN  Sales_Experience='3' THEN 0.0 * COUNT(Sales_Experience)   WHEN  Sales_Experience='2' THEN -0.75 * COUNT(Sales_Experience)  WHEN  Sales_Experience='1' THEN -1.0 * COUNT(Sales_Experience) END,0) Product FROM Ford_Sales_Master  JOIN (SELECT Master_Id,MAX(LOG_ID) MaxLOGID FROM Ford_Sales_Log WHERE CallStatus IN('Validated','NI Validated','Close To Satisfaction','Work in Progress') GROUP BY Master_Id)  AS Ford_Sales_Log1 ON Ford_Sales_Log1.Master_Id=Ford_Sales_Master.Master_Id  JOIN Ford_Sales_Log ON Ford_Sales_Log.Log_Id=Ford_Sales_Log1.MaxLOGID JOIN (select distinct Dealer_Code_Bill_to,Panda_Code_Sales,Region  from Ford_Dealer_Master) AS Ford_Dealer_Master ON Ford_Dealer_Master.Dealer_Code_Bill_to = Ford_Sales_Master.Dlr_code  WHERE 1=1 AND Sales_Experience IN('1','2','3','4','5') and YEAR(start_time)=YEAR(GETDATE())  GROUP BY Panda_Code_Sales, sales_experience ,Region, CASE WHEN ClosingDate IS NULL OR ClosingDate ='' THEN 'OPEN' ELSE 'CLOSE' END  HAVING COUNT(*)>=3) AS TI GROUP BY Panda_Code_Sales,Region";
            dtTemp = FunctionClassObj.GetData("", query);
            if (dtTemp.Rows.Count > 0)
            {
                // Looks up the current dealer code's national rank. The total is the number of
                // ranked dealer codes, giving text such as "(4 out of 120 in country)".
                DlrRankingCountry.Text = "(" + FunctionClassObj.StringToInt(dtTemp.Compute("MAX(RANKNOCountry)", "Panda_Code_Sales=" + (Request.QueryString["PandaCode"] != null ? Request.QueryString["PandaCode"].ToString() : Convert.ToString(Session["AreaDealers"])).ToString()).ToString()) + " out of " + dtTemp.Rows.Count + " in country)";
                // The regional rank is written only when the dealer code has a row in the ranking.
                if (FunctionClassObj.FilterRecords(dtTemp, "Panda_Code_Sales=" + (Request.QueryString["PandaCode"] != null ? Request.QueryString["PandaCode"].ToString() : Convert.ToString(Session["AreaDealers"]))).Rows.Count > 0)
                {
                    // The regional total counts ranked rows whose Region matches the first row
                    // found for this dealer code.
                    DlrRankingZone.Text = "(" + FunctionClassObj.StringToInt(dtTemp.Compute("MAX(RANKNOZONE)", "Panda_Code_Sales=" + (Request.QueryString["PandaCode"] != null ? Request.QueryString["PandaCode"].ToString() : Convert.ToString(Session["AreaDealers"]))).ToString()).ToString() + " out of " + dtTemp.Compute("count(Region)", "Region='" + FunctionClassObj.FilterRecords(dtTemp, "Panda_Code_Sales=" + (Request.QueryString["PandaCode"] != null ? Request.QueryString["PandaCode"].ToString() : Convert.ToString(Session["AreaDealers"]))).Rows[0]["Region"].ToString() + "'" + "") + " in region)";

                }
            }
        }
    }
}
