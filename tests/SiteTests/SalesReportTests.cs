/*
 * Drives the sales report pages end to end through Browser, signing in as admin, a dealer, an area
 * manager or an agent. The tests post searches and exports, then check grid cells, hidden fields
 * and rows read back with Db. Browser.Post returns the same instance, so after a post the variable
 * holds the new page, and the next post resubmits whatever that page's form carried. Tests that
 * insert rows remove them in finally blocks, so the other tests meet only the seeded data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>The sales report pages and the hot-alert update pop-up, on tests/data/test_data.sql.</summary>
public class SalesReportTests
{
    /// <summary>
    /// Day-first, the format the report date boxes take.
    /// </summary>
    static readonly string Today = DateTime.Now.ToString("dd/MM/yyyy");
    /// <summary>
    /// Runs from 1 to 12. It is used directly as a column index where column 0 holds the row label,
    /// and less one as a zero-based series index.
    /// </summary>
    static readonly int Month = DateTime.Now.Month;
    /// <summary>
    /// Each call builds a new Browser with its own cookies and signs in again.
    /// </summary>
    static Browser Admin(string path) => Browser.SignIn("admin", "admin@123").Get(path);
    /// <summary>
    /// Names and values alternate, so Fields("A", "1", "B", "2") gives A=1 and B=2; a repeated name
    /// throws.
    /// </summary>
    static Dictionary<string, string> Fields(params string[] pairs) =>
        Enumerable.Range(0, pairs.Length / 2).ToDictionary(i => pairs[2 * i], i => pairs[2 * i + 1]);
    /// <summary>
    /// Finds the one Figures row whose first cell is the series name and splits its second cell on
    /// commas; Single throws when no row, or several rows, match.
    /// </summary>
    static string[] Series(Browser page, string series) => page.Rows("Figures").Single(r => r[0] == series)[1].Split(',');
    static string MonthValue(Browser page, string series) => Series(page, series)[Month - 1];

    [Fact]
    public void TrendsRanksDealersByNpsImpactAndDownloadsThemToExcel()
    {
        // btnSearch is a submit button, so Browser posts it as a click, with ReportType set.
        var page = Admin("/Report/Trends.aspx").Post("btnSearch", Fields("ReportType", "Top 10 Impact"));
        // National NPS 14; impact = (14 - dealer NPS) * sample, ranked by that impact.
        Assert.Equal(new[] { "10003 114 1 16.29", "10002 28 2 4", "10001 -144 4 -20.57" },
            page.Rows("GridView1").Skip(1).Select(r => string.Join(" ", r[0], r[2], r[3], r[4])));
        // excel is the same Browser as page, whose Html is now the export rather than the report.
        var excel = page.Post("btnExcel");
        Assert.Equal("AdminReport.xls", excel.Response.Content.Headers.ContentDisposition.FileName);
        // The header row plus the three dealer rows.
        Assert.Equal(4, System.Text.RegularExpressions.Regex.Matches(excel.Html, "<tr").Count);
        // A dealer's list is locked to its own Panda code, and the browser cannot change it.
        var dealer = Browser.SignIn("10001", "dealer@123").Get("/Report/Trends.aspx");
        // Browser skips a disabled select, so the dealer's search below posts no dealer choice at
        // all.
        Assert.Matches("<select name=\"[^\"]*Dealers\" disabled=\"disabled\"", dealer.Html);
        // Even with no dealer posted, the list holds only the dealer's own code.
        Assert.Equal(new[] { "10001" }, dealer.Post("btnSearch").Rows("GridView1").Skip(1).Select(r => r[0]));
        // An area manager who picks no dealer sees only the dealers of the area.
        Assert.Equal(new[] { "10001" }, Browser.SignIn("dom.east", "dom@123").Get("/Report/Trends.aspx").Post("btnSearch").Rows("GridView1").Skip(1).Select(r => r[0]));
    }

    [Fact]
    public void BiDataViewGivesZoneAndNationalMonthlyValues()
    {
        var page = Admin("/Report/bidataview.aspx");
        // NPS OSS this month: East 50, West 0, North -100; the nation averages the zones' days.
        Assert.Equal("50", MonthValue(page, "East"));
        Assert.Equal("-16.67", MonthValue(page, "National"));
        // The new metric is posted on the same page, so the East series now holds that metric.
        page.Post("btnSearch", Fields("METRICS_DLL", "HA Percent"));
        Assert.Equal("25", MonthValue(page, "East"));
    }

    [Fact]
    public void BiDataViewDealerComparesADealerWithItsZoneAndTheNation()
    {
        var page = Browser.SignIn("10001", "dealer@123").Get("/Report/bidataviewdealer.aspx");
        Assert.Equal("50", MonthValue(page, "Dealer"));
        // The national value matches the admin view in the previous test.
        Assert.Equal("-16.67", MonthValue(page, "National"));
        // Indexed by day of month less one, so this reads today's entry.
        Assert.Equal("4", Series(page, "Sample by day")[DateTime.Now.Day - 1]);
        // With the session cookie expired, the client follows the redirect, and Url is the final
        // address.
        Assert.EndsWith("/LoginMessage.aspx", Browser.SignIn("10001", "dealer@123").WithoutSession().Get("/Report/bidataviewdealer.aspx").Url);
        // A hot alert of last March, closed in 5 days, shows when last year is chosen.
        string lastYear = (DateTime.Now.Year - 1).ToString();
        // Db.Scalar runs both INSERTs in one sqlite3 call. The alert opens and closes five days
        // apart, which is the value checked below.
        Db.Scalar("INSERT INTO Ford_Sales_Master (Master_Id, Dlr_Code, Sales_Experience, Manual_Tagging, HAOpenDate, ClosingDate, FinalHAStatus) VALUES (99, 'B10001', '2', 'No', '" + lastYear + "-03-01 09:00:00', '" + lastYear + "-03-06 09:00:00', 'Closed');" +
            " INSERT INTO Ford_Sales_Log (Master_Id, Start_Time, CallStatus) VALUES (99, '" + lastYear + "-03-01 09:00:00', 'Validated')");
        try
        {
            page.Post("btnSearch", Fields("METRICS_DLL", "TAT", "ddlYear", lastYear));
            // Index 2 is the third month of the chosen year.
            Assert.Equal("5", Series(page, "Dealer")[2]);
        }
        finally
        {
            // Runs even when the assertion fails, so the extra alert never reaches other tests.
            Db.Scalar("DELETE FROM Ford_Sales_Log WHERE Master_Id = 99; DELETE FROM Ford_Sales_Master WHERE Master_Id = 99");
        }
    }

    [Fact]
    public void RootCauseTrendsSharesTheCausesOfARegion()
    {
        var page = Admin("/Report/rootcausetrends.aspx").Post("btnSearch", Fields("Region", "West"));
        // Rows[0] holds the header of cause names and Rows[1] each cause's share.
        Assert.Equal(new[] { "Root Cause", "Delivery Experience", "Sales Process" }, page.Rows("GridView1")[0]);
        Assert.Equal(new[] { "Percent", "100", "0" }, page.Rows("GridView1")[1]);
        // RootCause1 is not a submit button, so Browser posts it as __EVENTTARGET, the postback a
        // list change makes; that postback fills the next level's list.
        page.Post("RootCause1", Fields("RootCause1", "Sales Process"));
        Assert.Contains("Commitment Not Met", page.Html);
        // Each level is chosen before the next can be posted; Level 3 then groups by the
        // third-level cause.
        page.Post("RootCause2", Fields("RootCause2", "Commitment Not Met")).Post("btnSearch", Fields("ReportType", "Level 3"));
        Assert.Equal(new[] { "Root Cause", "Accessories Missing" }, page.Rows("GridView1")[0]);
    }

    [Fact]
    public void WarrantyTrendsGivesTheYearToDateHotAlertShare()
    {
        var page = Admin("/Report/WarrantyTrends.aspx").Post("btnSearch", Fields("ddlChartType", "YTD"));
        // Column Month is the current month, since column 0 holds the row's label.
        Assert.Equal("43", page.Rows("GridView1")[1][Month]);
        Assert.Equal("7", page.Rows("GridView1")[2][Month]);
        // Non contact: one busy and one complaint call; every status counted in the total has its column.
        Db.Scalar("INSERT INTO Ford_Sales_Master (Master_Id, Dlr_Code) VALUES (97, 'B10001'), (98, 'B10001');" +
            " INSERT INTO Ford_Sales_Log (Master_Id, Start_Time, CallStatus, CallType) VALUES (97, datetime('now'), 'Busy', 'OUT'), (98, datetime('now'), 'Complaint', 'OUT')");
        try
        {
            page.Post("btnSearch", Fields("ReportType", "Non Contact"));
            // The two new calls, one busy and one complaint, each make 50 percent.
            Assert.Equal(new[] { "Percent", "50", "0", "50", "0", "0", "0", "0", "0", "0", "100" }, page.Rows("GridView1")[1]);
            Assert.Equal("50", page.ValueOf("avgmar"));
        }
        finally
        {
            Db.Scalar("DELETE FROM Ford_Sales_Log WHERE Master_Id IN (97, 98); DELETE FROM Ford_Sales_Master WHERE Master_Id IN (97, 98)");
        }
    }

    [Fact]
    public void AgentApprovalListsAlertsDisablesPendingFromFiveAndApproves()
    {
        // Sign-in lands the agent on a page with its own btnSearch, so the search is posted
        // straight from the login result.
        var page = Browser.SignIn("agent", "agent@123").Post("btnSearch");
        var rows = page.Rows("GridView1");
        // Column 8 holds the VIN.
        Assert.Equal(new[] { "LANVIN1", "LANVIN2" }, rows.Skip(1).Select(r => r[8]));
        // GridView names data rows from ctl02, so ctl03 is the second row, LANVIN2.
        Assert.Contains("disabled", System.Text.RegularExpressions.Regex.Match(page.Html, "<input[^>]*ctl03\\$lnkPending[^>]*>").Value);
        page.Post("btnSearch", Fields("VIN", "LANVIN1"));
        // After the filter to LANVIN1, that alert is the only row, ctl02, and its remarks box is
        // posted along with the approve postback.
        page.Post("GridView1$ctl02$lnkApprove", Fields("GridView1$ctl02$HaRemarks", "customer confirmed"));
        Assert.Equal("Record Updated as Approved!!", page.TextOf("lblMsg"));
        // || joins the columns, so one Scalar call checks both.
        Assert.Equal("CLPostVal|customer confirmed", Db.Scalar("SELECT FinalHAStatus || '|' || HARemarks FROM Lanromex_Sales_Master WHERE Full_VIN = 'LANVIN1'"));
        Assert.Equal("Call Agent|Approve", Db.Scalar("SELECT Agent_Name || '|' || Status FROM Lanromex_Portal_Agent_Log WHERE Master_Id = '1'"));
    }

    [Fact]
    public void CustomerReportsListsOpenHotAlertsWithScoresAndOpensTheUpdatePopUp()
    {
        // Both dates are today, so only today's alerts are listed; column 3 holds the master id.
        var page = Admin("/Customer Reports/CustomerReports.aspx").Post("btnSearch", Fields("ReportType", "Hot Alerts", "From_Date", Today, "To_Date", Today));
        Assert.Equal(new[] { "4", "7" }, page.Rows("GridView1").Skip(1).Select(r => r[3]));
        Assert.Contains("src=\"../images/Score1.png\"", page.Html);
        // Clicking the first row's id writes a window.open script for alert 4 instead of
        // navigating.
        page.Post("GridView1$ctl02$lnkMasterId");
        Assert.Contains("window.open('UpdateRecord.aspx?MasterId=4'", page.Html);
        // The dealer's own update of an open alert leaves it in Hot Alerts.
        var update = Admin("/Customer Reports/UpdateRecord.aspx?MasterId=4").Post("RootCause1", Fields("RootCause1", "Sales Process")).Post("RootCause2", Fields("RootCause2", "Commitment Not Met"));
        // The two earlier posts on update filled the cause lists, so RootCause3 now offers its
        // option.
        update.Post("btnUpdate", Fields("RootCause3", "Accessories Missing", "ClosureDocument", "Invoice", "txtDesc", "called", "txtDealerRemarks", "working on it", "ddlDisposition", "Work in Progress"));
        Assert.Equal("Record updated Sucessfully !", update.TextOf("lblMsg"));
        // The form still holds the Hot Alerts type and both dates, so the repost repeats the
        // search, and alert 4 stays listed as Work in Progress.
        Assert.Equal(new[] { "4", "7" }, page.Post("btnSearch").Rows("GridView1").Skip(1).Select(r => r[3]));
        var excel = page.Post("btnExcel");
        Assert.Equal("Data.xls", excel.Response.Content.Headers.ContentDisposition.FileName);
        Assert.Contains("VIN004", excel.Html);
        Assert.Contains("VIN007", excel.Html);
        // Only the grid is rendered into the export.
        Assert.DoesNotContain("<form", excel.Html);
        // A to-date alone lists what came up to it; an area manager sees only the area's alerts.
        var upToYesterday = Admin("/Customer Reports/CustomerReports.aspx").Post("btnSearch", Fields("ReportType", "Hot Alerts", "To_Date", DateTime.Now.AddDays(-1).ToString("dd/MM/yyyy")));
        // Alerts made today fall after yesterday's to-date.
        Assert.Empty(upToYesterday.Rows("GridView1").Skip(1));
        var dom = Browser.SignIn("dom.east", "dom@123").Get("/Customer Reports/CustomerReports.aspx").Post("btnSearch", Fields("ReportType", "Hot Alerts"));
        Assert.Equal(new[] { "4" }, dom.Rows("GridView1").Skip(1).Select(r => r[3]));
    }

    [Fact]
    public void CustomerReportsOldListsDissatisfiedAlertsAndRejects()
    {
        var page = Admin("/Customer Reports/CustomerReportsOld.aspx");
        Assert.Equal("Records Not Found !!", page.Post("btnSearch", Fields("VIN", "NOVIN")).TextOf("lblMsg"));
        // VIN is cleared explicitly, since the text box would otherwise post NOVIN again.
        page.Post("btnSearch", Fields("VIN", ""));
        // Column 6 holds the VIN.
        Assert.Equal(new[] { "LANVIN3", "LANVIN5" }, page.Rows("GridView1").Skip(1).Select(r => r[6]));
        Assert.Equal("", page.TextOf("lblMsg"));
        // ctl03 is the second row, LANVIN5, whose status the reject turns to ReOpen.
        page.Post("GridView1$ctl03$lnkReject");
        Assert.Equal("Record Updated as Rejected !!", page.TextOf("lblMsg"));
        Assert.Equal("ReOpen", Db.Scalar("SELECT FinalHAStatus FROM Lanromex_Sales_Master WHERE Full_VIN = 'LANVIN5'"));
        // The East area manager's dealers are not the Lanromex dealer's.
        Assert.Equal("Records Not Found !!", Browser.SignIn("dom.east", "dom@123").Get("/Customer Reports/CustomerReportsOld.aspx").Post("btnSearch").TextOf("lblMsg"));
    }

    [Fact]
    public void SummaryReportsSummarisesByDealerAndByConsultant()
    {
        // Rows[1] is the first dealer row under the header.
        var page = Admin("/Customer Reports/SummaryReports.aspx").Post("btnSearch");
        Assert.Equal(new[] { "20001", "Lotus Motors", "5", "4", "-50" }, page.Rows("GridView1")[1]);
        page.Post("btnSearch", Fields("ReportType", "Consultant Summary"));
        Assert.Equal(new[] { "Anil 3 2 -33.33", "Bina 2 2 -75" }, page.Rows("GridView2").Skip(1).Select(r => string.Join(" ", r)));
        // Button2 is this page's export button.
        var excel = page.Post("Button2");
        Assert.Equal("Summary.xls", excel.Response.Content.Headers.ContentDisposition.FileName);
        Assert.Contains("Bina", excel.Html);
        // A dealer cannot open another dealer's report through the PandaCode, and an area manager sees only the area's dealers.
        var refused = Assert.ThrowsAny<Xunit.Sdk.XunitException>(() => Browser.SignIn("10001", "dealer@123").Get("/Customer Reports/SummaryReports.aspx?PandaCode=20001"));
        Assert.Contains("answered 403", refused.Message);
        // With no PandaCode in the query the check in OnPreInit does not apply; the area filter
        // alone leaves the grid empty.
        Assert.Empty(Browser.SignIn("dom.east", "dom@123").Get("/Customer Reports/SummaryReports.aspx").Post("btnSearch").Rows("GridView1").Skip(1));
    }

    [Fact]
    public void UpdateRecordRefusesAClosureDateOutsideADayAndSavesTheCase()
    {
        var page = Admin("/Customer Reports/UpdateRecord.aspx?MasterId=7");
        Assert.Equal("Gita Rao", page.TextOf("lblName"));
        page.Post("RootCause1", Fields("RootCause1", "Sales Process")).Post("RootCause2", Fields("RootCause2", "Commitment Not Met"));
        var form = Fields("RootCause3", "Accessories Missing", "ClosureDocument", "Invoice", "txtDesc", "called back", "txtDealerRemarks", "refund given",
            "ddlDisposition", "Close To Satisfaction", "ClosureDate", DateTime.Now.AddDays(-3).ToString("dd/MM/yyyy"));
        // A closure date three days back is refused with the message below.
        page.Post("btnUpdate", form);
        Assert.Equal("date can't be less than one day!", page.TextOf("lblMsg"));
        // form is the same dictionary, so only ClosureDate changes in the repost.
        form["ClosureDate"] = Today;
        page.Post("btnUpdate", form);
        Assert.Equal("Record updated Sucessfully !", page.TextOf("lblMsg"));
        // Where drops cells 1 and 5, leaving four compared cells of the first history row.
        Assert.Equal(new[] { "1", "refund given", "called back", "Close To Satisfaction" }, page.Rows("GridView1")[1].Where((c, i) => i != 1 && i != 5));
        // The stored closing date is today at midnight, in SQLite's text form.
        Assert.Equal("Sales Process|Accessories Missing|" + DateTime.Now.ToString("yyyy-MM-dd") + " 00:00:00",
            Db.Scalar("SELECT Root_Cause || '|' || Root_Cause2 || '|' || ClosingDate FROM Ford_Sales_Master WHERE Master_Id = 7"));
    }
}
