using System.Web.UI.WebControls;

public partial class Trends
{
    protected DropDownList ddlYear;
    protected DropDownList ddlChartType;
    protected DropDownList Region;
    protected Button btnSearch;
    protected DropDownList RootCause1;
    protected DropDownList RootCause2;
    protected DropDownList RootCause3;
    protected RadioButtonList ReportType;
    protected HiddenField avgjan;
    protected HiddenField avgfeb;
    protected HiddenField avgmar;
    protected HiddenField avgapr;
    protected HiddenField avgmay;
    protected HiddenField avgjun;
    protected HiddenField avgjul;
    protected HiddenField avgaug;
    protected HiddenField avgsep;
    protected HiddenField avgoct;
    protected HiddenField avgnov;
    protected HiddenField avgdec;
    protected HiddenField GraphData;
    protected HiddenField GraphCat;
    protected HiddenField GraphName;
    protected Literal TrendName;
    protected GridView GridView1;
}
