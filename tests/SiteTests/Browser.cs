using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A cookie-keeping client that reads Web Forms pages and posts them back the way a browser does.</summary>
public sealed class Browser
{
    static readonly string Base = Environment.GetEnvironmentVariable("SITE_URL") ?? "http://127.0.0.1:8080";
    readonly CookieContainer cookies = new CookieContainer();
    readonly HttpClient client;

    public Browser()
    {
        client = new HttpClient(new HttpClientHandler { CookieContainer = cookies });
        // The AppleWebKit user agent makes the master page take its WebKit branch, as a real
        // browser would.
        client.DefaultRequestHeaders.UserAgent.ParseAdd("Mozilla/5.0 (X11; Linux x86_64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/120.0 Safari/537.36");
    }
    public string Url { get; private set; }
    public string Html { get; private set; }
    public HttpResponseMessage Response { get; private set; }

    public static Browser SignIn(string user, string password, bool privacy = true)
    {
        var browser = new Browser().Get("/login.aspx");
        var fields = new Dictionary<string, string> { ["UserName"] = user, ["Password"] = password };
        if (privacy) fields["chkprivacy"] = "on";
        return browser.Post("Login", fields);
    }

    /// <summary>Forgets the session cookie but keeps the sign-in, as when the server's session has ended.</summary>
    public Browser WithoutSession()
    {
        // Only the session cookie expires; the forms-authentication cookie stays, so the site sees
        // a signed-in user with no session.
        foreach (Cookie cookie in cookies.GetCookies(new Uri(Base)))
            if (cookie.Name == "ASP.NET_SessionId") cookie.Expired = true;
        return this;
    }

    public Browser Get(string path)
    {
        return Send(new HttpRequestMessage(HttpMethod.Get, Base + path));
    }

    /// <summary>Posts the current form back: its hidden fields, text boxes, selections and checks, changed by the given
    /// fields (short names like "Region" or "GridView1$ctl02$HaRemarks"), as a click on the named button or as an
    /// event of the named control (__EVENTTARGET) when it is no submit button. A disabled list is not posted.</summary>
    public Browser Post(string trigger, Dictionary<string, string> fields = null, string argument = "")
    {
        var form = new Dictionary<string, string>();
        foreach (Match m in Regex.Matches(Html, "<input[^>]*>"))
        {
            string tag = m.Value, name = Attr(tag, "name"), type = Attr(tag, "type") ?? "text";
            // Submit and image inputs are skipped so that only the trigger button is posted.
            // Unchecked boxes are left out, as a browser does.
            if (name == null || type == "submit" || type == "image") continue;
            if ((type == "checkbox" || type == "radio") && !tag.Contains("checked")) continue;
            // A checked box without a value posts "on", as browsers do.
            form[name] = WebUtility.HtmlDecode(Attr(tag, "value") ?? (type == "checkbox" ? "on" : ""));
        }
        foreach (Match m in Regex.Matches(Html, "<select name=\"([^\"]+)\"([^>]*)>(.*?)</select>", RegexOptions.Singleline))
        {
            if (m.Groups[2].Value.Contains("disabled")) continue;
            // Only the selected="selected" form the framework writes is recognised. Otherwise the
            // first option is posted, as a browser does for a single-choice list.
            var chosen = Regex.Match(m.Groups[3].Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
            var first = Regex.Match(m.Groups[3].Value, "<option[^>]*value=\"([^\"]*)\"");
            if (chosen.Success || first.Success) form[m.Groups[1].Value] = WebUtility.HtmlDecode((chosen.Success ? chosen : first).Groups[1].Value);
        }
        foreach (var field in fields ?? new Dictionary<string, string>())
            form[Name(field.Key)] = field.Value;
        string target = Name(trigger);
        // A submit button posts its own name. Anything else posts as __doPostBack does for
        // auto-postback lists and link buttons.
        if (Regex.IsMatch(Html, "<input[^>]*type=\"submit\"[^>]*name=\"" + Regex.Escape(target) + "\"|<input[^>]*name=\"" + Regex.Escape(target) + "\"[^>]*type=\"submit\""))
            form[target] = "x";
        else
        {
            form["__EVENTTARGET"] = target;
            form["__EVENTARGUMENT"] = argument;
        }
        // The action is relative and HTML-encoded, so it is decoded and resolved against the
        // current address.
        string action = WebUtility.HtmlDecode(Regex.Match(Html, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value);
        return Send(new HttpRequestMessage(HttpMethod.Post, new Uri(new Uri(Url), action)) { Content = new FormUrlEncodedContent(form) });
    }

    Browser Send(HttpRequestMessage request)
    {
        // Redirects are followed, so Url is the final page's address; the login-message test
        // relies on this.
        Response = client.Send(request);
        Url = Response.RequestMessage.RequestUri.AbsoluteUri;
        Html = Response.Content.ReadAsStringAsync().Result;
        // A failing status fails the test and carries the status code in the message; the 403 test
        // matches "answered 403".
        Assert.True(Response.IsSuccessStatusCode, Url + " answered " + (int)Response.StatusCode + ": " + Text(Regex.Match(Html, "<h2 class=\"exceptionMessage\">.*?</h2>|<title>.*?</title>", RegexOptions.Singleline).Value));
        return this;
    }

    string Name(string shortName)
    {
        // Names come from name attributes and from __doPostBack targets, whose quotes are encoded
        // as &#39;. For example, "Region" resolves to the first name equal to it or ending in
        // "$Region". An unmatched name is used as given.
        var names = Regex.Matches(Html, "name=\"([^\"]+)\"|__doPostBack\\(&#39;([^&]+)&#39;").Select(m => m.Groups[1].Value + m.Groups[2].Value);
        return names.FirstOrDefault(n => n == shortName || n.EndsWith("$" + shortName)) ?? shortName;
    }

    static string Attr(string tag, string name)
    {
        // The leading whitespace keeps "name" from matching inside a longer attribute name.
        var m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
        return m.Success ? m.Groups[1].Value : null;
    }

    static string Text(string html)
    {
        return Regex.Replace(WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(html, "<script.*?</script>", "", RegexOptions.Singleline), "<[^>]+>", " ")), "\\s+", " ").Trim();
    }

