using System;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

public class MyDataPage : Page
{
    protected FunctionClass FunctionClassObj = new FunctionClass();
    protected DataTable dtTemp = new DataTable();
    protected DataTable dtMain = new DataTable();

    // A PandaCode shows a dealer's data: only to a user whose AreaDealers hold it, or who has none and sees every dealer.
    protected override void OnPreInit(EventArgs e)
    {
        string areaDealers = Convert.ToString(Session["AreaDealers"]);
        // The codes are comma-separated. Each is trimmed of spaces and single quotes and must
        // appear quoted inside AreaDealers. With AreaDealers "'A1','B2'", the codes "A1" and
        // "B2,'A1'" pass and "A3" does not.
        if (Request.QueryString["PandaCode"] != null && areaDealers != "" && Request.QueryString["PandaCode"].Split(',').Any(code => !areaDealers.Contains("'" + code.Trim().Trim('\'') + "'")))
        {
            Response.StatusCode = 403;
            Response.Write("This dealer is not yours to view.");
            // Response.End stops the request here, so base.OnPreInit and the page's own events
            // never run.
            Response.End();
        }
        base.OnPreInit(e);
    }

    // The grid as an HTML table, which Excel opens as .xls.
    public void ExportData(GridView grid, string fileName, string type)
    {
        Response.Clear();
        Response.Buffer = true;
        Response.AddHeader("content-disposition", "attachment;filename=" + fileName);
        Response.Charset = "";
        Response.ContentType = "application/vnd.ms-excel";
        using (StringWriter sw = new StringWriter())
        using (HtmlTextWriter hw = new HtmlTextWriter(sw))
        {
            grid.RenderControl(hw);
            Response.Write(sw.ToString());
        }
        Response.Flush();
        // Not Response.End: a page that catches its abort renders on, so what the page renders afterwards is dropped instead.
        Response.SuppressContent = true;
        Context.ApplicationInstance.CompleteRequest();
    }

    // Mono writes __PREVIOUSPAGE URL-encoded but compares it with the decoded path, so a postback from a
    // page in a folder with a space ("Customer Reports") would pass for a cross-page post and lose its events.
    protected override NameValueCollection DeterminePostBackMode()
    {
        NameValueCollection data = base.DeterminePostBackMode();
        // Only a value equal to this page's encoded path is replaced, so a real post from another
        // page is left alone. The copy is needed because the request's form collection is
        // read-only.
        if (data != null && data["__PREVIOUSPAGE"] == Request.Url.AbsolutePath)
        {
            data = new NameValueCollection(data);
            data["__PREVIOUSPAGE"] = Request.FilePath;
        }
        return data;
    }

    // ExportData renders grids outside the form.
    public override void VerifyRenderingInServerForm(Control control)
    {
    }

    public void AddUserLog(string action)
    {
        // A missing or non-numeric UserId is logged as 0. Quotes in the action and the IP address
        // are doubled for the SQL literal.
        FunctionClassObj.ExecuteCommand("", "INSERT INTO PORTAL_User_Log(User_Id,Action,Log_Date,IP_Address) VALUES (" + FunctionClassObj.StringToInt(Convert.ToString(Session["UserId"])) + ",'" + action.Replace("'", "''") + "',GETDATE(),'" + Request.UserHostAddress.Replace("'", "''") + "')");
    }
}
