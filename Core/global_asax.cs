namespace ASP
{
    /// <summary>
    /// The application class that ASP.NET generates from Global.asax; 024 and 025 name it.
    /// The site has no Global.asax of its own, so the class is compiled here and named in Web.config.
    /// </summary>
    public class global_asax : System.Web.HttpApplication
    {
    }
}
