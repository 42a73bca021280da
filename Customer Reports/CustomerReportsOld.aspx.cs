/*
 * Builds a filtered report of sales records and lets the user approve or reject each row.
 * Page_Load fills the dealer list according to the session's user type. Both buttons call GetData,
 * which builds a condition string and passes it to a stored procedure, then either binds the
 * result to GridView1 or renders it in a new grid for an Excel export. Row buttons update one
 * record's FinalHaStatus and remarks.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Sample.Web.UI.Compatibility;
public partial class Customer_Reports_CustomerReports : MyDataPage
{
    /// <summary>
    /// The empty override skips ASP.NET's check that controls render inside a server form, so a
    /// grid created in code can be rendered for the export.
    /// </summary>
    public override void VerifyRenderingInServerForm(Control control)
    {
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Redirect with its default arguments ends the request, so the code below runs only when
        // UserId is set.
        if (Session["UserId"] == null)
            Response.Redirect("~/login.aspx");
        if (!IsPostBack)
        {
            if (Session["UserType"].ToString() == "ADMIN" || Session["UserType"].ToString()=="DEALER")
            {
                // Dealers see only their own code and cannot change it; admins keep the list open.
                FunctionClassObj.BindDropDown(ref Dealers, "", "select distinct Panda_Code_Sales,Panda_Code_Sales from Lanromex_Dealer_Master ORDER BY 1");
                if (Session["UserType"].ToString() == "DEALER")
                {
                    FunctionClassObj.SelectValue(ref Dealers, Session["UserName"].ToString());
                    Dealers.Enabled = false;
                }
            }
            else if (Session["UserType"].ToString() == "AREA MANAGER")
            {
                // Area managers see only the codes listed in the AreaDealers session value.
                FunctionClassObj.BindDropDown(ref Dealers, "", "select distinct Panda_Code_Sales,Panda_Code_Sales from Lanromex_Dealer_Master WHERE Panda_Code_Sales IN(" + Session["AreaDealers"].ToString() + ") ORDER BY 1");
            }
        }
        // This runs on every request, postbacks included.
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
    /// sType "Show" binds GridView1; any other value exports.
    /// </summary>
    void GetData(string sType)
    {
        string sProc = "";
        string sCondition = "";

        if (From_Date.Text != "" && To_Date.Text != "")
        {
            sCondition += " AND Start_Time>=''" + FunctionClassObj.DateToMDY(From_Date.Text.Trim().Replace("'", "''''")) + "'' AND Start_Time<=''" + FunctionClassObj.DateToMDY(To_Date.Text.Trim().Replace("'", "''''")) + "''";
        }
        else if (From_Date.Text != "")
        {
            sCondition += " AND Start_Time>=''" + FunctionClassObj.DateToMDY(From_Date.Text.Trim().Replace("'", "''''")) + "''";
        }
        else if (To_Date.Text != "")
        {
            sCondition += " AND Start_Time<=''" + FunctionClassObj.DateToMDY(To_Date.Text.Trim().Replace("'", "''''")) + "''";
        }

        // Index 0 is skipped as the no-filter entry; picking month 3 adds " AND
        // MONTH(Start_Time)=3".
        if (ddlMOnth.SelectedIndex > 0)
        {
            sCondition += " AND MONTH(Start_Time)=" + FunctionClassObj.StringToInt(ddlMOnth.SelectedValue);
        }
        if (Region.SelectedIndex > 0)
        {
            sCondition += " AND Region=''" + Region.SelectedValue.Replace("'", "''''") + "''";
        }
        // An explicit dealer choice takes priority over the area list.
        if (Dealers.SelectedIndex > 0)
        {
            sCondition += " AND Panda_Code_Sales=''" + Dealers.SelectedValue.Replace("'", "''''") + "''";
        }
        else if (Convert.ToString(Session["AreaDealers"]) != "")
        {
            sCondition += " AND Panda_Code_Sales IN(" + Session["AreaDealers"].ToString().Replace("'", "''") + ")";
        }
        

        if (VIN.Text.Trim() != "")
            sCondition += " AND Full_VIN=''" + VIN.Text.Trim().Replace("'", "''''") + "''";

        // These fixed filters apply to every search and limit rows to those awaiting this
        // validation step.
        sCondition += " AND CallStatus IN(''Validated'',''NI Validated'') AND (Sales_Experience IN(''1'',''2'') OR manual_Tagging=''Yes'') AND STATUSDEALER=''Close To Dissatisfaction'' AND  FinalHaStatus=''Due For Validation''";
        sProc= " EXEC GetDataFromLanromexSalesMaster '','" + sCondition + "'";

        if (sType == "Show")
        {
            lblMsg.Text = "";
            GridView1.Columns[1].Visible = true;
            GridView1.DataSource = dtTemp = FunctionClassObj.GetData("", sProc);
            GridView1.DataBind();

            if (GridView1.Rows.Count <= 0)
            {
                lblMsg.Text = "Records Not Found !!";
                return;
            }
        }
        else
        {
            // A separate grid is used so the on-screen GridView1 and its columns stay unchanged.
            GridView gridView = new GridView();
            gridView.DataSource = FunctionClassObj.GetData("", sProc);
            gridView.DataBind();
            ExportData(gridView, "Data.xls", "Excel");
        }
    }

    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
    }
    /// <summary>
    /// ToolTip carries the grid row index, used to find that row's remarks box, and CommandArgument
    /// carries Master_Id.
    /// </summary>
    protected void lnkMasterId_Click(object sender, EventArgs e)
    {
        Button lb = (Button)sender;
        TextBox txt = (TextBox)GridView1.Rows[FunctionClassObj.StringToInt(lb.ToolTip)].FindControl("HaRemarks");

        if (lb != null)
        {
            if (lb.Text == "Approve")
            {
                // Approve sets status CLPostVal; the reject branch below sets ReOpen.
                FunctionClassObj.ExecuteScalarString("", "Update Lanromex_Sales_Master Set FinalHaStatus='CLPostVal',HaRemarks='" + txt.Text.Trim().Replace("'", "''") + "' WHERE Master_Id=" + FunctionClassObj.StringToInt(lb.CommandArgument));
                lblMsg.Text = "Record Updated as Approved!!";

            }
            if (lb.Text == "Reject")
            {
                FunctionClassObj.ExecuteScalarString("", "Update Lanromex_Sales_Master Set FinalHaStatus='ReOpen',HaRemarks='" + txt.Text.Trim().Replace("'", "''") + "' WHERE Master_Id=" + FunctionClassObj.StringToInt(lb.CommandArgument));
                lblMsg.Text = "Record Updated as Rejected !!";
            }
        }
    }
}
