/*
 * Runs the SP_TATOpen stored procedure, sorts its rows by the Region column into five tables
 * (East, West, North, South, National), and binds each table to its own grid. Each grid's
 * RowDataBound handler then puts a region title row above that grid's column headers. Page_Load
 * calls GetData("Show") only on the first request, and only when there is no PandaCode query value
 * and the session user type is ADMIN or DEALER. Any other argument to GetData takes the export
 * path instead. Errors are shown in lblMsg rather than thrown.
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
using System.Drawing;

public partial class Admin_Reports_Top5DealerTatOpen : MyDataPage
{
    /// <summary>
    /// Casts the base Master to ReportMasterPage, so reading it throws InvalidCastException if the
    /// page uses any other master type.
    /// </summary>
    public ReportMasterPage Master
    {
        get { return (ReportMasterPage)base.Master; }
    }

    /// <summary>
    /// Left empty so the base check is skipped, which lets a control such as the export grid render
    /// outside a server form without an exception.
    /// </summary>
    public override void VerifyRenderingInServerForm(Control control)
    {

    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // On postbacks nothing is fetched or rebuilt here.
        if (!IsPostBack)
        {
            // Having the key at all, even with an empty value, stops the load, and the grids stay
            // unbound.
            if (Request.QueryString["PandaCode"] != null)
            {
                return;
            }
            // Convert.ToString turns a missing session value into an empty string. Any user type
            // other than these two gets no data and no message.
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

            // Both paths run the same command with no parameters.
            sSQL = " EXEC SP_TATOpen";
            if (sType == "Show")
            {

                // The result must have Region, Dealer_Name, SAMPLE_DATA and TAT columns. If one is
                // missing, an ArgumentException is raised and handled by the catch below.
                dtTemp = FunctionClassObj.GetData("", sSQL);
                // All five tables share the DlrName, Count, Tat schema, so one row layout and a
                // three-column title span fit every grid.
                DataTable dtEast, dtWest, dtNorth, dtSouth, dtNatnl;
                dtEast = new DataTable();
                dtWest = new DataTable();
                dtNorth = new DataTable();
                dtSouth = new DataTable();
                dtNatnl = new DataTable();
                dtEast.Columns.Add("DlrName", typeof(string));
                dtEast.Columns.Add("Count", typeof(int));
                dtEast.Columns.Add("Tat", typeof(int));

                dtWest.Columns.Add("DlrName", typeof(string));
                dtWest.Columns.Add("Count", typeof(int));
                dtWest.Columns.Add("Tat", typeof(int));

                dtNorth.Columns.Add("DlrName", typeof(string));
                dtNorth.Columns.Add("Count", typeof(int));
                dtNorth.Columns.Add("Tat", typeof(int));

                dtSouth.Columns.Add("DlrName", typeof(string));
                dtSouth.Columns.Add("Count", typeof(int));
                dtSouth.Columns.Add("Tat", typeof(int));

                dtNatnl.Columns.Add("DlrName", typeof(string));
                dtNatnl.Columns.Add("Count", typeof(int));
                dtNatnl.Columns.Add("Tat", typeof(int));

                // Each source row lands in at most one table. The Region match is exact and
                // case-sensitive, so "east" or any other value is dropped. No sorting or limit is
                // applied, so rows keep the order the procedure returned.
                for (int i = 0; i < dtTemp.Rows.Count; i++)
                {
                    if (dtTemp.Rows[i]["Region"].ToString() == "East")
                    {
                        DataRow drEast;
                        drEast = dtEast.NewRow();
                        drEast["DlrName"] = dtTemp.Rows[i]["Dealer_Name"].ToString();
                        // A DBNull here throws and aborts the whole report. A fractional value is
                        // rounded to even, so 2.5 becomes 2 and 3.5 becomes 4.
                        drEast["Count"] = Convert.ToInt32(dtTemp.Rows[i]["SAMPLE_DATA"]);
                        drEast["Tat"] = Convert.ToInt32(dtTemp.Rows[i]["TAT"]);
                        dtEast.Rows.Add(drEast);
                    }
                    if (dtTemp.Rows[i]["Region"].ToString() == "West")
                    {
                        DataRow drWest;
                        drWest = dtWest.NewRow();
                        drWest["DlrName"] = dtTemp.Rows[i]["Dealer_Name"].ToString();
                        drWest["Count"] = Convert.ToInt32(dtTemp.Rows[i]["SAMPLE_DATA"]);
                        drWest["Tat"] = Convert.ToInt32(dtTemp.Rows[i]["TAT"]);
                        dtWest.Rows.Add(drWest);
                    }
                    if (dtTemp.Rows[i]["Region"].ToString() == "North")
                    {
                        DataRow drNorth;
                        drNorth = dtNorth.NewRow();
                        drNorth["DlrName"] = dtTemp.Rows[i]["Dealer_Name"].ToString();
                        drNorth["Count"] = Convert.ToInt32(dtTemp.Rows[i]["SAMPLE_DATA"]);
                        drNorth["Tat"] = Convert.ToInt32(dtTemp.Rows[i]["TAT"]);
                        dtNorth.Rows.Add(drNorth);
                    }
                    if (dtTemp.Rows[i]["Region"].ToString() == "South")
                    {
                        DataRow drSouth;
                        drSouth = dtSouth.NewRow();
                        drSouth["DlrName"] = dtTemp.Rows[i]["Dealer_Name"].ToString();
                        drSouth["Count"] = Convert.ToInt32(dtTemp.Rows[i]["SAMPLE_DATA"]);
                        drSouth["Tat"] = Convert.ToInt32(dtTemp.Rows[i]["TAT"]);
                        dtSouth.Rows.Add(drSouth);
                    }
                    if (dtTemp.Rows[i]["Region"].ToString() == "National")
                    {
                        DataRow drNatnl;
                        drNatnl = dtNatnl.NewRow();
                        drNatnl["DlrName"] = dtTemp.Rows[i]["Dealer_Name"].ToString();
                        drNatnl["Count"] = Convert.ToInt32(dtTemp.Rows[i]["SAMPLE_DATA"]);
                        drNatnl["Tat"] = Convert.ToInt32(dtTemp.Rows[i]["TAT"]);
                        dtNatnl.Rows.Add(drNatnl);
                    }

                }


                GridView1.DataSource = dtEast;
                GridView1.DataBind();

                GridView2.DataSource = dtWest;
                GridView2.DataBind();

                GridView3.DataSource = dtNorth;
                GridView3.DataBind();

                GridView4.DataSource = dtSouth;
                GridView4.DataBind();

                GridView5.DataSource = dtNatnl;
                GridView5.DataBind();

                // The message appears only when the whole result is empty. A region with no rows
                // just gets an empty grid.
                if (dtTemp.Rows.Count <= 0)
                {
                    lblMsg.Text = "No. Record found !!";
                }

            }
            else
            {
                // Runs the procedure a second time and binds every returned column unchanged to a
                // temporary grid that is never added to the page.
                GridView dgExport = new GridView();
                dgExport.DataSource = FunctionClassObj.GetData("", sSQL);
                dgExport.DataBind();

                // Rows counts only data rows, so an empty result shows the message and skips the
                // export.
                if (dgExport.Rows.Count <= 0)
                {
                    lblMsg.Text = "No. Record found !!";
                    return;
                }

                ExportData(dgExport, "Data.xls", "Excel");
            }

        }
        catch (Exception exp)
        {
            // Every failure in either path ends here, and only the exception text reaches the
            // user.
            lblMsg.Text = exp.Message;
        }
    }
    /// <summary>
    /// Runs only when GridView1 builds a header row. It adds a centred "East" title cell spanning
    /// all three columns.
    /// </summary>
    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        GridViewRow row = e.Row;

        if (row.RowType == DataControlRowType.Header)
        {
            // The span of 3 matches the three table columns and must change with them.
            GridViewRow headerRow = new GridViewRow(0, 0, DataControlRowType.Header, DataControlRowState.Insert);
            TableCell headerCell = new TableCell();
            headerCell.Text = "East";
            headerCell.HorizontalAlign = HorizontalAlign.Center;
            headerCell.ColumnSpan = 3;
            headerRow.Cells.Add(headerCell);
            // Controls[0] is the grid's inner table, and inserting at index 0 places the title row
            // above the normal header row.
            GridView1.Controls[0].Controls.AddAt(0, headerRow);
        }
    }
    /// <summary>
    /// Does the same as the East handler, for GridView2 with the title "West".
    /// </summary>
    protected void GridView2_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        GridViewRow row = e.Row;

        if (row.RowType == DataControlRowType.Header)
        {
            GridViewRow headerRow = new GridViewRow(0, 0, DataControlRowType.Header, DataControlRowState.Insert);
            TableCell headerCell = new TableCell();
            headerCell.Text = "West";
            headerCell.HorizontalAlign = HorizontalAlign.Center;
            headerCell.ColumnSpan = 3;
            headerRow.Cells.Add(headerCell);
            GridView2.Controls[0].Controls.AddAt(0, headerRow);
        }
    }
    /// <summary>
    /// Does the same as the East handler, for GridView3 with the title "North".
    /// </summary>
    protected void GridView3_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        GridViewRow row = e.Row;

        if (row.RowType == DataControlRowType.Header)
        {
            GridViewRow headerRow = new GridViewRow(0, 0, DataControlRowType.Header, DataControlRowState.Insert);
            TableCell headerCell = new TableCell();
            headerCell.Text = "North";
            headerCell.HorizontalAlign = HorizontalAlign.Center;
            headerCell.ColumnSpan = 3;
            headerRow.Cells.Add(headerCell);
            GridView3.Controls[0].Controls.AddAt(0, headerRow);
        }
    }
    /// <summary>
    /// Does the same as the East handler, for GridView4 with the title "South".
    /// </summary>
    protected void GridView4_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        GridViewRow row = e.Row;

        if (row.RowType == DataControlRowType.Header)
        {
            GridViewRow headerRow = new GridViewRow(0, 0, DataControlRowType.Header, DataControlRowState.Insert);
            TableCell headerCell = new TableCell();
            headerCell.Text = "South";
            headerCell.HorizontalAlign = HorizontalAlign.Center;
            headerCell.ColumnSpan = 3;
            headerRow.Cells.Add(headerCell);
            GridView4.Controls[0].Controls.AddAt(0, headerRow);
        }
    }
    /// <summary>
    /// Does the same as the East handler, for GridView5 with the title "National".
    /// </summary>
    protected void GridView5_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        GridViewRow row = e.Row;

        if (row.RowType == DataControlRowType.Header)
        {
            GridViewRow headerRow = new GridViewRow(0, 0, DataControlRowType.Header, DataControlRowState.Insert);
            TableCell headerCell = new TableCell();
            headerCell.Text = "National";
            headerCell.HorizontalAlign = HorizontalAlign.Center;
            headerCell.ColumnSpan = 3;
            headerRow.Cells.Add(headerCell);
            GridView5.Controls[0].Controls.AddAt(0, headerRow);
        }
    }

    /// <summary>
    /// Opens UpdateRecord.aspx in a 1200 by 800 scrollable popup, passing the clicked link's
    /// CommandArgument as MasterId.
    /// </summary>
    protected void lnkMasterId_Click(object sender, EventArgs e)
    {
        // The direct cast throws if the sender is not a LinkButton, so the check below only
        // catches a null sender.
        LinkButton lnk = (LinkButton)sender;
        if (lnk != null)
        {
            // The script is registered under the key "Add Remarks", so a second registration in
            // the same response is ignored. Because of ScriptManager, it also runs after a partial
            // postback.
            ScriptManager.RegisterClientScriptBlock(this, GetType(), "Add Remarks", "window.open('UpdateRecord.aspx?MasterId=" + lnk.CommandArgument + "','','width=1200px,height=800px,scrollbars=1')", true);
        }
    }
}
