public partial class CustomerReportService_FrftScoreTrend
{
    protected global::System.Web.UI.WebControls.Label lblregion;
    protected global::System.Web.UI.WebControls.DropDownList dbregion;
    protected global::System.Web.UI.WebControls.Label lblreport;
    protected global::System.Web.UI.WebControls.DropDownList ReportType;
    protected global::System.Web.UI.WebControls.Label lblyear;
    protected global::System.Web.UI.WebControls.DropDownList ddlYear;
    protected global::System.Web.UI.WebControls.Button btnsearch;
    protected global::System.Web.UI.WebControls.HiddenField avgjan;
    protected global::System.Web.UI.WebControls.HiddenField avgfeb;
    protected global::System.Web.UI.WebControls.HiddenField avgmar;
    protected global::System.Web.UI.WebControls.HiddenField avgapr;
    protected global::System.Web.UI.WebControls.HiddenField avgmay;
    protected global::System.Web.UI.WebControls.HiddenField avgjun;
    protected global::System.Web.UI.WebControls.HiddenField avgjul;
    protected global::System.Web.UI.WebControls.HiddenField avgaug;
    protected global::System.Web.UI.WebControls.HiddenField avgsep;
    protected global::System.Web.UI.WebControls.HiddenField avgoct;
    protected global::System.Web.UI.WebControls.HiddenField avgnov;
    protected global::System.Web.UI.WebControls.HiddenField avgdec;
    protected global::System.Web.UI.WebControls.HiddenField trendPercent;
    protected global::System.Web.UI.WebControls.HiddenField GraphName;
    protected global::System.Web.UI.WebControls.Literal TrendName;
    protected global::System.Web.UI.WebControls.GridView GridView1;

    public new ReportMasterPage Master
    {
        get
        {
            return (ReportMasterPage)base.Master;
        }
    }
}
