/*
 * Lists sales records awaiting final validation, shows them in a grid or exports them to Excel,
 * and lets an agent approve, reject, mark pending or dial each row. Page_Load checks the session
 * and fills the dealer list, and both buttons go through GetData, which builds one filter string
 * and passes it to a stored procedure. RowDataBound locks the Pending button on rows pending too
 * often. lnkMasterId_Click finds its row through the button's ToolTip, updates the master record,
 * and then writes an agent log row.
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
    /// An empty override turns off the check that a control renders inside the server form, so a
    /// grid can be rendered on its own.
    /// </summary>
    public override void VerifyRenderingInServerForm(Control control)
    {
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Response.Redirect with one argument ends the response, so nothing below runs for a
        // visitor without a session.
        if (Session["UserId"] == null)
        {
            Response.Redirect("~/login.aspx");
        }

        if (!IsPostBack)
        {
            // Filled only on the first load so the chosen dealer survives postbacks; the same
            // column is used for both the text and the value.
            FunctionClassObj.BindDropDown(ref Dealers, "", "select distinct Panda_Code_Sales,Panda_Code_Sales from Lanromex_Dealer_Master ORDER BY 1");
        }
        Master.registerpostback(btnExcel);
        // Cleared on every request so a message from an earlier action does not linger.
        lblMsg.Text = "";
    }
    protected void btnSearch_Click(object sender, EventArgs e)
    {
        GetData("Show");
    }
    protected void Button2_Click(object sender, EventArgs e)
    {
        GetData("Excel");
    }

    void GetData(string sType)
    {
        string sSQL = "";
        string sFilter = "";
        // If both dates are given the range is closed, otherwise only the bound that was filled in
        // is applied.
        if (From_Date.Text != "" && To_Date.Text != "")
        {
            sFilter = sFilter + " AND Start_Time>=''" + FilterLiteral(FunctionClassObj.DateToMDY(From_Date.Text.Trim())) + "'' AND Start_Time<=''" + FilterLiteral(FunctionClassObj.DateToMDY(To_Date.Text.Trim())) + "''";
        }
        else if (From_Date.Text != "")
        {
            sFilter = sFilter + " AND Start_Time>=''" + FilterLiteral(FunctionClassObj.DateToMDY(From_Date.Text.Trim())) + "''";
        }
        else if (To_Date.Text != "")
        {
            sFilter = sFilter + " AND Start_Time<=''" + FilterLiteral(FunctionClassObj.DateToMDY(To_Date.Text.Trim())) + "''";
        }

        // Index 0 is the first, catch-all entry, so only a real choice adds a condition.
        if (ddlMOnth.SelectedIndex > 0)
        {
            sFilter = sFilter + " AND MONTH(Start_Time)=" + FunctionClassObj.StringToInt(ddlMOnth.SelectedValue);
        }
        if (Region.SelectedIndex > 0)
        {
            sFilter = sFilter + " AND Region=''" + FilterLiteral(Region.SelectedValue) + "''";
        }
        if (Dealers.SelectedIndex > 0)
        {
            sFilter = sFilter + " AND Panda_Code_Sales=''" + FilterLiteral(Dealers.SelectedValue) + "''";
        }
        if (VIN.Text.Trim() != "")
        {
            sFilter = sFilter + " AND Full_VIN=''" + FilterLiteral(VIN.Text.Trim()) + "''";
        }
        // These fixed conditions are always added, so only records still due for validation or
        // pending appear.
        sFilter = sFilter + " AND CallStatus IN(''Validated'',''NI Validated'') AND (Sales_Experience IN(''1'',''2'') OR manual_Tagging=''Yes'') " +
                            "AND STATUSDEALER=''Close To Satisfaction'' AND  FinalHaStatus IN(''Due For Validation'',''Pending'') ";


        // Each condition starts with " AND", so the whole filter is one quoted second argument to
        // the procedure.
        sSQL = " EXEC GetDataFromLanromexSalesMaster '','" + sFilter + "'";

        if (sType == "Show")
        {
            GridView1.Columns[1].Visible = true;
            dtTemp = FunctionClassObj.GetData("", sSQL);
            GridView1.DataSource = dtTemp;
            GridView1.DataBind();
            // An empty result binds zero rows and shows the not-found message.
            if (GridView1.Rows.Count <= 0)
            {
                lblMsg.Text = "Records Not Found !!";
            }
        }
        else
        {
            // A fresh grid with default columns is used, so the export holds every column of the
            // result rather than GridView1's layout.
            GridView dgExport = new GridView();
            dgExport.DataSource = FunctionClassObj.GetData("", sSQL);
            dgExport.DataBind();
            ExportData(dgExport, "Data.xls", "Excel");
        }
    }

    // The filter is a literal inside the EXEC statement and is run again as dynamic SQL, so quotes are doubled twice.
    private static string FilterLiteral(object value)
    {
        // For example, O'Neil becomes O''''Neil here, then O''Neil inside the EXEC literal, and
        // O'Neil in the dynamic SQL.
        return Convert.ToString(value).Replace("'", "''''");
    }

    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            Label lblId = (Label)e.Row.FindControl("Pending_Count");
            Button lnkPendingStatus = (Button)e.Row.FindControl("lnkPending");

            // The limit works with the Pending branch, which adds one to Pending_Count on each
            // use; at a count of 4 the button still works, and at 5 it is greyed out.
            if (FunctionClassObj.StringToInt(lblId.Text) >= 5)
            {
                lnkPendingStatus.Enabled = false;
                lnkPendingStatus.BackColor = System.Drawing.Color.Gray;
            }
        }
    }

    protected void lnkMasterId_Click(object sender, EventArgs e)
    {
        Button lnk = (Button)sender;
        // The button's ToolTip holds its row index in GridView1, which picks the row for all three
        // controls.
        TextBox txtAgentRemarks = (TextBox)GridView1.Rows[FunctionClassObj.StringToInt(lnk.ToolTip)].FindControl("HaRemarks");
        Label lblPhoneNo = (Label)GridView1.Rows[FunctionClassObj.StringToInt(lnk.ToolTip)].FindControl("PhoneNo");
        Label lblPendingCount = (Label)GridView1.Rows[FunctionClassObj.StringToInt(lnk.ToolTip)].FindControl("Pending_Count");
        if (lnk != null)
        {
            // The button's text picks the action, and at most one branch matches.
            if (lnk.Text == "Approve")
            {
                // CLPostVal is not one of the statuses GetData lists, so an approved record drops
                // out of the next search.
                FunctionClassObj.ExecuteScalarString("", "Update Lanromex_Sales_Master Set FinalHaStatus='CLPostVal',HaRemarks='" + txtAgentRemarks.Text.Trim().Replace("'", "''") + "' WHERE Master_Id=" + FunctionClassObj.StringToInt(lnk.CommandArgument));
                lblMsg.Text = "Record Updated as Approved!!";
                FunctionClassObj.ExecuteCommand("", "INSERT INTO Lanromex_Portal_Agent_Log(Agent_Name,Phone_No,Date,Master_Id,Status) VALUES ('" + Session["UserName"].ToString().Replace("'", "''") + "','" + lblPhoneNo.Text.Replace("'", "''") + "',GETDATE(),'" + lnk.CommandArgument.Replace("'", "''") + "','Approve')");
            }
            if (lnk.Text == "Reject")
            {
                // ReOpen also falls outside the listed statuses, so a rejected record leaves the
                // grid as well.
                FunctionClassObj.ExecuteScalarString("", "Update Lanromex_Sales_Master Set FinalHaStatus='ReOpen',HaRemarks='" + txtAgentRemarks.Text.Trim().Replace("'", "''") + "' WHERE Master_Id=" + FunctionClassObj.StringToInt(lnk.CommandArgument));
                FunctionClassObj.ExecuteCommand("", "INSERT INTO Lanromex_Portal_Agent_Log(Agent_Name,Phone_No,Date,Master_Id,Status) VALUES ('" + Session["UserName"].ToString().Replace("'", "''") + "','" + lblPhoneNo.Text.Replace("'", "''") + "',GETDATE(),'" + lnk.CommandArgument.Replace("'", "''") + "','Reject')");
                lblMsg.Text = "Record Updated as Rejected !!";
            }
            if (lnk.Text == "Pending")
            {
                // Pending stays in the listed statuses, so the record keeps showing with a higher
                // Pending_Count.
                FunctionClassObj.ExecuteScalarString("", "Update Lanromex_Sales_Master Set FinalHaStatus='Pending',Pending_Count=ISNULL(Pending_Count,0)+1,HaRemarks='" + txtAgentRemarks.Text.Trim().Replace("'", "''") + "' WHERE Master_Id=" + FunctionClassObj.StringToInt(lnk.CommandArgument));

                FunctionClassObj.ExecuteCommand("", "INSERT INTO Lanromex_Portal_Agent_Log(Agent_Name,Phone_No,Date,Master_Id,Status) VALUES ('" + Session["UserName"].ToString().Replace("'", "''") + "','" + lblPhoneNo.Text.Replace("'", "''") + "',GETDATE(),'" + lnk.CommandArgument.Replace("'", "''") + "','Pending')");
                lblMsg.Text = "Record Updated as Pending !!";
            }
            if (lnk.Text == "Dial")
            {
                // Reads the current user's Mobile_No and Email_Id, which the messages below call
                // the extension and the campaign.
                dtTemp = FunctionClassObj.GetData("SELECT Mobile_No,Email_Id FROM PORTAL_User_Master WHERE USer_Id=" + FunctionClassObj.StringToInt(Session["UserId"].ToString()));
                if (dtTemp.Rows[0]["Mobile_No"].ToString() == "")
                {
                    lblMsg.Text = "Extention No. not Found !!";
                    return;
                }
                if (dtTemp.Rows[0]["Email_Id"].ToString() == "")
                {
                    lblMsg.Text = "Campaign not Found !!";
                    return;
                }
                // The timestamp has the form yyyyMMdd-HHmmss-ffff; dialing changes no
                // FinalHaStatus, and only the log row below records it.
                FunctionClassObj.ExecuteScalarString("", "UpdateCRMState 'Manual','" + dtTemp.Rows[0]["Mobile_No"].ToString().Replace("'", "''") + "','" + lnk.CommandArgument.Replace("'", "''") + "','" + DateTime.Now.ToString("yyyyMMdd-HHmmss-ffff") + "','" + Session["UserName"].ToString().Replace("'", "''") + "','210','" + dtTemp.Rows[0]["Email_Id"].ToString().Replace("'", "''") + "','','0','OUT' ");
                FunctionClassObj.ExecuteCommand("", "INSERT INTO Lanromex_Portal_Agent_Log(Agent_Name,Phone_No,Date,Master_Id,Status) VALUES ('" + Session["UserName"].ToString().Replace("'", "''") + "','" + lblPhoneNo.Text.Replace("'", "''") + "',GETDATE(),'" + lnk.CommandArgument.Replace("'", "''") + "','Dial')");
                
                lblMsg.Text = "Phone No Dialed !!"; 
            }
        }
    }
}
