namespace ASP
{
    // The application class that ASP.NET generates from Global.asax; the sales menu and the master page name it.
    // The site has no Global.asax of its own (ASP.NET would generate a second class of this name), so the class is
    // compiled here.
    public class global_asax : System.Web.HttpApplication
    {
    }
}
