/*
 * Shows one sales record with its call log and lets a dealer save root causes, remarks, a
 * disposition and a closure date for it. On first load, GetData fills the read-only labels and the
 * history grid, and the calendar window and first root-cause list are set. Picking a root cause
 * fills the next list, up to three levels. btnUpdate_Click checks the closure date, writes the
 * dealer fields to the master row, adds a dealer entry to the log, then calls GetData again. The
 * record is chosen by the MasterId query-string value on every request.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

public class Customer_Reports_UpdateRecord : MyDataPage
{
    /// <summary>
    /// Read-only labels filled from the record's earliest validated log join in GetData.
    /// </summary>
    protected Label lblName;
    protected Label lblSalesExp;
    protected Label lblReasonable_Time;
    protected Label lblHaRemarks;
    protected Label lblVIN;
    protected Label lblDeliveryDate;
    protected Label lblDelivery_Timeline;
    protected Label lblModel;
    protected Label lblKnowledge;
    protected Label lblClean_Condtion;
    protected Label lblPhoneNo;
    protected Label lblOverallDelivery;
    protected Label lblComitment;
    protected Label lblRemarks;
    protected Label lblPromised;
    protected Label lblLoan_Taken;
    protected Label lblPayment_Experience;
    protected Label lblFinalHAStatus;
    protected Label lblHAOpenDate;
    protected Sample.Web.UI.Compatibility.RequiredFieldValidator RequiredFieldValidator6;
    protected AjaxControlToolkit.ValidatorCalloutExtender RequiredFieldValidator6_ValidatorCalloutExtender;
    /// <summary>
    /// Three cascading lists: RootCause2 and RootCause3 are refilled by the change handlers of the
    /// list above them.
    /// </summary>
    protected DropDownList RootCause1;
    protected Sample.Web.UI.Compatibility.RequiredFieldValidator RequiredFieldValidator5;
    protected AjaxControlToolkit.ValidatorCalloutExtender RequiredFieldValidator5_ValidatorCalloutExtender;
    protected DropDownList RootCause2;
    protected Sample.Web.UI.Compatibility.RequiredFieldValidator RequiredFieldValidator4;
    protected AjaxControlToolkit.ValidatorCalloutExtender RequiredFieldValidator4_ValidatorCalloutExtender;
    protected DropDownList RootCause3;
    protected Sample.Web.UI.Compatibility.RequiredFieldValidator RequiredFieldValidator3;
    protected AjaxControlToolkit.ValidatorCalloutExtender RequiredFieldValidator3_ValidatorCalloutExtender;
    protected DropDownList ClosureDocument;
    protected TextBox txtDesc;
    protected Sample.Web.UI.Compatibility.RequiredFieldValidator RequiredFieldValidator7;
    protected AjaxControlToolkit.ValidatorCalloutExtender RequiredFieldValidator7_ValidatorCalloutExtender;
    protected TextBox txtDealerRemarks;
    protected Sample.Web.UI.Compatibility.RequiredFieldValidator RequiredFieldValidator2;
    protected AjaxControlToolkit.ValidatorCalloutExtender RequiredFieldValidator2_ValidatorCalloutExtender;
    protected DropDownList ddlDisposition;
    protected Sample.Web.UI.Compatibility.RequiredFieldValidator RequiredFieldValidator8;
    protected AjaxControlToolkit.ValidatorCalloutExtender RequiredFieldValidator8_ValidatorCalloutExtender;
    /// <summary>
    /// Closure date text, bounded on first load by the calendar extender and checked again on the
    /// server in btnUpdate_Click.
    /// </summary>
    protected TextBox ClosureDate;
    protected AjaxControlToolkit.CalendarExtender ClosureDate_CalendarExtender;
    protected Button btnUpdate;
    protected Label lblMsg;
    /// <summary>
    /// Shows the full log history for the record, newest first.
    /// </summary>
    protected GridView GridView1;
    /// <summary>
    /// This label and lblSrNo hold the newest log row's campaign and serial number, which
    /// btnUpdate_Click copies into the new log entry.
    /// </summary>
    protected Label lblCampaign_Id;
    protected Label lblSrNo;
    protected UpdatePanel UpdatePanel1;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            GetData();
            // Allows picking from one day before to one day after the first page load, matching
            // the server-side range check.
            ClosureDate_CalendarExtender.StartDate = DateTime.Now.AddDays(-1);
            ClosureDate_CalendarExtender.EndDate = DateTime.Now.AddDays(1);
            // Only the top level is bound here, because the lower levels depend on what the user
            // picks.
            FunctionClassObj.BindDropDown(ref RootCause1, "", "SELECT DISTINCT Root_Cause,Root_Cause from ford_root_cause_master ORDER BY 1"); //set root cause list data
        }
    }
    private void GetData()  //method to get the Ford Sales Master data
    {
        // TOP 1 with ascending Start_Time takes the earliest log row whose CallStatus is one of
        // the two validated values; if none match, the labels keep whatever text they had.
        dtTemp = FunctionClassObj.GetData("", "select TOP 1 Ford_Sales_Master.Phone_NO,M_Fname,M_Lname,Sales_Experience,CONVERT(VARCHAR,Delivery_Date,103) Delivery_Date,Reasonable_Time,Knowledge,Overall_Delivery,Promised,Delivery_Timeline,Clean_Condtion,Comitment,Payment_Experience,Loan_Taken,CONVERT(VARCHAR,HAOpenDate,103)HAOpenDate,FinalHAStatus,Remarks,HARemarks,Full_VIN,Model  from Ford_Sales_Master JOIN Ford_Sales_Log ON Ford_Sales_Master.Master_Id=Ford_Sales_Log.Master_Id where CallStatus IN('Validated','Ni Validated') AND Ford_Sales_Log.Master_Id=" + FunctionClassObj.StringToInt(Request.QueryString["MasterId"].ToString()) + " ORDER BY Start_Time ");
        if (dtTemp.Rows.Count > 0)
        {
            lblName.Text = dtTemp.Rows[0]["M_FNAME"].ToString() + " " + dtTemp.Rows[0]["M_Lname"].ToString();
            lblSalesExp.Text = dtTemp.Rows[0]["Sales_Experience"].ToString();
            lblDeliveryDate.Text = dtTemp.Rows[0]["Delivery_Date"].ToString();
            lblReasonable_Time.Text = dtTemp.Rows[0]["Reasonable_Time"].ToString();
            lblKnowledge.Text = dtTemp.Rows[0]["Knowledge"].ToString();
            lblOverallDelivery.Text = dtTemp.Rows[0]["Overall_Delivery"].ToString();
            lblPromised.Text = dtTemp.Rows[0]["Promised"].ToString();
            lblDelivery_Timeline.Text = dtTemp.Rows[0]["Delivery_Timeline"].ToString();
            lblClean_Condtion.Text = dtTemp.Rows[0]["Clean_Condtion"].ToString();
            lblComitment.Text = dtTemp.Rows[0]["Comitment"].ToString();
            lblPayment_Experience.Text = dtTemp.Rows[0]["Payment_Experience"].ToString();
            lblLoan_Taken.Text = dtTemp.Rows[0]["Loan_Taken"].ToString();
            lblHAOpenDate.Text = dtTemp.Rows[0]["HAOpenDate"].ToString();
            lblFinalHAStatus.Text = dtTemp.Rows[0]["FinalHAStatus"].ToString();
            lblRemarks.Text = dtTemp.Rows[0]["Remarks"].ToString();
            lblHaRemarks.Text = dtTemp.Rows[0]["HARemarks"].ToString();
            lblVIN.Text = dtTemp.Rows[0]["Full_Vin"].ToString();
            lblModel.Text = dtTemp.Rows[0]["Model"].ToString();
            lblPhoneNo.Text = dtTemp.Rows[0]["Phone_No"].ToString();
        }
        // Row_Number uses the same descending order as the query, so Sr. No. 1 is the newest
        // entry.
        dtTemp = FunctionClassObj.GetData("", "SELECT Row_Number() OVER( ORDER BY Start_time desc) [Sr. No.],CONVERT(VARCHAR,Start_Time,103)+' '+CONVERT(VARCHAR,Start_Time,108) [Start Time],REMARKS,Description,CallStatus Disposition,Agent_Name DisposeBy,Campaign_ID,SrNo FROM Ford_Sales_Log WHERE Master_Id=" + FunctionClassObj.StringToInt(Request.QueryString["MasterId"].ToString()) + " ORDER BY START_TIME desc");
        if (dtTemp.Rows.Count > 0)
        {
            // Row 0 is the newest log entry, so the values the next update reuses come from the
            // latest call.
            lblCampaign_Id.Text = dtTemp.Rows[0]["Campaign_ID"].ToString();
            lblSrNo.Text = dtTemp.Rows[0]["SrNo"].ToString();
        }
        // The two columns are dropped after being read so the grid does not show them; the labels
        // still carry them.
        dtTemp.Columns.Remove("Campaign_ID");
        dtTemp.Columns.Remove("SrNo");
        GridView1.DataSource = dtTemp;
        GridView1.DataBind();
    }
    protected void btnUpdate_Click(object sender, EventArgs e)
    {
        try
        {
            // Update proceeds only when the converted id is above zero.
            if (FunctionClassObj.StringToInt(Request.QueryString["MasterId"].ToString()) > 0) //check string
            {
                // The check only runs when a date is entered; an empty box skips it and the update
                // goes ahead. A date-only value parses as midnight, so at 10:00 today a date of
                // yesterday falls before yesterday 10:00 and is rejected, while today's date is
                // accepted.
                if (ClosureDate.Text != "" && (Convert.ToDateTime(FunctionClassObj.DateToMDYDate(ClosureDate.Text)) < DateTime.Now.AddDays(-1) || Convert.ToDateTime(FunctionClassObj.DateToMDYDate(ClosureDate.Text)) > DateTime.Now.AddDays(1)))//check closure date
                {
                    lblMsg.Text = "date can't be less than one day!";
                    ClosureDate.Focus();
                }
                else
                {
                    // Single quotes in each value are doubled so the text stays inside its SQL
                    // string literal. For a DropDownList, ClosureDocument.Text returns the
                    // selected value.
                    FunctionClassObj.ExecuteScalarString("", "UPDATE FORD_SALES_MASTER SET Root_Cause='" + RootCause1.SelectedValue.Replace("'", "''") + "',Root_Cause1='" + RootCause2.SelectedValue.Replace("'", "''") + "',Root_Cause2='" + RootCause3.SelectedValue.Replace("'", "''") + "',DealerRemarks='" + txtDealerRemarks.Text.Trim().Replace("'", "''") + "',ClosingDate=" + FunctionClassObj.ConvertMdyWithNull(ClosureDate.Text.Trim().Replace("'", "''")) + ",ClosureDocument='" + ClosureDocument.Text.Trim().Replace("'", "''") + "',StatusDealer='" + ddlDisposition.SelectedValue.Replace("'", "''") + "' Where Master_ID=" + FunctionClassObj.StringToInt(Request.QueryString["MasterId"].ToString()));
                    // Logs the dealer action with both times set to the server's current time,
                    // reusing the campaign and serial number from the labels. The master update
                    // and this insert are separate calls, so an exception here leaves the update
                    // in place, and the catch below shows its message.
                    FunctionClassObj.ExecuteScalarString("", "INSERT INTO FORD_SALES_LOG (Master_Id,Remarks,CallStatus,Start_time,End_Time,CallType,Campaign_ID,SrNo,Description) values(" + FunctionClassObj.StringToInt(Request.QueryString["MasterId"].ToString()) + ",'" + txtDealerRemarks.Text.Trim().Replace("'", "''") + "','" + ddlDisposition.SelectedValue.Replace("'", "''") + "',GETDATE(),GETDATE(),'DEALER'," + FunctionClassObj.StringToInt(lblCampaign_Id.Text) + "," + FunctionClassObj.StringToInt(lblSrNo.Text) + ",'" + txtDesc.Text.Trim().Replace("'", "''") + "')");
                    lblMsg.Text = "Record updated Sucessfully !";
                    // Reloads the labels and grid so the new log entry appears at the top.
                    GetData();
                }
            }
            else
            {
                lblMsg.Text = "Master Id Not Found !";
            }

        }
        catch (Exception ex)
        {
            // Any failure, including a missing MasterId or an unparseable date, ends up shown as
            // the exception message.
            lblMsg.Text = ex.Message;
        }
    }
    private void ClearData()
    {
        // Empties the three text inputs.
        txtDealerRemarks.Text = txtDesc.Text = ClosureDate.Text = "";
        // Index -1 clears the selection in every list.
        RootCause1.SelectedIndex = RootCause2.SelectedIndex = RootCause3.SelectedIndex = ddlDisposition.SelectedIndex=ClosureDocument.SelectedIndex= -1;
    }
    protected void RootCause1_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Fills the second level with the distinct Root_Cause1 values under the chosen first-level
        // cause.
        FunctionClassObj.BindDropDown(ref RootCause2, "", "SELECT DISTINCT Root_Cause1,Root_Cause1 from ford_root_cause_master WHERE Root_Cause='" + RootCause1.SelectedValue.Replace("'", "''") + "' ORDER BY 1");
    }
    protected void RootCause2_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Fills the third level from the second-level choice alone, in the same way as the handler
        // above.
        FunctionClassObj.BindDropDown(ref RootCause3, "", "SELECT DISTINCT Root_Cause2,Root_Cause2 from ford_root_cause_master WHERE Root_Cause1='" + RootCause2.SelectedValue.Replace("'", "''") + "' ORDER BY 1");
    }
}
