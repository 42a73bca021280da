// Stand-ins for the AjaxControlToolkit extenders, which no package registry serves here.
// They keep their properties and render nothing; validation stays with the validators,
// date entry with the text box they extend.
using System;
using System.Web.UI;

namespace AjaxControlToolkit
{
    public class ExtenderStandIn : Control
    {
        public string TargetControlID { get; set; }
    }

    public class ValidatorCalloutExtender : ExtenderStandIn { }

    public class CalendarExtender : ExtenderStandIn
    {
        public string Format { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
    }

    public class AlwaysVisibleControlExtender : ExtenderStandIn { }
}
