/*
 * Code-behind for a report page that turns the page's filter controls into a filter string, runs a
 * stored procedure with the date range, that string and the report type, and binds the result to a
 * grid. Page_Load sends users without a session user id to the login page. The search and Excel
 * buttons both call BindData; only the Excel path also fills a second grid and exports it.
 * BindData stores the table in dtTemp, which row binding then reads to choose each row's score
 * image.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

using System.Data.SqlClient;
using System.Drawing;

public partial class Service_CustomerResponse : MyDataPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["UserId"] == null)
        {
            Response.Redirect("~/login.aspx");
        }
    }
    protected void btnSearch_Click(object sender, EventArgs e)
    {
        BindData("Data");
    }

    void BindData(string type)
    {
        try
        {

            string sqlQuery = "";
            string strWhere = "";

            // If the UserType session value is missing, ToString throws here and the catch block
            // shows the exception message in lblMsg.
            if (Session["UserType"].ToString() == "DEALER")
            {
                strWhere += " AND Process_258_master.Dealer_Code IN ('" + Session["AreaDealers"].ToString() + "')";
            }


            if (ddlMOnth.SelectedIndex > 0)
            {
                strWhere += " AND MONTH(Process_190_log.Start_Time)=" + ddlMOnth.SelectedValue;
            }


            if (HA_Status.SelectedIndex > 0)
            {
                strWhere += HA_Status.SelectedValue == "OPEN" ? "AND (ClosingDate IS NULL )" : " AND (ClosingDate Is not Null)";
            }


            if (ddlmodel.SelectedIndex > 0)
            {
                // The filter string travels inside a quoted literal of the EXEC text, so each
                // doubled quote here arrives at the procedure as one quote.
                strWhere += " AND Model=''" + ddlmodel.SelectedItem + "''";
            }


            if (txtvin.Text.Trim() != "")
            {
                // A typed quote becomes four quotes, which reads as two inside the outer literal,
                // i.e. one escaped quote in the filter text.
                strWhere += " AND FullVIN=''" + txtvin.Text.Trim().Replace("'", "''''") + "''";
            }


            if (txtRegistartion.Text != "")
            {
                strWhere += " AND VehRegNumber=''" + txtRegistartion.Text.Trim().Replace("'", "''''") + "''";
            }
            if (txtphonenumber.Text != "")
            {
                strWhere += " And T1.Phone_No=''" + txtphonenumber.Text.Trim().Replace("'", "''''") + "''";
            }

            lblMsg.Text = string.Empty;

            sqlQuery = " EXEC FordLogAttemptNew_Updated '" + FunctionClassObj.DateToMDY(txtfromDate.Text) + "','" + FunctionClassObj.DateToMDY(txttodate.Text) + "','" + strWhere + "','" + ReportType.SelectedItem.Text + "'";

            // Column 1 is shown only for the second report type, index 1; every other choice hides
            // it.
            if (ReportType.SelectedIndex != 1)
            {
                GridView1.Columns[1].Visible = false;
            }
            else
            {
                GridView1.Columns[1].Visible = true;
            }
       
            // dtTemp is kept because GridView1_RowDataBound uses each grid row's RowIndex as a row
            // index into this table.
            GridView1.DataSource = dtTemp = FunctionClassObj.GetData("", sqlQuery);
            GridView1.DataBind();
            if (GridView1.Rows.Count <= 0)
            {
                lblMsg.Text = "No. Record found !!";
            }

            // With type "Data" the method stops after filling GridView1.
            if (type == "Excel")
            {
                Gvexcelfile.DataSource = dtTemp;
                Gvexcelfile.DataBind();
                Gvexcelfile.Visible = true;
                ExportData(Gvexcelfile, "FilterCaseData.xls", "Excel");
            }
        }
        catch (Exception ex)
        {
            lblMsg.Text = ex.Message;
        }
    }

    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            System.Web.UI.WebControls.Image SalesImage;
            SalesImage = (System.Web.UI.WebControls.Image)e.Row.FindControl("SalesImage");

            // This lookup assumes grid rows and dtTemp rows are in the same order.
            var ServiceExperience = dtTemp.Rows[e.Row.RowIndex]["ServiceExperience"].ToString();
            SalesImage.ImageUrl = GetImageUrl(ServiceExperience);
        }
    }


    protected void btnExcel_Click(object sender, EventArgs e)
    {
        BindData("Excel");
    }
    protected void lnkMasterId_Click(object sender, EventArgs e)
    {
        LinkButton lnkMasterId = (LinkButton)sender;
        if (lnkMasterId != null)
        {
            // The clicked link's CommandArgument becomes the MasterId query value of the popup
            // page.
            ScriptManager.RegisterClientScriptBlock(this, GetType(), "Add Remarks", "window.open('UpdateResponceRecord.aspx?MasterId=" + lnkMasterId.CommandArgument + "','','width=1200px,height=800px,scrollbars=1')", true);
        }
    }

   

    /// <summary>
    /// Only the strings "1" to "5" map to score images; any other value, including empty, yields an
    /// empty URL.
    /// </summary>
    private string GetImageUrl(string serviceExperience)
    {
        switch (serviceExperience)
        {
            case "1":
                return "../images/Score1.png";
            case "2":
                return "../images/Score2.png";
            case "3":
                return "../images/Score3.png";
            case "4":
                return "../images/Score4.png";
            case "5":
                return "../images/Score5.png";
            default:
                return "";
        }
    }
}
