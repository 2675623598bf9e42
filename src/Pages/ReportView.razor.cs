/*
 * Declares only the route parameters and the injected shared state. The company code, App ID,
 * title and return page all come from the URL, and the route does not match unless the appid
 * segment is an integer.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace EPortalApp.Client.Pages
{
    /// <summary>Shows the report HTML that Reports stored in shared state.</summary>
    [Authorize]
    [Route("/reportview/{ccode}/{appid:int}/{title}/{returnpage}")]
    public partial class ReportView : ComponentBase
    {
        [Parameter] public string ccode { get; set; }
        [Parameter] public int appid { get; set; }
        [Parameter] public string title { get; set; }
        [Parameter] public string returnpage { get; set; }

        [Inject] private MyStateService MyState { get; set; }
    }
}
