/*
 * Builds a service summary report page whose filter dropdowns are filled on first load and whose
 * results come from the stored procedure sp_ServiceSummaryReport. Choosing a summary type in
 * ddlregion shows or hides filter panels and resets every filter to its first item. The search
 * button and grid paging both run BindData, which turns the chosen filters into a SQL condition
 * fragment and binds the returned table to GridView1. Filters left on their first item add nothing
 * to the condition, but the year is always added.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

public partial class ServiceSummaryReport_ServiceSummaryReport : MyDataPage
{
    /// <summary>
    /// Holds the last result table; each request creates a new page instance, so this is empty
    /// until BindData runs in that request.
    /// </summary>
    DataTable dtdata = new DataTable();
    protected void Page_Load(object sender, EventArgs e)
    {
        // Dropdowns are filled only on the first request, so that selections survive postbacks.
        if (IsPostBack == false)
        {
            BindYear(ref ddlYear);
            FunctionClassObj.SelectDropDown(ref ddlYear, System.DateTime.Now.ToString("yyyy"));
            FunctionClassObj.BindDropDown(ref ddlrsm, "", "select distinct Rsm_name,Rsm_name from process_258_master");
            FunctionClassObj.BindDropDown(ref ddldealercode, "", "select distinct dealer_code,dealer_code from process_258_master");
            FunctionClassObj.BindDropDown(ref ddlcity, "", "select distinct city,city from process_190_master");
            FunctionClassObj.BindDropDown(ref ddllblname, "", "select Supervisor_Name,Supervisor_Name from process_190_master");
            visible();
        }
    }
    /// <summary>
    /// Sets the default layout: every filter panel is shown except City.
    /// </summary>
    private void visible()
    {
        RSM.Visible = true;
        DealerCode.Visible = true;
        employeetype.Visible = true;
        name.Visible = true;
        City.Visible = false;
        year.Visible = true;
        period.Visible = true;
        Zone.Visible = true;
    }
    /// <summary>
    /// Adds 2015 first and then each later year up to the current one, so index 0 is always 2015.
    /// With a current year of 2018 the items are 2015, 2016, 2017 and 2018; before 2015 only 2015
    /// is added.
    /// </summary>
    public void BindYear(ref DropDownList ddl)
    {
        Int32 startYear = 2015;
        Int32 i = startYear;
        int lastyear = Convert.ToInt32(System.DateTime.Now.ToString("yyyy"));
        ddl.Items.Add(startYear.ToString());
        for(i = startYear; i <lastyear; i++)
        {
            ddl.Items.Add((i+1).ToString());
        }
   }

    protected void ddlregion_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Restores the default layout first, so each branch only needs to hide the panels its
        // summary type does not use.
        visible();
        if (ddlregion.Text == "Dealer Summary")
        {
            employeetype.Visible = false;
            name.Visible = false;
            ddlemployeetype.SelectedIndex = 0;
            ddllblname.SelectedIndex = 0;
            SelectedIndex();
        }
        else if (ddlregion.Text == "City Summary")
        {
            RSM.Visible = false;
            DealerCode.Visible = false;
            employeetype.Visible = false;
            name.Visible = false;
            City.Visible = true;

            SelectedIndex();
        }
        else if (ddlregion.Text == "Zone Summary")
        {
            RSM.Visible = false;
            DealerCode.Visible = false;
            employeetype.Visible = false;
            name.Visible = false;
            SelectedIndex();

        }
        else if (ddlregion.Text == "RSM Summary")
        {
            DealerCode.Visible = false;
            employeetype.Visible = false;
            name.Visible = false;
            SelectedIndex();

        }
        else if (ddlregion.Text == "Employee Summary")
        {
            visible();
            SelectedIndex();

        }        
    }
    /// <summary>
    /// Moves every filter to index 0, which BindData treats as no filter; the year becomes 2015
    /// because that is its first item.
    /// </summary>
    private void SelectedIndex()
    {
        ddlrsm.SelectedIndex = 0;
        ddldealercode.SelectedIndex = 0;
        ddlemployeetype.SelectedIndex = 0;
        ddlcity.SelectedIndex = 0;
        ddllblname.SelectedIndex = 0;
        ddlYear.SelectedIndex = 0;
        ddlperiod.SelectedIndex = 0;
    }
    protected void btnsearch_Click(object sender, EventArgs e)
    {
        BindData();
    }

    private void BindData()
    {
        String Sqlstr = String.Empty;
        String condition = string.Empty;
        string summaryCondition = String.Empty;

        TrendName.Text = ddlregion.Text;
        // The year filter is added unconditionally, and every fragment begins with " and " so that
        // it can be appended to an existing WHERE clause.
        condition = condition + " and year(start_time)=" + FunctionClassObj.StringToInt(ddlYear.Text);
        if (ddlrsm.SelectedIndex > 0)
        {
            condition = condition + " and RSM_NAME='" + ddlrsm.SelectedValue.ToString().Replace("'", "''") + "'";
        }
        if (ddldealercode.SelectedIndex > 0)
        {
            condition = condition + " and process_258_master.Dealer_Code='" + ddldealercode.SelectedValue.ToString().Replace("'", "''") + "'";
        }
        if (ddlzone.SelectedIndex > 0)
        {
            condition = condition + " and Region='" + ddlzone.SelectedValue.ToString().Replace("'", "''") + "'";
        }
        if (ddllblname.SelectedIndex > 0)
        {
            condition = condition + " and Supervisor_Name='" + ddllblname.SelectedValue.ToString().Replace("'", "''") + "'";
        }
        if (ddlperiod.SelectedIndex > 0)
        {
            condition = condition + " and month(start_time)=" + FunctionClassObj.StringToInt(ddlperiod.SelectedValue);

        }
        if (ddlcity.SelectedIndex > 0)
        {
            condition = condition + " and City='" + ddlcity.SelectedValue.ToString().Replace("'", "''") + "'";
        }
        // Any summary type outside these five sends an empty condition.
        if (ddlregion.Text == "Employee Summary" || ddlregion.Text == "Dealer Summary" || ddlregion.Text == "City Summary" || ddlregion.Text == "Zone Summary" || ddlregion.Text == "RSM Summary")
        {
            summaryCondition = condition;
        }
        // The condition is passed as a quoted string argument, so its quotes are doubled again:
        // the value A'B becomes A''B in the condition and A''''B in the EXEC text.
        Sqlstr = "EXEC sp_ServiceSummaryReport '" + ddlregion.Text.Replace("'", "''") + "','" + summaryCondition.Replace("'", "''") + "'";
        dtdata = FunctionClassObj.GetData("", Sqlstr);
        GridView1.DataSource = dtdata;
        GridView1.DataBind();       
    }
    /// <summary>
    /// The grid keeps no data between postbacks, so after the page index is set the query runs
    /// again.
    /// </summary>
    protected void GridView1_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        GridView1.PageIndex = e.NewPageIndex;
        BindData();
    }
}
