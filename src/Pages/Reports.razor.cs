/*
 * A Blazor page that lists portal reports in a table and opens the chosen one. OnInitializedAsync
 * fills the shared MyStateService report cache from api/Reports only when the cache is empty and
 * the user is authenticated, then copies the company code, app id and cached list into fields.
 * BuildRenderTree shows a loader until the list is set, then one row per report, adding two date
 * inputs when the record names both date parameters. View fetches the report HTML, stores it in
 * MyState through SetS3File and navigates to the report viewer route. After every render except
 * the first, a JavaScript date-picker initializer is invoked.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using static System.Net.Mime.MediaTypeNames;
using System.Globalization;
using System.Net.Http.Json;
using EPortalApp.Shared;
using EPortalApp.Client.Shared;

namespace EPortalApp.Client.Pages
{
    [Authorize]
    [Route("/reports")]
    public class Reports : ComponentBase

    {

        [CascadingParameter]
        private Task<AuthenticationState>? authenticationStateTask { get; set; }

        [Inject]
        private IJSRuntime? JsRuntime { get; set; } = default!;

        [Inject]
        private NavigationManager Navigation { get; set; } = default!;

        [Inject]
        private MyStateService MyState { get; set; } = default!;

        [Inject]
        HttpClient Http { get; set; } = default!;

        string message = "";

        public event EventHandler? StateChanged;

        /// <summary>
        /// Stays null until OnInitializedAsync assigns it, and BuildRenderTree treats null as
        /// "still loading".
        /// </summary>
        private List<PortalReports> reportRecs = default!;
        private string ccode;
        private string appid;
        /// <summary>
        /// Set by View while a report is being fetched; reset only on the error paths, since
        /// success navigates away.
        /// </summary>
        private bool loading;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // While the list is null only the loader is emitted, so nothing below runs against a
            // null list.
            if (reportRecs == null)
            {
                builder.OpenComponent<LoaderInner>(0);
                builder.CloseComponent();
                return;
            }

            // A non-empty message from View appears as an alert above the table.
            if (message != "")
            {
                builder.OpenElement(1, "p");
                builder.AddAttribute(2, "class", "alert alert-danger");
                builder.AddAttribute(3, "role", "alert");
                builder.AddContent(4, message);
                builder.CloseElement();
            }

            // This loader is drawn in addition to the table, not instead of it, so the list stays
            // visible during a fetch.
            if (loading)
            {
                builder.OpenComponent<LoaderInner>(5);
                builder.CloseComponent();
            }

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "body flex-grow-1 mt-0 py-40");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "container px-4 py-0");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "p-4 bg-white border rounded");
            builder.AddMarkupContent(12, "<h3 class=\"fs-26\">Reports</h3>\r\n                ");
            builder.OpenElement(13, "table");
            builder.AddAttribute(14, "class", "table");
            builder.AddMarkupContent(15, "<thead><tr><th>Report Title  </th>\r\n                <th></th></tr></thead>\r\n        ");
            builder.OpenElement(16, "tbody");

            // Every row reuses sequence numbers 17 to 43, so the renderer matches rows by their
            // position in the list.
            foreach (var repRec in reportRecs)
            {
                builder.OpenElement(17, "tr");
                builder.OpenElement(18, "td");
                builder.AddContent(19, repRec.ReportTitle);
                builder.CloseElement();
                builder.AddMarkupContent(20, "\r\n                    ");
                builder.OpenElement(21, "td");
                builder.OpenElement(22, "div");
                builder.AddAttribute(23, "class", "input-group");
                builder.OpenElement(24, "div");
                builder.AddAttribute(25, "class", "fix-input-div");

                // Same test View uses to pick the URL with dates, so inputs appear exactly for
                // reports that need dates.
                if (!string.IsNullOrEmpty(repRec.Date1Param) && !string.IsNullOrEmpty(repRec.Date2Param))
                {
                    builder.OpenElement(26, "input");
                    builder.AddAttribute(27, "type", "date");
                    builder.AddAttribute(28, "min", "1970-01-01");
                    builder.AddAttribute(29, "class", "calendar form-control me-2");
                    // HTML date inputs exchange values as yyyy-MM-dd, and the binder parses the
                    // same format back into StartDate.
                    builder.AddAttribute(30, "value", BindConverter.FormatValue(repRec.StartDate, "yyyy-MM-dd", CultureInfo.InvariantCulture));
                    builder.AddAttribute(31, "onchange", EventCallback.Factory.CreateBinder(this,
                        value => repRec.StartDate = value, repRec.StartDate, "yyyy-MM-dd", CultureInfo.InvariantCulture));
                    // Marks value as changed by the element itself, which keeps the renderer's
                    // diff in step with user edits.
                    builder.SetUpdatesAttributeName("value");
                    builder.CloseElement();
                    builder.AddMarkupContent(32, "\r\n                                    ");
                    builder.OpenElement(33, "input");
                    builder.AddAttribute(34, "type", "date");
                    builder.AddAttribute(35, "min", "1970-01-01");
                    builder.AddAttribute(36, "class", "calendar form-control me-2");
                    builder.AddAttribute(37, "value", BindConverter.FormatValue(repRec.EndDate, "yyyy-MM-dd", CultureInfo.InvariantCulture));
                    builder.AddAttribute(38, "onchange", EventCallback.Factory.CreateBinder(this,
                        value => repRec.EndDate = value, repRec.EndDate, "yyyy-MM-dd", CultureInfo.InvariantCulture));
                    builder.SetUpdatesAttributeName("value");
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.AddMarkupContent(39, "\r\n                            ");
                builder.OpenElement(40, "button");
                // The lambda captures this iteration's repRec, so each button passes its own
                // record to View.
                builder.AddAttribute(41, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => View(repRec)));
                builder.AddAttribute(42, "class", "btn btn-secondary btn-sm px-3 custom-btn-group");
                builder.AddContent(43, "View");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {

            // Reports are requested from the server only when the shared cache is empty; if the
            // server returns an empty list, the next initialization asks again.
            if (MyState.Portalreports.Count == 0)
            {
                var authState = await authenticationStateTask!;
    
                if (authState.User.Identity!.IsAuthenticated)
                {

                    if (reportRecs == null)
                    {
                        await GetReports();
                    }
                }

            }
            // Both values are taken from MyState.CompCode and appear in the API and navigation
            // URLs built by View.
            ccode = MyState.CompCode.ccode;
            appid = MyState.CompCode.appid.ToString();
            reportRecs = MyState.Portalreports;
        }



        /// <summary>
        /// Called without being awaited from the click handler, so it calls StateHasChanged itself
        /// to show the loader before the first await.
        /// </summary>
        private async void View(PortalReports repRec)
        {
            loading = true;
            StateHasChanged();

            string html = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(repRec.Date1Param) && !string.IsNullOrEmpty(repRec.Date2Param))
                {
                    // Both dates must be chosen; otherwise the request is skipped and an error
                    // message is shown.
                    if (repRec.StartDate != null && repRec.EndDate != null)
                    {
                        // The path carries dates as dd-MM-yyyy, unlike the inputs' yyyy-MM-dd, and
                        // the title is escaped so spaces or slashes stay inside one segment.
                        html = await Http.GetStringAsync($"{Navigation.BaseUri}api/Reports/{ccode}/{appid}/{Uri.EscapeDataString(repRec.ReportTitle)}/{repRec.ID}/" +
                                    $"{repRec.StartDate?.ToString("dd-MM-yyyy")}/{repRec.EndDate?.ToString("dd-MM-yyyy")}");
                    }
                    else
                    {
                        message = "Please correct dates for view report";
                        loading = false;
                        StateHasChanged();
                        StateChanged?.Invoke(this, EventArgs.Empty);
                        return;
                    }
                }
                else
                {
                    html = await Http.GetStringAsync($"{Navigation.BaseUri}api/Reports/{ccode}/{appid}/{Uri.EscapeDataString(repRec.ReportTitle)}/{repRec.ID}");
                }
            }
            catch     // Tell the user something went wrong
            {
                // Any exception from either request ends here, clearing the loader so the message
                // becomes visible.
                message = "Unable to show report, Please contanct Admin";
                loading = false;
                StateHasChanged();
                StateChanged?.Invoke(this, EventArgs.Empty);
                return;
            }

            // Clears an error left by an earlier failed attempt.
            message = "";



            // The HTML is stored in shared state before the navigation below, so it is already set
            // when the route changes.
            MyState.SetS3File(this, html);

             StateChanged?.Invoke(this, EventArgs.Empty);

            // Get the href and pass it to the reportviewer
            Navigation.NavigateTo($"/reportview/{ccode}/{appid}/{Uri.EscapeDataString(repRec.ReportTitle)}/reports");
        }

        protected async Task GetReports()
        {

           // Deserializes the response as a UserMsg and caches only its Reports list in MyState.
           UserMsg userMsgs = await Http.GetFromJsonAsync<UserMsg>("api/Reports");
            MyState.SetReports(this, userMsgs.Reports);

        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // The first render is skipped; each later render runs the initializer again.
            if (!firstRender)
            {
                InitializeDatePicker();
            }
       
                   }
                      
        private void InitializeDatePicker()
        {
            // The returned task is not awaited, so this returns before the script call completes.
            JsRuntime.InvokeVoidAsync("initializeDatePicker");
        }


    }
}
