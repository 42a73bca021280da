/*
 * Runs a stored procedure on the page's first load and shows its result in a grid, only for
 * sessions whose user type is ADMIN or DEALER and only when the query string has no PandaCode.
 * GetData either binds the result to the page grid or binds it to a new grid and passes that to
 * ExportData. Errors and empty results are shown in lblMsg.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public class Admin_Reports_MonthWiseOpenCount : MyDataPage, IRequiresSessionState
{
    protected Label lblMsg;
    protected GridView GridView1;
    protected UpdatePanel UpdatePanel1;
    protected UpdateProgress UpdateProgress1;

    public new ReportMasterPage Master
    {
        get { return (ReportMasterPage)base.Master; }
    }

    /// <summary>
    /// Left empty so that rendering a server control outside the page's server form raises no
    /// exception.
    /// </summary>
    public override void VerifyRenderingInServerForm(Control control)
    {
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // PandaCode being present, even with an empty value, skips loading.
            if (Request.QueryString["PandaCode"] != null)
                return;

            // A missing session value becomes an empty string, so the grid stays unbound.
            if (Convert.ToString(Session["UserType"]) == "ADMIN" || Convert.ToString(Session["UserType"]) == "DEALER")
            {
                GetData("Show");
            }

        }
    }

    private void GetData(string sType)
    {
        try
        {
            string sSQL = "";
           
                sSQL = " EXEC Sp_MonthWiseOpenCount";
        
            // Any sType other than "Show" exports instead; Page_Load only passes "Show".
            if (sType == "Show")
            {
                // Needs the grid to define at least three columns.
                GridView1.Columns[1].Visible = GridView1.Columns[2].Visible = true;
                GridView1.DataSource = dtTemp = FunctionClassObj.GetData("", sSQL);
                GridView1.DataBind();
                if (GridView1.Rows.Count <= 0)
                {
                    lblMsg.Text = "No. Record found !!";
                }
            }
            else
            {
                // A separate grid keeps the export independent of the page grid's column settings.
                GridView dgExport = new GridView();
                dgExport.DataSource = FunctionClassObj.GetData("", sSQL);
                dgExport.DataBind();
                if (dgExport.Rows.Count <= 0)
                {
                    lblMsg.Text = "No. Record found !!";
                }
                else
                {
                    ExportData(dgExport, "Data.xls", "Excel");
                }
            }
        }
        catch (Exception ex)
        {
            lblMsg.Text = ex.Message;
        }
    }


    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        switch (e.Row.RowType)
        {
            case DataControlRowType.DataRow:
                break;
        }
    }

    protected void lnkMasterId_Click(object sender, EventArgs e)
    {
        LinkButton lnk = (LinkButton)sender;
        if (lnk != null)
        {
            // Opens UpdateRecord.aspx in a 1200 by 800 scrollable window, with the link's
            // CommandArgument as MasterId.
            ScriptManager.RegisterClientScriptBlock(this, GetType(), "Add Remarks", "window.open('UpdateRecord.aspx?MasterId=" + lnk.CommandArgument + "','','width=1200px,height=800px,scrollbars=1')", true);
        }
    }
}
