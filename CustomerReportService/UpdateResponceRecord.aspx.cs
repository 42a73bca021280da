/*
 * Shows one customer record from Process_190_master, chosen by the MasterId query value, and saves
 * the dealer's root causes, remarks, closure date, closure document and disposition back to it.
 * The first request fills the read-only labels and the first root-cause list. Choosing an entry in
 * one root-cause list refills the next, so the three lists cascade. On update, an entered closure
 * date must lie within a day of the current time. For CVP customers, four specific first-level
 * root causes also move the customer's campaign mapping row to another campaign for a fresh call.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class CustomerReportService_UpdateResponceRecord : MyDataPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // MasterId is checked on every request, postbacks included, but only the first request
            // binds and loads; later requests rely on view state to keep the labels and list
            // items.
            if (Request.QueryString["MasterId"] != null && Request.QueryString["MasterId"].ToString() != "")
            {
                if (!IsPostBack)
                {
                    FunctionClassObj.BindDropDown(ref RootCause1, "", "SELECT Distinct RootCause1,RootCause1 FROM Ford_Service_Root_Cause ORDER BY 1");
                    DisplayData();
                }
            }
            else
            {
                lblMsg.Text = "Master Id not Found !!";
            }
        }

        void DisplayData()
        {
            // The key goes through StringToInt before concatenation, so the WHERE clause gets a
            // number; the named columns are followed by *, and only the first returned row is
            // shown.
            dtTemp = FunctionClassObj.GetData("", "SELECT First_Name +' '+ Last_Name Name,Fullvin,model,CVP_Customer,Phone_No,Remarks,ServiceExperience,PerformanceSA2,VehicleCollection2,FRFT,''POSTValidation ,HARemarks,RO_Closed,HAOpenDate,Service_Advisor_Nm,new_name,new_number,* FROM Process_190_master WHERE Master_Id=" + FunctionClassObj.StringToInt(Request.QueryString["MasterId"].ToString()));
            if (dtTemp.Rows.Count > 0)
            {
                lblName.Text = dtTemp.Rows[0]["Name"].ToString();
                lblVIN.Text = dtTemp.Rows[0]["Fullvin"].ToString();
                lblModel.Text = dtTemp.Rows[0]["model"].ToString();
                lblPhoneNo.Text = dtTemp.Rows[0]["Phone_No"].ToString();
                lblRemarks.Text = dtTemp.Rows[0]["Remarks"].ToString();
                lblServiceExp.Text = dtTemp.Rows[0]["ServiceExperience"].ToString();
                lblPerformanceSA.Text = dtTemp.Rows[0]["PerformanceSA2"].ToString();
                lblVehicleCollection.Text = dtTemp.Rows[0]["VehicleCollection2"].ToString();
                lblFIRFT.Text = dtTemp.Rows[0]["FRFT"].ToString();
                lblPostValidation.Text = dtTemp.Rows[0]["POSTValidation"].ToString();
                lblROCloseDate.Text = FunctionClassObj.DateToMDYDate(dtTemp.Rows[0]["RO_Closed"].ToString());
                HAOpenDate.Text = FunctionClassObj.DateToMDYDate(dtTemp.Rows[0]["HAOpenDate"].ToString());
                lblConsultant.Text = dtTemp.Rows[0]["Service_Advisor_Nm"].ToString();
                lblHaRemarks.Text = dtTemp.Rows[0]["HARemarks"].ToString();
                lblNewName.Text = dtTemp.Rows[0]["new_name"].ToString();
                lblNewNumber.Text = dtTemp.Rows[0]["new_number"].ToString();
                lblCVP_Customer.Text = dtTemp.Rows[0]["CVP_Customer"].ToString();
            }
            else
            {
                lblMsg.Text = "Master Id not Found !!";
            }
        }


        protected void RootCause1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only second-level causes that belong to the chosen first-level cause are listed;
            // single quotes are doubled so the value stays inside the SQL string literal.
            FunctionClassObj.BindDropDown(ref RootCause2, "", "SELECT Distinct RootCause2,RootCause2 FROM Ford_Service_Root_Cause WHERE RootCause1='" + RootCause1.SelectedValue.Replace("'", "''") + "' ORDER BY 1");
        }

        protected void RootCause2_SelectedIndexChanged(object sender, EventArgs e)
        {
            FunctionClassObj.BindDropDown(ref RootCause3, "", "SELECT Distinct RootCause3,RootCause3 FROM Ford_Service_Root_Cause WHERE RootCause2='" + RootCause2.SelectedValue.Replace("'", "''") + "' ORDER BY 1");
        }

        protected void btnUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                 
                // Without a MasterId in the query string this ToString call throws, and the catch
                // below shows that message.
                if (FunctionClassObj.StringToInt(Request.QueryString["MasterId"].ToString()) > 0)
                {
                    // date validation
                    if (ClosureDate.Text != "")
                    {
                        // The window is the current time plus or minus one day: at noon on the
                        // 10th, anything from noon on the 9th to noon on the 11th passes. If the
                        // converted value has no time of day, a date of the 9th is midnight and
                        // fails.
                        if (Convert.ToDateTime(FunctionClassObj.DateToMDYDate(ClosureDate.Text)) < DateTime.Now.AddDays(-1) || Convert.ToDateTime(FunctionClassObj.DateToMDYDate(ClosureDate.Text)) > DateTime.Now.AddDays(1))
                        {
                            lblMsg.Text = "date can't be less than one day!";
                            ClosureDate.Focus();
                            return;
                        }
                    }
                    // date validation end
                    FunctionClassObj.ExecuteScalarString("", "UPDATE Process_190_Master SET Root_Cause='" + RootCause1.SelectedValue.Replace("'", "''") + "',Root_Cause1='" + RootCause2.SelectedValue.Replace("'", "''") + "',Root_Cause2='" + RootCause3.SelectedValue.Replace("'", "''") + "',DealerRemarks='" + txtDealerRemarks.Text.Trim().Replace("'", "''") + "',ClosingDate=" + FunctionClassObj.ConvertMdyWithNull(ClosureDate.Text.Trim().Replace("'", "''")) + ",ClosureDocument='" + ClosureDocument.Text.Trim().Replace("'", "''") + "',StatusDealer='" + ddlDisposition.SelectedValue.Replace("'", "''") + "' Where Master_ID=" + FunctionClassObj.StringToInt(Request.QueryString["MasterId"].ToString()));
                      
                    // lblCVP_Customer was filled by DisplayData on the first request and keeps its
                    // text across postbacks, so this reads that stored value rather than querying
                    // again.
                    if (lblCVP_Customer.Text.ToUpper() == "YES")
                    {
                        // These are exact, case-sensitive comparisons with the list values,
                        // including the double space in the second one.
                        if (RootCause1.SelectedValue == "Fairness of Charges" || RootCause1.SelectedValue == "Poor Quality of  Repair" || RootCause1.SelectedValue == "Poor Quality of Washing/ Vehicle Cleanliness" || RootCause1.SelectedValue == "Poor Support from Sales Team")
                        {
                            FunctionClassObj.ExecuteScalarString("", "UPDATE Campaign_190_Mappign SET Campaign_Id=135,Dialed=0,Call_Again_Time=GETDATE(),Call_Again_Type='Dealer Closure' WHERE Customer_Id=" + FunctionClassObj.StringToInt(Request.QueryString["MasterId"].ToString()));
                        }
                    }

                    lblMsg.Text = "Record updated Sucessfully !";
                    
                }
                else
                {
                    lblMsg.Text = "Master Id Not Found !";
                }
            }
            catch (Exception ex)
            {
                // The master update may already have run when a later step throws, so an error
                // shown here does not mean nothing was saved.
                lblMsg.Text = ex.Message;
            }
        }
}
