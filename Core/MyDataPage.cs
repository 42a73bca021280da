using System;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;

/// <summary>
/// Base of every page: the shared helper object, two work tables, the Excel export and the user log.
/// </summary>
public class MyDataPage : Page
{
    protected FunciotnClass FunctionClassObj = new FunciotnClass();
    protected DataTable dtTemp = new DataTable();
    protected DataTable dtMain = new DataTable();

    /// <summary>Sends the grid to the browser as an Excel download (an HTML table saved as .xls).</summary>
    public void ExportData(GridView grid, string fileName, string type)
    {
        Response.Clear();
        Response.Buffer = true;
        Response.AddHeader("content-disposition", "attachment;filename=" + fileName);
        Response.Charset = "";
        Response.ContentType = type == "Excel" ? "application/vnd.ms-excel" : "application/octet-stream";
        using (StringWriter sw = new StringWriter())
        using (HtmlTextWriter hw = new HtmlTextWriter(sw))
        {
            grid.RenderControl(hw);
            Response.Write(sw.ToString());
        }
        Response.Flush();
        Response.End();
    }

    /// <summary>Mono writes __PREVIOUSPAGE URL-encoded but compares it with the decoded path, so a postback from a
    /// page in a folder with a space ("Customer Reports") would pass for a cross-page post and lose its events.</summary>
    protected override NameValueCollection DeterminePostBackMode()
    {
        NameValueCollection data = base.DeterminePostBackMode();
        if (data != null && data["__PREVIOUSPAGE"] == Request.Url.AbsolutePath)
        {
            data = new NameValueCollection(data);
            data["__PREVIOUSPAGE"] = Request.FilePath;
        }
        return data;
    }

    /// <summary>ExportData renders grids outside the form, so rendering is not tied to it.</summary>
    public override void VerifyRenderingInServerForm(Control control)
    {
    }

    /// <summary>Records the signed-in user's action in PORTAL_User_Log.</summary>
    public void AddUserLog(string action)
    {
        FunctionClassObj.ExecuteCommand("", "INSERT INTO PORTAL_User_Log(User_Id,Action,Log_Date,IP_Address) VALUES (" + FunctionClassObj.StringToInt(Convert.ToString(Session["UserId"])) + ",'" + action.Replace("'", "''") + "',GETDATE(),'" + Request.UserHostAddress.Replace("'", "''") + "')");
    }
}
