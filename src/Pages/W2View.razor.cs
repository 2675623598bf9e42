/*
 * A routable page for signed-in users only. It reads a company code, app id and year from the URL
 * and takes the S3 file name from shared state.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using System.Net.Http.Headers;

namespace EPortalApp.Client.Pages
{
    [Authorize]
    [Route("/w2view/{cocode}/{appid:int}/{year:int}")]
    public partial class W2View : ComponentBase
    {
        private string s3filename;

        [Parameter] public string cocode { get; set; }
        [Parameter] public int appid { get; set; }
        [Parameter] public int year { get; set; }

        /// <summary>
        /// Runs each time parameters are set. A missing code or a zero id or year falls back to a
        /// default, so for example /w2view/ABC/0/0 becomes ABC, 1 and 2022.
        /// </summary>
        protected override void OnParametersSet()
        {
            s3filename = MyState.S3File;
            if (cocode == null)
                cocode = "DMO";
            if (appid == 0)
                appid = 1;
            if (year == 0)
                year = 2022;
        }

        [Inject] NavigationManager Navigator { get; set; }
        [Inject] private MyStateService MyState { get; set; }
        [Inject] private HttpClient Http { get; set; }
    }
}
