/*
 * Drives the service and admin report pages through Browser and checks grid cells, the hidden
 * monthly fields and rows read back with Db. Each test signs in afresh, but its posts reuse one
 * Browser. The last page's form, including any text box left filled, therefore goes out again with
 * the next post. Month and MonthName pick the current month's grid column or hidden field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>The service and admin report pages and the service update pop-up, on tests/data/test_data.sql.</summary>
public class ServiceReportTests
{
    static readonly int Month = DateTime.Now.Month;
    /// <summary>
    /// Index Month - 1 into the twelve ids gives the current month's hidden field.
    /// </summary>
    static readonly string MonthName = new[] { "avgjan", "avgfeb", "avgmar", "avgapr", "avgmay", "avgjun", "avgjul", "avgaug", "avgsep", "avgoct", "avgnov", "avgdec" }[Month - 1];
    static Browser Admin(string path) => Browser.SignIn("admin", "admin@123").Get(path);
    static Dictionary<string, string> Fields(params string[] pairs) =>
        Enumerable.Range(0, pairs.Length / 2).ToDictionary(i => pairs[2 * i], i => pairs[2 * i + 1]);

    [Fact]
    public void CustomerResponseListsResponsesWithScoresAndFiltersByVin()
    {
        // A search with no fields lists every response.
        var page = Admin("/Service/CustomerResponse.aspx").Post("btnSearch");
        // Six rows including the header, so five responses.
        Assert.Equal(6, page.Rows("GridView1").Count);
        page.Post("btnSearch", Fields("txtvin", "SVIN3"));
        Assert.Single(page.Rows("GridView1").Skip(1));
        Assert.Contains("src=\"../images/Score2.png\"", page.Html);
        Assert.Equal("No. Record found !!", page.Post("btnSearch", Fields("txtvin", "NOVIN")).TextOf("lblMsg"));
        // txtvin is reset explicitly, or NOVIN would be posted again from the text box.
        page.Post("btnSearch", Fields("txtvin", "", "txtRegistartion", "REG4"));
        Assert.Single(page.Rows("GridView1").Skip(1));
        // A search that finds rows clears the earlier message.
        Assert.Equal("", page.TextOf("lblMsg"));
        Assert.Contains("SVIN4", page.Html);
    }

    [Fact]
    public void CustomerListsHotAlertAttemptsOpensTheUpdatePopUpAndDownloadsToExcel()
    {
        var page = Admin("/CustomerReportService/Customer.aspx").Post("btnSearch", Fields("ReportType", "Hot Alerts"));
        // Sorted before comparing, so the page's row order does not matter.
        Assert.Equal(new[] { "3", "5" }, page.Rows("GridView1").Skip(1).Select(r => r[2]).OrderBy(x => x));
        page.Post("GridView1$ctl02$lnkMasterId");
        // Either id is accepted, because the first row can be alert 3 or alert 5.
        Assert.Matches("window.open\\('UpdateResponceRecord.aspx\\?MasterId=[35]'", page.Html);
        var excel = page.Post("btnExcel");
        Assert.Equal("FilterCaseData.xls", excel.Response.Content.Headers.ContentDisposition.FileName);
        Assert.Contains("SVIN5", excel.Html);
        Assert.DoesNotContain("<form", excel.Html);
        var byRegistration = Admin("/CustomerReportService/Customer.aspx").Post("btnSearch", Fields("ReportType", "Hot Alerts", "txtRegistartion", "REG5"));
        Assert.Equal(new[] { "5" }, byRegistration.Rows("GridView1").Skip(1).Select(r => r[2]));
    }

    [Fact]
    public void UpdateResponceRecordSavesAndMovesACvpCustomersCampaign()
    {
        // No MasterId in the query string gives this message.
        Assert.Equal("Master Id not Found !!", Admin("/CustomerReportService/UpdateResponceRecord.aspx").TextOf("lblMsg"));
        var page = Admin("/CustomerReportService/UpdateResponceRecord.aspx?MasterId=5");
        Assert.Equal("Lata Gill", page.TextOf("lblName"));
        page.Post("RootCause1", Fields("RootCause1", "Fairness of Charges"));
        var form = Fields("RootCause2", "High Labour Charges", "txtDealerRemarks", "charges explained", "ddlDisposition", "Close To Satisfaction",
            "ClosureDate", DateTime.Now.AddDays(-3).ToString("dd/MM/yyyy"));
        page.Post("btnUpdate", form);
        Assert.Equal("date can't be less than one day!", page.TextOf("lblMsg"));
        // The refused date leaves the remarks unsaved.
        Assert.Equal("", Db.Scalar("SELECT DealerRemarks FROM Process_190_Master WHERE Master_Id = 5"));
        // An empty closure date passes the one-day check.
        form["ClosureDate"] = "";
        page.Post("btnUpdate", form);
        Assert.Equal("Record updated Sucessfully !", page.TextOf("lblMsg"));
        Assert.Equal("Fairness of Charges|charges explained|Close To Satisfaction", Db.Scalar("SELECT Root_Cause || '|' || DealerRemarks || '|' || StatusDealer FROM Process_190_Master WHERE Master_Id = 5"));
        // The save also changes the customer's campaign mapping row, checked as one joined string.
        Assert.Equal("135|0|Dealer Closure", Db.Scalar("SELECT Campaign_Id || '|' || Dialed || '|' || Call_Again_Type FROM Campaign_190_Mappign WHERE Customer_Id = 5"));
    }

    [Fact]
    public void FrftScoreTrendGivesTheMonthsFrftShare()
    {
        var page = Admin("/CustomerReportService/FrftScoreTrend.aspx");
        Assert.Equal("60", page.ValueOf(MonthName));
        // Trigger names must match case, because Browser compares names exactly; "btnsearch" is
        // not "btnSearch".
        page.Post("btnsearch", Fields("dbregion", "East", "ReportType", "FRFT Yes"));
        Assert.Equal("2", page.ValueOf(MonthName));
    }

    [Fact]
    public void ProcessSatisfactionTrendScoresTheChosenQuestion()
    {
        var page = Admin("/CustomerReportService/ProcessSatisfactionTrend.aspx");
        Assert.Equal("20", page.ValueOf(MonthName));
        page.Post("btnsearch", Fields("ddlQuestion", "Vehicle Collection", "dbregion", "West"));
        Assert.Equal("0", page.ValueOf(MonthName));
    }

    [Fact]
    public void RootCauseLevel1SharesTheRootCausesOfARegion()
    {
        // FCpercent and CTNVpercent are hidden fields, read with ValueOf.
        var page = Admin("/CustomerReportService/RootCauseLevel1.aspx").Post("btnsearch", Fields("ddlregion", "West"));
        Assert.Equal("100", page.ValueOf("FCpercent"));
        Assert.Equal("0", page.ValueOf("CTNVpercent"));
    }

    [Fact]
    public void ZoneTrendGivesEachZonesMonthlyScore()
    {
        // Column 0 is the zone and column Month the current month.
        var rows = Admin("/CustomerReportService/ZoneTrend.aspx").Rows("GridView1");
        Assert.Equal(new[] { "East 87.5", "North -100", "West 12.5" }, rows.Skip(1).Select(r => r[0] + " " + r[Month]));
    }

    [Fact]
    public void ZoneWiseTrendGivesMonthAndYearToDatePerZone()
    {
        // The month-to-date fields are filled on the first load, without a post.
        var page = Admin("/CustomerReportService/ZoneWiseTrend.aspx");
        Assert.Equal(new[] { "-100", "87.5", "0", "12.5" }, new[] { "Mtdnorth", "Mtdeast", "Mtdsouth", "Mtdwest" }.Select(page.ValueOf));
        page.Post("btnsearch", Fields("ddcharttype", "Service Advisor"));
        Assert.Equal("50", page.ValueOf("ytdwest"));
    }

    [Fact]
    public void ServiceSummaryReportShowsItsFiltersGroupsAndPages()
    {
        var page = Admin("/ServiceSummaryReport/ServiceSummaryReport.aspx").Post("btnsearch", Fields("ddlzone", "West"));
        Assert.Equal(new[] { "Priya 2 12.5 1" }, page.Rows("GridView1").Skip(1).Select(r => string.Join(" ", r)));
        // An empty zone lifts the zone filter, so every advisor is listed.
        page.Post("btnsearch", Fields("ddlzone", ""));
        Assert.Equal(new[] { "Manoj 1 -100 1", "Priya 2 12.5 1" }, page.Rows("GridView1").Skip(1).Take(2).Select(r => string.Join(" ", r)));
        // GridView1 is not a submit button, so this posts __EVENTTARGET GridView1 with Page$2, the
        // grid's own paging postback.
        page.Post("GridView1", argument: "Page$2");
        Assert.Equal("Suresh 2 87.5 0", string.Join(" ", page.Rows("GridView1")[1]));
        // Changing ddlregion posts back as an event and swaps the City filter in for the RSM
        // filter.
        page.Post("ddlregion", Fields("ddlregion", "City Summary"));
        Assert.Contains("id=\"ctl00_ContentPlaceHolder1_City\"", page.Html);
        Assert.DoesNotContain("id=\"ctl00_ContentPlaceHolder1_RSM\"", page.Html);
        page.Post("btnsearch", Fields("ddlYear", DateTime.Now.Year.ToString()));
        // Delhi, Kolkata and Pune; the grid stays on its second page.
        Assert.Equal("Pune 2 12.5 1", string.Join(" ", page.Rows("GridView1")[1]));
        page.Post("ddlregion", Fields("ddlregion", "Dealer Summary"));
        Assert.Contains("id=\"ctl00_ContentPlaceHolder1_RSM\"", page.Html);
        Assert.DoesNotContain("id=\"ctl00_ContentPlaceHolder1_City\"", page.Html);
        // A fresh page carries over no earlier filter or page index; ddlcity then narrows the grid
        // to one city.
        var city = Admin("/ServiceSummaryReport/ServiceSummaryReport.aspx").Post("ddlregion", Fields("ddlregion", "City Summary"));
        city.Post("btnsearch", Fields("ddlYear", DateTime.Now.Year.ToString(), "ddlcity", "Kolkata"));
        Assert.Equal(new[] { "Kolkata 2 87.5 0" }, city.Rows("GridView1").Skip(1).Select(r => string.Join(" ", r)));
        // Every chosen filter applies, and a name with a quote is a plain name.
        var rsm = Admin("/ServiceSummaryReport/ServiceSummaryReport.aspx").Post("btnsearch", Fields("ddlrsm", "Meera D'Souza"));
        Assert.Equal(new[] { "Priya 2 12.5 1" }, rsm.Rows("GridView1").Skip(1).Select(r => string.Join(" ", r)));
        // ddlrsm stays posted from the form, so adding East applies both filters and nothing
        // matches.
        Assert.Empty(rsm.Post("btnsearch", Fields("ddlzone", "East")).Rows("GridView1").Skip(1));
    }

    [Fact]
    public void Top5DealerTatOpenGroupsTheLongestOpenAlertsUnderTheirRegion()
    {
        var page = Admin("/Admin Reports/Top5DealerTatOpen.aspx");
        // Each region grid holds a title row, a header row and the dealer rows.
        Assert.Equal(new[] { "East", "DlrName Count Tat", "Alpha Motors 1 2" }, page.Rows("GridView1").Select(r => string.Join(" ", r)));
        Assert.Equal(new[] { "National", "DlrName Count Tat", "Alpha Motors 1 2", "Gamma Ford 1 1" }, page.Rows("GridView5").Select(r => string.Join(" ", r)));
        // An ended session redirects to the login message; Url is the address after that redirect.
        Assert.EndsWith("/LoginMessage.aspx", Browser.SignIn("admin", "admin@123").WithoutSession().Get("/Admin Reports/Top5DealerTatOpen.aspx").Url);
    }

    [Fact]
    public void MonthWiseOpenCountCountsOpenHotAlertsByMonth()
    {
        var rows = Admin("/Admin Reports/MonthWiseOpenCount.aspx").Rows("GridView1");
        // Row 1 holds the current month, two counts and the year.
        Assert.Equal(new[] { Month.ToString(), "3", "2", DateTime.Now.Year.ToString() }, rows[1]);
        // A signed-in user whose session has ended is sent to the login message, not shown an error.
        Assert.EndsWith("/LoginMessage.aspx", Browser.SignIn("admin", "admin@123").WithoutSession().Get("/Admin Reports/MonthWiseOpenCount.aspx").Url);
    }
}
