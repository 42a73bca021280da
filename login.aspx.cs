/*
 * Signs a user in from a form with a name, a password and a privacy checkbox. On the login click
 * it requires the checkbox, looks up an enabled user by name and compares the stored password with
 * the typed one. On a match it fills session values, issues the forms-authentication ticket and
 * redirects. Later pages can read the session keys UserId, UserName, UserType and AreaDealers,
 * where AreaDealers is a quoted, comma-separated dealer code list chosen by user type. Any
 * exception is caught and its message shown in the ShowError panel.
 */
using System;
using System.Linq;
using System.Data;
public class login : MyDataPage, System.Web.SessionState.IRequiresSessionState
{
    protected System.Web.UI.HtmlControls.HtmlLink Link1;
    protected System.Web.UI.HtmlControls.HtmlLink Link2;
    protected System.Web.UI.ScriptManager ScriptManager1;
    protected System.Web.UI.WebControls.Label LblCompanyName;
    protected System.Web.UI.WebControls.TextBox UserName;
    protected Sample.Web.UI.Compatibility.RequiredFieldValidator RequiredFieldAdminUserName;
    protected AjaxControlToolkit.ValidatorCalloutExtender RequiredFieldAdminUserName_ValidatorCalloutExtender;
    protected System.Web.UI.WebControls.TextBox Password;
    protected Sample.Web.UI.Compatibility.RequiredFieldValidator RequiredFieldAdminPassword;
    protected AjaxControlToolkit.ValidatorCalloutExtender RequiredFieldAdminPassword_ValidatorCalloutExtender;
    protected System.Web.UI.WebControls.CheckBox chkprivacy;
    protected System.Web.UI.WebControls.Button Login;
    protected System.Web.UI.WebControls.Label lblMessage1;
    protected System.Web.UI.WebControls.Label ErrorMessage;
    protected System.Web.UI.HtmlControls.HtmlGenericControl ShowError;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Making Login the form's default button means pressing Enter in either text box submits
        // through AdminLogin_Click.
        Page.Form.DefaultButton = Login.UniqueID;
        UserName.Focus();
    }
    protected void AdminLogin_Click(object sender, EventArgs e)
    {
        try
        {
            if (!chkprivacy.Checked)
            {
                DisplayMessage("Please  read Privacy & Disclaimer !!");
                chkprivacy.Focus();
                return;
            }

            // Single quotes are stripped from the user name before it goes into the query. The
            // password column is decrypted in SQL and returned under the alias Password for the
            // comparison below.
            dtTemp = FunctionClassObj.GetData("SELECT User_Id,CONVERT(Varchar(30),DECRYPTBYPASSPHRASE('PASSPHRASE_PLACEHOLDER',User_Pwd)) Password,USER_TYPE,USER_ZONE,Department,Dealer_Name FROM PORTAL_User_Master WHERE Disabled_User = 0 AND User_Name = '" + UserName.Text.Trim().Replace("'", "") + "'");
            if (dtTemp.Rows.Count > 0)
            {
                // The comparison is exact and case-sensitive, and the typed password is not
                // trimmed, unlike the user name.
                if (dtTemp.Rows[0]["Password"].ToString() != Password.Text)
                {
                    DisplayMessage("Invalid User Name or Password !!");
                    return;
                }

                Session["UserId"] = dtTemp.Rows[0]["User_Id"].ToString();

                AddUserLog("LOGIN");

                Session["UserName"] = dtTemp.Rows[0]["Dealer_Name"].ToString();
                Session["UserType"] = dtTemp.Rows[0]["User_Type"].ToString();

                // User types are matched exactly, so any other spelling falls through to the final
                // else and gets an empty AreaDealers.
                if (dtTemp.Rows[0]["User_Type"].ToString() == "DOM")
                {
                    // Here quotes in the name are doubled instead of stripped, so a name
                    // containing a quote is matched differently than in the user lookup.
                    dtMain = FunctionClassObj.GetData("", "SELECT  PANDA_CODE_SALES Dealer_Code,Region ZONE FROM FORD_DEALER_MASTER WHERE LMC_CONTACT_NAME='" + UserName.Text.Trim().Replace("'", "''") + "'");
                    if (dtMain.Rows.Count > 0)
                    {
                        // Aggregate joins the codes with "','" and the outer quotes complete the
                        // list, so codes A1 and B2 become 'A1','B2'. Aggregate without a seed
                        // throws on an empty sequence, which the row count check prevents.
                        Session["AreaDealers"] = "'" + dtMain.AsEnumerable().Select(row => row["Dealer_Code"].ToString()).Aggregate((s1, s2) => s1 + "','" + s2) + "'";

                    }
                    else
                    {
                        Session["AreaDealers"] = "";
                    }
                }
                else if (dtTemp.Rows[0]["User_Type"].ToString() == "DEALER")
                {
                    // A dealer's own user name is used as its single dealer code, quoted the same
                    // way.
                    Session["AreaDealers"] = "'" + UserName.Text.Trim().Replace("'", "") + "'";
                }
                else if (dtTemp.Rows[0]["User_Type"].ToString() == "DEALER PRINCIPAL")
                {
                    dtMain = FunctionClassObj.GetData("", "SELECT PANDA_CODE_SALES Dealer_Code,Region ZONE FROM FORD_DEALER_MASTER WHERE Dealer_Principal='" + UserName.Text.Trim().Replace("'", "''") + "'");
                    if (dtMain.Rows.Count > 0)
                    {
                        Session["AreaDealers"] = "'" + dtMain.AsEnumerable().Select(row => row["Dealer_Code"].ToString()).Aggregate((s1, s2) => s1 + "','" + s2) + "'";

                    }
                    else
                    {
                        Session["AreaDealers"] = "";
                    }
                }
                else
                {
                    Session["AreaDealers"] = "";
                }

                // The ticket is non-persistent, and its name is the dealer name with quotes
                // stripped, not the login name.
                System.Web.Security.FormsAuthentication.RedirectFromLoginPage(Session["UserName"].ToString().Trim().Replace("'", ""), false);

                if (Session["UserType"].ToString() == "AGENT")
                {
                    // Passing false keeps Redirect from ending the response with a
                    // ThreadAbortException, which the catch below would otherwise show as an
                    // error.
                    Response.Redirect("~/Customer Reports/AgentApproval.aspx", false);
                }
                else
                {
                    Response.Redirect("ServiceandSales.aspx", false);
                }
            }
            else
            {
                DisplayMessage("Invalid User Name or Password !!");
            }
        }
        catch (Exception ex)
        {
            ShowError.Visible = true;
            ErrorMessage.Text = "Error : " + ex.Message;
        }
    }
    /// <summary>
    /// Shows the message in the same panel and label that the catch block uses for exceptions.
    /// </summary>
    protected void DisplayMessage(string msg)
    {
        ShowError.Visible = true;
        ErrorMessage.Text = msg;
    }
}
