/*
 * Lets a signed-in user search customer service responses, joined with their call log and dealer
 * records, and shows them in a grid with a score image on each row. Page_Load sends visitors
 * without a UserId in session to the login page. The search click builds a WHERE clause from the
 * filled-in form fields, runs the query, binds the result to GridView1 and keeps the same table in
 * dtTemp. Binding then raises the row handler, which reads dtTemp by row index, so dtTemp must be
 * set before DataBind runs.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.Sql;
using System.Data.SqlClient;


public partial class Service_CustomerResponse  : MyDataPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Any value under UserId counts as signed in, and only a missing one triggers the
        // redirect.
        if (Session["UserId"] == null)
        {
            Response.Redirect("~/login.aspx");
        }

    }
    protected void btnSearch_Click(object sender, EventArgs e)
    {
        try
        {

            string query = "";
            // Each clause starts with AND so it can follow the fixed Where 1=1 in any combination,
            // or none at all.
            string filter = "";
            // Dates form an inclusive range: the from-date starts at 00:00 and the to-date ends at
            // 23:59 of that day, and when only one date is given only that bound applies.
            if (txtfromDate.Text != "" && txttodate.Text != "")
            {
                filter = filter + " AND Start_Time>='" + FunctionClassObj.DateToMDY(txtfromDate.Text.Trim().Replace("'", "''")) + " 00:00' AND Start_Time<='" + FunctionClassObj.DateToMDY(txttodate.Text.Trim().Replace("'", "''")) + " 23:59'";
            }
            else if (txtfromDate.Text != "")
            {
                filter = filter + " AND Start_Time>='" + FunctionClassObj.DateToMDY(txtfromDate.Text.Trim().Replace("'", "''")) + " 00:00'";
            }
            else if (txttodate.Text != "")
            {
                filter = filter + " AND Start_Time<='" + FunctionClassObj.DateToMDY(txttodate.Text.Trim().Replace("'", "''")) + " 23:59'";
            }
            // Index 0 of each dropdown means no selection and adds no clause. The month test is
            // ANDed with any date range, so a range of Jan 1 to Dec 31 with month 3 returns only
            // March rows.
            if (ddlMOnth.SelectedIndex > 0)
            {
                filter = filter + " AND MONTH(Start_Time)=" + Convert.ToInt32(ddlMOnth.SelectedValue);
            }
            if (HA_Status.SelectedIndex > 0)
            {
                // OPEN matches rows with no ClosingDate, and any other selected value matches rows
                // that have one.
                filter += (HA_Status.SelectedValue == "OPEN") ? "AND (ClosingDate IS NULL )" : " AND (ClosingDate Is not Null)";
            }

            // The model filter compares against the item's display text, not its value.
            if (ddlmodel.SelectedIndex > 0) { filter = filter + " AND Model='" + ddlmodel.SelectedItem.ToString().Replace("'", "''") + "'"; }

            if (txtvin.Text.Trim() != "") { filter = filter + " AND Full_VIN='" + txtvin.Text.Trim().Replace("'", "''") + "'"; }

            if (txtRegistartion.Text != "") { filter = filter + " AND VehRegNumber='" + txtRegistartion.Text.Trim().Replace("'", "''") + "'"; }

            if (txtphonenumber.Text != "") { filter = filter + " And Phone_No='" + txtphonenumber.Text.Trim().Replace("'", "''") + "'"; }


            // Clears the previous message before the new search runs.
            lblMsg.Text = "";

            query = "SELECT  Process_190_master.Master_Id,Process_190_master.Phone_No,VehiclesaleDate,RO_Closed,HAOpenDate,ClosingDate,RO_Open,AlternatePhone1,AlternatePhone2,"
                 + "Fullvin,Dealer_Code,DealerName,Process_190_master.City,First_Name,Last_Name,Model,QuestionMandatory,ServiceExperience,PerformanceSA2,VehicleCollection2,FRFT,"
                 + "Disclosure,Survey,"
                 + "Happy_motoring,new_name,new_number,Finalrating,FinalTagging,DealerRemarks,StatusDealer,DOMApproval,ClosureDocument,HAAgeing,HAClosure,Verification_call,"
                 + "HARemarks,"
                 + "FinalHAStatus,Dealer_Status,VehRegNumber,RO_Number,Odometer,Address1,Address2,State1,ZIP,Email,Net_Cust_Paid,Model_Year,RO_Category,Service_Advisor_Nm,"
                 + "ServiceAdvisorNationalID,LocalID,LaborOpDescription,Process_190_master.state,Dealer_JDP,title,Remarks,Root_Cause,Root_Cause1,Root_Cause2,Root_Cause3,Root_Cause4,Language1,"
                 + "Service_Technician_National_ID,Service_Technician_Name,Next_Question,CVP_Customer,Autodeal_RegNo,Root_Cause5,CVP_2Years,Pickup_Drop,Fuel_Type,Engine_Type,"
                 + "Technician_Name1,Supervisor_Name,Repai__rework_cost,Concerned_Area,Concerned_Area1,Concerned_Area2,Problem,Problem1,Problem2,Kept,Explanation_of_work_and_charges,"
                 + "Refer,Reffreral_Name,Reffreral_Mobile,Exchange_Car,Overall_Exp_OnBooking,Promise_Delievery_Time,Service_Charge,Cleanliness,Dealer_Facility,Schedule_Next_Visit,"
                 + "Free_Vehicle_Pick,Vehicle_Pickup,Service_In_90_Minute,Free_Pick,"
                 + "Agent_Name,"
                 + "Start_Time,CallStatus,ContactPerson,Language,OtherPerson,M_NO,Call_Type,Sub_Disposition"
                 + " FROM PROCess_190_master JOIN Process_190_log on Process_190_master.master_id=Process_190_log.master_id JOIN Process_164_Master on "
                + " Process_164_master.Panda_Code_Sales=Process_190_master.Dealer_Code Where 1=1 " + filter;

            // dtTemp keeps this table for GridView1_RowDataBound, which runs during the DataBind
            // call on the next line.
            GridView1.DataSource = dtTemp = FunctionClassObj.GetData("", query);
            GridView1.DataBind();
            // An empty result still binds the grid, with no rows, and adds a message.
            if(GridView1.Rows.Count <= 0)
            {
                lblMsg.Text = "No. Record found !!";
            }
        }
        catch (Exception ex)
        {
            // Any failure while building or running the query is shown only as its message text.
            lblMsg.Text = ex.Message;
        }
    }
    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // Header, footer and other row types get no score image.
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            Image im = (Image)e.Row.FindControl("SalesImage");
            // e.Row.RowIndex indexes dtTemp, so grid rows must line up with table rows.
            // ServiceExperience values 1 to 5 pick Score1.png to Score5.png, so 3 gives
            // Score3.png, and any other value, including a null that reads as an empty string,
            // leaves ImageUrl empty.
            im.ImageUrl = (dtTemp.Rows[e.Row.RowIndex]["ServiceExperience"].ToString() == "1") ? "../images/Score1.png" :
                  (dtTemp.Rows[e.Row.RowIndex]["ServiceExperience"].ToString() == "2") ? "../images/Score2.png" :
                         (dtTemp.Rows[e.Row.RowIndex]["ServiceExperience"].ToString() == "3") ? "../images/Score3.png" :
                               (dtTemp.Rows[e.Row.RowIndex]["ServiceExperience"].ToString() == "4") ? "../images/Score4.png" :
                                     (dtTemp.Rows[e.Row.RowIndex]["ServiceExperience"].ToString() == "5") ? "../images/Score5.png" : "";
        }
    }
}
