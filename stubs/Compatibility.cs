// Stand-in for the ASP.NET AJAX "Compatibility" validators (Sample.Web.UI.Compatibility), which no
// package registry serves: a required-field validator built on the framework's own.
namespace Sample.Web.UI.Compatibility
{
    public class RequiredFieldValidator : System.Web.UI.WebControls.RequiredFieldValidator { }
}