    string Element(string id)
    {
        // The prefix allows the id a master page gives, e.g. ContentPlaceHolder1_lblMsg. The
        // back-reference ends at the first closing tag of the same kind.
        var m = Regex.Match(Html, "<(\\w+)[^>]*id=\"(?:[\\w]+_)?" + id + "\"[^>]*>(.*?)</\\1>", RegexOptions.Singleline);
        Assert.True(m.Success, "no element " + id + " on " + Url);
        return m.Groups[2].Value;
    }

    /// <summary>The text of the element with this id (or the id its master page gives it).</summary>
    public string TextOf(string id) => Text(Element(id));

    /// <summary>The value of the hidden field or text box with this id.</summary>
    public string ValueOf(string id)
    {
        var m = Regex.Match(Html, "<input[^>]*id=\"(?:[\\w]+_)?" + id + "\"[^>]*>");
        Assert.True(m.Success, "no field " + id + " on " + Url);
        return WebUtility.HtmlDecode(Attr(m.Value, "value") ?? "");
    }

    /// <summary>The source of the image with this id.</summary>
    public string SourceOf(string id) => Attr(Regex.Match(Html, "<img[^>]*id=\"(?:[\\w]+_)?" + id + "\"[^>]*>").Value, "src");

    /// <summary>The rows of the table with this id, each as its cells' texts (header row first).</summary>
    public List<string[]> Rows(string id)
    {
        var m = Regex.Match(Html, "<table[^>]*id=\"(?:[\\w]+_)?" + id + "\"[^>]*>(.*?)</table>", RegexOptions.Singleline);
        // A missing table gives no rows, so Assert.Empty also passes when no grid is rendered.
        if (!m.Success) return new List<string[]>();
        return Regex.Matches(m.Groups[1].Value, "<tr[^>]*>(.*?)</tr>", RegexOptions.Singleline)
            .Select(r => Regex.Matches(r.Groups[1].Value, "<t[hd][^>]*>(.*?)</t[hd]>", RegexOptions.Singleline).Select(c => Text(c.Groups[1].Value)).ToArray())
            .ToList();
    }

    public string PageText => Text(Html);
}
