/*
 * Drives the site through a Browser helper that signs users in, fetches and posts pages and reads
 * elements by id, and checks its answers against the seeded test database through Db. Most tests
 * sign in afresh, so they share no browser state. The one test that adds rows removes them in a
 * finally block, so the other tests still see only the seeded data.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Sign-in, the chooser, the two dashboards, the menus and the master page, on tests/data/test_data.sql.</summary>
public class SignInAndDashboardTests
{
    /// <summary>
    /// Turns each anchor that opens with a self-closing img and then holds plain text into
    /// "text=href", in page order, so a menu check compares both the label and the target.
    /// </summary>
    static List<string> MenuLinks(Browser page) =>
        Regex.Matches(page.Html, "<a href=\"([^\"]*)\"><img[^>]*/>([^<]*)</a>").Select(m => m.Groups[2].Value + "=" + m.Groups[1].Value).ToList();

    [Fact]
    public void SignInRefusesAWrongPasswordAndAnUntickedPrivacyBox()
    {
        // The second call uses the correct password, so the privacy box alone causes its message.
        Assert.Equal("Invalid User Name or Password !!", Browser.SignIn("admin", "admin@124").TextOf("ErrorMessage"));
        Assert.Equal("Please read Privacy & Disclaimer !!", Browser.SignIn("admin", "admin@123", privacy: false).TextOf("ErrorMessage"));
    }

    [Fact]
    public void SignInGoesToTheChooserAndAnAgentToItsApprovals()
    {
        Assert.EndsWith("/ServiceandSales.aspx", Browser.SignIn("admin", "admin@123").Url);
        // LIMIT 1 reads only the first log row for user 1, which must record a LOGIN action.
        Assert.Equal("LOGIN", Db.Scalar("SELECT Action FROM PORTAL_User_Log WHERE User_Id = 1 LIMIT 1"));
        // The agent skips the chooser and lands on its approvals page instead.
        Assert.EndsWith("/Customer%20Reports/AgentApproval.aspx", Browser.SignIn("agent", "agent@123").Url);
    }

    [Fact]
    public void AnAnonymousVisitorSignsInFirstAndASignedInUserWithoutSessionGetsTheLoginMessage()
    {
        // With no sign-in at all, the request is redirected to login, carrying a ReturnUrl.
        Assert.Contains("/login.aspx?ReturnUrl=", new Browser().Get("/CustomerReportService/UpdateResponceRecord.aspx?MasterId=5").Url);
        // WithoutSession keeps the sign-in but drops the session, which leads to LoginMessage
        // rather than to login.
        var page = Browser.SignIn("admin", "admin@123").WithoutSession().Get("/CustomerReportService/ZoneWiseTrend.aspx");
        Assert.EndsWith("/LoginMessage.aspx", page.Url);
        Assert.Contains("not signed in", page.PageText);
    }

    [Fact]
    public void TheChooserLinksBothHomesKeepingThePandaCode()
    {
        // The PandaCode in the query string must be carried into both dashboard links.
        var page = Browser.SignIn("admin", "admin@123").Get("/ServiceandSales.aspx?PandaCode=10001");
        Assert.Contains("href=\"Home.aspx?PandaCode=10001\"", page.Html);
        Assert.Contains("href=\"ServiceHome.aspx?PandaCode=10001\"", page.Html);
    }

    [Fact]
    public void TheSalesDashboardShowsTheNationalFiguresAndAZoneOnItsButton()
    {
        var page = Browser.SignIn("admin", "admin@123").Get("/Home.aspx");
        // 7 surveys: NPS (3 - 1 + 0.75 - 0.75 - 1) * 100 / 7 = 14, hot alerts 3 / 7 = 43 %, 2 open, 1 closed after 3 days.
        Assert.Equal(new[] { "14", "43", "7", "3", "2", "1", "3" },
            new[] { "QTNPChart", "HotAlerts", "HASAMPLE", "HAMTD", "HAMTDOPEN", "HAMTDCLOSE", "HAMYTDTAT" }.Select(page.TextOf));
        Assert.Equal("Red", page.ValueOf("QTNPChartColor"));
        // Last month had no survey, so both figures rose: green arrows.
        Assert.Equal(new[] { "Images/arrow_up_green.png", "Images/arrow_up_green.png" }, new[] { "QTNPIMG", "HAIMG" }.Select(page.SourceOf));
        // Row 1 is taken from the table's rows. 14.29 is 1 / 7 as a percentage, rounded to two
        // places.
        Assert.Equal(new[] { "Reasonable time (No %)", "14.29", "14.29" }, page.Rows("QuestionFigures")[1]);
        // Posting btnEast narrows the figures to that zone. Its 4 surveys with one hot alert give
        // 1 / 4 = 25 %.
        page.Post("btnEast");
        Assert.Equal(new[] { "50", "25", "4" }, new[] { "QTNPChart", "HotAlerts", "HASAMPLE" }.Select(page.TextOf));
    }

    [Fact]
    public void ADealerSeesItsOwnFiguresAndRanking()
    {
        // A dealer code as user name limits the figures to that dealer's own surveys.
        var page = Browser.SignIn("10001", "dealer@123").Get("/Home.aspx");
        Assert.Equal("50", page.TextOf("QTNPChart"));
        Assert.Equal("(1 out of 1 in country)", page.TextOf("DlrRankingCountry"));
        // Three unrated surveys of another dealer give it no place in the ranking.
        Db.Scalar("INSERT INTO Ford_Sales_Master (Master_Id, Dlr_Code) VALUES (94, 'B10002'), (95, 'B10002'), (96, 'B10002');" +
            " INSERT INTO Ford_Sales_Log (Master_Id, Start_Time, CallStatus) VALUES (94, datetime('now'), 'NI Validated'), (95, datetime('now'), 'NI Validated'), (96, datetime('now'), 'NI Validated')");
        // The finally removes rows 94 to 96 even if the assertion fails, so later tests see the
        // seeded data.
        try
        {
            // A fresh sign-in and request are needed because the page above was built before the
            // insert.
            Assert.Equal("(1 out of 1 in country)", Browser.SignIn("10001", "dealer@123").Get("/Home.aspx").TextOf("DlrRankingCountry"));
        }
        finally
        {
            Db.Scalar("DELETE FROM Ford_Sales_Log WHERE Master_Id IN (94, 95, 96); DELETE FROM Ford_Sales_Master WHERE Master_Id IN (94, 95, 96)");
        }
        // The dealer's page carries no AdminDiv element.
        Assert.DoesNotContain("id=\"AdminDiv\"", page.Html);
    }

    [Fact]
    public void TheServiceDashboardShowsTheNationalFiguresAndAZoneOnItsButton()
    {
        var page = Browser.SignIn("admin", "admin@123").Get("/ServiceHome.aspx");
        // 5 responses: NPS 20, hot alerts 2 / 5 = 40 %, FIRFT 3 / 5 = 60 %.
        Assert.Equal(new[] { "20", "40", "60", "5" }, new[] { "QTNPChart", "HotAlerts", "QTFIRFTChart", "HASAMPLE" }.Select(page.TextOf));
        Assert.Equal(new[] { "Service experience", "20", "20" }, page.Rows("QuestionFigures")[1]);
        Assert.Equal(new[] { "Images/arrow_up_green.png", "Images/arrow_up_green.png" }, new[] { "QTNPIMG", "HAIMG" }.Select(page.SourceOf));
        page.Post("btnEast");
        // In the East zone, 2 responses and a FIRFT of 100 mean both responses count as FIRFT.
        Assert.Equal(new[] { "88", "0", "100", "2" }, new[] { "QTNPChart", "HotAlerts", "QTFIRFTChart", "HASAMPLE" }.Select(page.TextOf));
        // A DOM user's dealers have no survey in another zone.
        var dom = Browser.SignIn("dom.east", "dom@123").Get("/ServiceHome.aspx").Post("btnWest");
        Assert.Equal("0", dom.TextOf("QTFIRFTChart"));
        // The pattern escapes the parenthesis, and &#39; is the HTML-encoded quote. The West
        // button must carry the active class after its postback.
        Assert.Matches("class=\"blue_button_right2 active\" href=\"javascript:__doPostBack\\(&#39;btnWest&#39;", dom.Html);
    }

    [Fact]
    public void TheMenusOfferWhatTheUserHasRightsToAsWorkingLinks()
    {
        var admin = Browser.SignIn("admin", "admin@123").Get("/Home.aspx");
        Assert.Equal(new[] { "Sales Dashboard=../Home.aspx", "Dealer Impact Trends=../Report/Trends.aspx", "Customer Reports=../Customer Reports/CustomerReports.aspx" }, MenuLinks(admin));
        var dealer = Browser.SignIn("10001", "dealer@123").Get("/ServiceHome.aspx");
        // The dealer's menu lists only the two service pages.
        Assert.Equal(new[] { "Service Dashboard=../ServiceHome.aspx", "Zone Wise Trend=../CustomerReportService/ZoneWiseTrend.aspx" }, MenuLinks(dealer));
    }

    [Fact]
    public void TheMasterPageNamesThePageAndTheUserOrTheDealerOfAPandaCode()
    {
        var page = Browser.SignIn("10001", "dealer@123").Get("/Report/Trends.aspx");
        Assert.Equal("Dealer Impact Trends", page.TextOf("lblPageName"));
        Assert.Equal("10001", page.TextOf("loginName"));
        // The menu image path starts with ../ because the page sits under /Report.
        Assert.Matches("<img id=\"ctl00_menu_Image\" src=\"../Images/menu_report.png\"", page.Html);
        var panda = Browser.SignIn("admin", "admin@123").Get("/CustomerReportService/ZoneWiseTrend.aspx?PandaCode=10001");
        // When an admin passes a PandaCode, the master page shows that dealer code as the login
        // name instead of the admin's.
        Assert.Equal("10001", panda.TextOf("loginName"));
    }
}
