public partial class Admin_Reports_Top5DealerTatOpen
{
    protected global::System.Web.UI.WebControls.Label lblMsg;

    protected global::System.Web.UI.WebControls.GridView GridView1;

    protected global::System.Web.UI.WebControls.GridView GridView2;

    protected global::System.Web.UI.WebControls.GridView GridView3;

    protected global::System.Web.UI.WebControls.GridView GridView4;

    protected global::System.Web.UI.WebControls.GridView GridView5;

    protected global::System.Web.UI.UpdatePanel UpdatePanel1;

    protected global::System.Web.UI.UpdateProgress UpdateProgress1;
}
