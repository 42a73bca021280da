/*
 * Code-behind for a customer report page: on first load it fills the dealer code and dealer name
 * lists according to a query-string code or the session user type, then search and export both
 * build one filter string and run a stored procedure through GetData. "Show" binds the result to
 * GridView1, whose RowDataBound reads the same table back through dtTemp to set a score image per
 * row, while "Excel" binds a new grid and hands it to ExportData. Clicking a row's link button
 * opens UpdateRecord.aspx in a popup window for that record.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class Customer_Reports_CustomerReports : MyDataPage
{
    /// <summary>
    /// An empty override turns off the page's check that a control renders inside a server form, so
    /// a grid built outside the page's form can be rendered.
    /// </summary>
    public override void VerifyRenderingInServerForm(Control control)
    {
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["UserId"] == null)
        {
            // Response.Redirect(url) ends the response by default, so nothing below runs without a
            // UserId.
            Response.Redirect("~/login.aspx");
        }
        
        if (!IsPostBack)
        {
            // A code in the query string comes first, ahead of any user type, and both lists are
            // then locked to it.
            if (Request.QueryString["PandaCode"] != null)
            {
                FunctionClassObj.BindDropDown(ref Dealers, "", "select distinct Panda_Code_Sales,Panda_Code_Sales from Ford_Dealer_Master ORDER BY 1");
                FunctionClassObj.BindDropDown(ref Dealer_Name, "", "select distinct full_dealer_name,full_dealer_name from Ford_Dealer_Master ORDER BY 1");

                FunctionClassObj.SelectValue(ref Dealers, Request.QueryString["PandaCode"].ToString().Replace("'",""));
                Dealer_Name.Enabled = Dealers.Enabled = false;
            }
            else if (Session["UserType"].ToString() == "ADMIN" || Session["UserType"].ToString() == "DEALER")
            {
                FunctionClassObj.BindDropDown(ref Dealers, "", "select distinct Panda_Code_Sales,Panda_Code_Sales from Ford_Dealer_Master ORDER BY 1");
                FunctionClassObj.BindDropDown(ref Dealer_Name, "", "select distinct full_dealer_name,full_dealer_name from Ford_Dealer_Master ORDER BY 1");
                if (Session["UserType"].ToString() == "DEALER")
                {
                    // The stored dealer list is stripped of quotes here so it matches one plain
                    // code in the list.
                    FunctionClassObj.SelectValue(ref Dealers, Session["AreaDealers"].ToString().Replace("'", ""));
                    Dealer_Name.Enabled = Dealers.Enabled = false;
                }
            }
            else if (Session["UserType"].ToString() == "AREA MANAGER")
            {
                // Area managers get only their own dealer codes in the list, and the dealer name
                // list is left unbound.
                FunctionClassObj.BindDropDown(ref Dealers, "", "select distinct Panda_Code_Sales,Panda_Code_Sales from Ford_Dealer_Master WHERE Panda_Code_Sales IN(" + Session["AreaDealers"].ToString() + ") ORDER BY 1");
            }
       
        }
        lblMsg.Text = "";
        Master.registerpostback(btnExcel);
    }

    protected void btnSearch_Click(object sender, EventArgs e)
    {
        GetData("Show");
    }

    protected void Button2_Click(object sender, EventArgs e)
    {
        GetData("Excel");
    }

    /// <summary>
    /// sType is "Show" to bind GridView1 or anything else to export; any exception ends up as the
    /// label text.
    /// </summary>
    private void GetData(string sType)
    {
        try
        {

            string strQuery = "";
            string strFilter = "";
            string strFilter1 = "";
          
            if (From_Date.Text != "" && To_Date.Text != "")
            {
                // strFilter is later placed inside a quoted literal in the EXEC text, so its own
                // quotes are written as two and quotes in user input as four: O'Neil becomes
                // O''''Neil, which is O''Neil once the EXEC literal is read.
                strFilter += " AND Start_Time>=''" + FunctionClassObj.DateToMDY(From_Date.Text.Trim().Replace("'", "''''")) + " 00:00'' AND Start_Time<=''" + FunctionClassObj.DateToMDY(To_Date.Text.Trim().Replace("'", "''''")) + " 23:59''";
                // strFilter1 copies strFilter while it holds only the date terms, so it stays a
                // date-only filter for the third argument.
                strFilter1 += strFilter;
            }
            else if (From_Date.Text != "")
            {
                strFilter +=  " AND Start_Time>=''" + FunctionClassObj.DateToMDY(From_Date.Text.Trim().Replace( "'", "''''")) + " 00:00''";
                strFilter1 += strFilter;
            }
            else if (To_Date.Text != "")
            {
                strFilter += " AND Start_Time<=''" + FunctionClassObj.DateToMDY(To_Date.Text.Trim().Replace("'", "''''")) + " 23:59''";
                strFilter1 += strFilter;
            }


            if (ddlMOnth.SelectedIndex > 0)
            {
                strFilter += " AND MONTH(Start_Time)=" + ddlMOnth.SelectedValue;
                
            }
            if (HA_Status.SelectedIndex  > 0)
            {
                strFilter += HA_Status.SelectedValue == "OPEN" ? "AND (ClosingDate IS NULL OR ClosingDate ='''')" : " AND ClosingDate !=''''";
            }
            if (Region.SelectedIndex > 0)
            {
                strFilter += " AND Region=''" + Region.SelectedValue.Replace("'", "''''") + "''";
            }
            if (Dealers.SelectedIndex > 0)
            {
                strFilter += " AND Panda_Code_Sales=''" + Dealers.SelectedValue.Replace("'", "''''") + "''";
            }
            else if (Convert.ToString(Session["AreaDealers"]) != "")
            {
                // The session list holds codes already in single quotes, such as 'A','B', so
                // doubling them once keeps them quoted inside the EXEC literal.
                strFilter += " AND Panda_Code_Sales IN(" + Session["AreaDealers"].ToString().Replace("'", "''") + ")";
            }
            if (Dealer_Name.SelectedIndex > 0)
            {
                strFilter += " AND Ford_Dealer_Master.dealer_name=''" + Dealer_Name.SelectedValue.Replace("'", "''''") + "''";
            }
            if (VIN.Text.Trim() != "")
            {
                strFilter += " AND Full_VIN=''" + VIN.Text.Trim().Replace("'", "''''") + "''";
            }
            if (ReportType.SelectedIndex == 1)
            {
                if (sType == "Show")
                {
                    // Report type 1 on screen also keeps only rows with no closing date; the
                    // export leaves that term out.
                    strFilter += " AND CallStatus IN(''Validated'',''NI Validated'') AND (Sales_Experience IN(''1'',''2'') OR manual_Tagging=''Yes'') AND (ClosingDate ='''' OR ClosingDate IS NULL)";
                }
                else
                {
                    strFilter +=" AND CallStatus IN(''Validated'',''NI Validated'') AND (Sales_Experience IN(''1'',''2'') OR manual_Tagging=''Yes'') ";
                }
            }
            // Three string arguments are passed: the selected report type text, the full filter
            // and the date-only filter.
            strQuery = " EXEC GetDataFromFordSalesMaster '" + ReportType.SelectedItem.Text +"','" + strFilter + "','"+ strFilter1 +"'";


            if (sType == "Show")
            {
                if (ReportType.SelectedIndex != 1)
                {
                    // Columns 1 and 2 are shown only for report type 1.
                    GridView1.Columns[1].Visible = GridView1.Columns[2].Visible = false;
                }
                else
                {
                    GridView1.Columns[1].Visible = GridView1.Columns[2].Visible = true;
                }
                // dtTemp must be set before DataBind, because GridView1_RowDataBound reads rows
                // from it by row index while binding.
                GridView1.DataSource = dtTemp=FunctionClassObj.GetData("", strQuery);
          
                GridView1.DataBind();
                if (GridView1.Rows.Count <= 0)
                {
                    lblMsg.Text = "No. Record found !!";
                }
            }
            else
            {
                // A fresh grid gives the export none of GridView1's column settings or
                // RowDataBound handler.
                GridView gridView = new GridView();
                gridView.DataSource = FunctionClassObj.GetData("", strQuery);
                gridView.DataBind();
                if (gridView.Rows.Count <= 0)
                {
                    lblMsg.Text = "No. Record found !!";
                }
                else
                {
                    ExportData(gridView, "Data.xls", "Excel");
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
        // Sales_Experience "1" to "5" each picks its score image, and any other value gives an
        // empty ImageUrl.
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            ((Image)e.Row.FindControl("SalesImage")).ImageUrl = dtTemp.Rows[e.Row.RowIndex]["Sales_Experience"].ToString() == "1" ? "../images/Score1.png" : dtTemp.Rows[e.Row.RowIndex]["Sales_Experience"].ToString() == "2" ? "../images/Score2.png" : dtTemp.Rows[e.Row.RowIndex]["Sales_Experience"].ToString() == "3" ? "../images/Score3.png" : dtTemp.Rows[e.Row.RowIndex]["Sales_Experience"].ToString() == "4" ? "../images/Score4.png" : dtTemp.Rows[e.Row.RowIndex]["Sales_Experience"].ToString() == "5" ? "../images/Score5.png" : "";          
        }
    }

    protected void lnkMasterId_Click(object sender, EventArgs e)
    {
        LinkButton LinkButton1 = (LinkButton)sender;
        if (LinkButton1 != null)
        {

            // The link's CommandArgument is put into the MasterId query string of a 1200 by 800
            // popup window.
            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "Add Remarks", "window.open('UpdateRecord.aspx?MasterId=" + LinkButton1.CommandArgument + "','','width=1200px,height=800px,scrollbars=1')", true);
        }
    }
}
