/*
 * Renders a page for sending a notification text to chosen users, and sends it. On initialization
 * it loads every user's email from the API, drops the signed-in user's address, renders the list
 * and then calls a browser script to set the table up. The row checkboxes are read only in the
 * browser, so a send pulls the ticked addresses back through script, checks that a text and a
 * recipient exist, and passes both to the notification service. The loader flag and the message
 * text are shared between the render method and the send handler, and disposal calls the script
 * that destroys the table.
 */
using EPortalApp.Shared;
using EPortalApp.Shared.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace EPortalApp.Client.Pages
{
    /// <summary>
    /// Implements IDisposable so that the script-side table is released when the page leaves the
    /// render tree.
    /// </summary>
    [Route("/Notification")] 
    public class Notification : ComponentBase, IDisposable
    {
        [Inject]
        private IJSRuntime JSRuntime { get; set; }
        [Inject]
        private HttpClient Http { get; set; }
        /// <summary>
        /// Supplies the signed-in user's Email, which is used to leave that user out of the
        /// recipient list.
        /// </summary>
        [Inject]
        private MyStateService MyState { get; set; }
        [Inject] 
        private NotificationService NotificationService { get; set; }
        [Inject]
        private NavigationManager Navigation { get; set; }
        /// <summary>
        /// Replaced on each send by the addresses the script reports as ticked; no checkbox in the
        /// rendered table is bound to this field.
        /// </summary>
        private List<string> selectedEmails = new List<string>();
        /// <summary>
        /// Bound to the textarea through its change event, and cleared only after a send that the
        /// service reports as successful.
        /// </summary>
        public string message = "";
        /// <summary>
        /// Stays null until the first fetch completes, and the render method treats null as still
        /// loading; an empty list shows the no-record view instead.
        /// </summary>
        List<UserEmails> allUsers;
        /// <summary>
        /// True while a send is in progress, which draws the loader on top of the form without
        /// hiding the form.
        /// </summary>
        public bool loader = false;

        /// <summary>
        /// Builds the markup by hand. Each sequence number is a fixed constant tied to its place in
        /// this method so the renderer can diff renders, which is why the loop body reuses 23 to 31
        /// for every row. New elements need their own literal constants, never values computed from
        /// data.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Returns early so only the loader renders before the list arrives; the code below
            // reads allUsers.Count and needs a non-null list.
            if (allUsers == null)
            {
                builder.OpenComponent<EPortalApp.Client.Shared.LoaderInner>(0);
                builder.CloseComponent();
                return;
            }
            if (loader)
            {
                builder.OpenComponent<EPortalApp.Client.Shared.LoaderInner>(1);
                builder.CloseComponent();
            }

            // Both alerts start hidden with display none, and nothing in this method shows them;
            // the send handler gives feedback only through the dangerAlert and successAlert script
            // calls.
            builder.AddMarkupContent(2, "<div id=\"successAlert\" class=\"alert alert-success alert-dismissible fade show\" role=\"alert\" style=\"display: none;\"><strong>Success!</strong> Notification Sent to Selected Users.\r\n    </div>\r\n    ");
            builder.AddMarkupContent(3, "<div id=\"dangerAlert\" class=\"alert alert-danger alert-dismissible fade show\" role=\"alert\" style=\"display: none;\"><strong>Error!</strong> Entered Details are not correct. Please try with correct details..\r\n    </div>\r\n    ");
            builder.AddMarkupContent(4, "<h3 class=\"fs-26\">Send Notification</h3>\r\n    ");
            builder.AddMarkupContent(5, "<p>Select Users or Groups to send Notifications.</p>\r\n    ");
            // Each tab button switches panes through data-bs-target, which must match the pane ids
            // nav-users and nav-groups rendered below.
            builder.AddMarkupContent(6, "<div class=\"nav nav-tabs mt-4 notification-tabs\" id=\"nav-tab\" role=\"tablist\"><button class=\"active d-flex align-items-center justify-content-center rounded px-4 py-2\" id=\"users-tab\" data-bs-toggle=\"tab\" data-bs-target=\"#nav-users\" type=\"button\" role=\"tab\" aria-controls=\"nav-users\" aria-selected=\"true\"><svg xmlns=\"http://www.w3.org/2000/svg\" width=\"36\" height=\"36\" viewBox=\"0 0 36 36\" fill=\"none\"><path opacity=\"0.3\" d=\"M15.1875 22.5C19.8474 22.5 23.625 18.7224 23.625 14.0625C23.625 9.4026 19.8474 5.625 15.1875 5.625C10.5276 5.625 6.75 9.4026 6.75 14.0625C6.75 18.7224 10.5276 22.5 15.1875 22.5Z\" fill=\"#666666\"></path>\r\n                <path d=\"M28.125 19.125H34.875\" stroke=\"#666666\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path>\r\n                <path d=\"M31.5 15.75V22.5\" stroke=\"#666666\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path>\r\n                <path d=\"M15.1875 22.5C19.8474 22.5 23.625 18.7224 23.625 14.0625C23.625 9.4026 19.8474 5.625 15.1875 5.625C10.5276 5.625 6.75 9.4026 6.75 14.0625C6.75 18.7224 10.5276 22.5 15.1875 22.5Z\" stroke=\"#666666\" stroke-miterlimit=\"10\"></path>\r\n                <path d=\"M3.12158 28.125C4.59991 26.363 6.4462 24.9462 8.53067 23.9742C10.6151 23.0021 12.8872 22.4984 15.1872 22.4984C17.4872 22.4984 19.7593 23.0021 21.8437 23.9742C23.9282 24.9462 25.7745 26.363 27.2528 28.125\" stroke=\"#666666\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path></svg>Users\r\n        </button>\r\n        <button class=\"d-flex align-items-center justify-content-center rounded px-4 py-2 ms-3\" id=\"groups-tab1\" data-bs-toggle=\"tab\" data-bs-target=\"#nav-groups\" type=\"button\" role=\"tab\" aria-controls=\"nav-groups\" aria-selected=\"false\"><svg xmlns=\"http://www.w3.org/2000/svg\" width=\"36\" height=\"36\" viewBox=\"0 0 36 36\" fill=\"none\"><path opacity=\"0.3\" d=\"M26.4375 27.5625C28.3015 27.5625 29.8125 26.0515 29.8125 24.1875C29.8125 22.3235 28.3015 20.8125 26.4375 20.8125C24.5735 20.8125 23.0625 22.3235 23.0625 24.1875C23.0625 26.0515 24.5735 27.5625 26.4375 27.5625Z\" fill=\"#666666\"></path>\r\n                <path d=\"M26.4375 27.5625C28.3015 27.5625 29.8125 26.0515 29.8125 24.1875C29.8125 22.3235 28.3015 20.8125 26.4375 20.8125C24.5735 20.8125 23.0625 22.3235 23.0625 24.1875C23.0625 26.0515 24.5735 27.5625 26.4375 27.5625Z\" stroke=\"#666666\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path>\r\n                <path d=\"M22.0781 30.9375C22.326 29.9695 22.8889 29.1116 23.6782 28.4989C24.4675 27.8862 25.4383 27.5537 26.4375 27.5537C27.4367 27.5537 28.4075 27.8862 29.1968 28.4989C29.9861 29.1116 30.549 29.9695 30.7969 30.9375\" stroke=\"#666666\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path>\r\n                <path d=\"M4.5 11.25V7.87501C4.5 7.57664 4.61853 7.29049 4.82951 7.07951C5.04048 6.86853 5.32663 6.75001 5.625 6.75001H13.0359C13.182 6.74949 13.3268 6.7778 13.4619 6.8333C13.597 6.8888 13.7199 6.9704 13.8234 7.07344L18 11.25\" stroke=\"#666666\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path>\r\n                <path d=\"M16.9594 29.25H5.54063C5.40397 29.25 5.26865 29.2231 5.14239 29.1708C5.01614 29.1185 4.90142 29.0418 4.80479 28.9452C4.70816 28.8486 4.63151 28.7339 4.57921 28.6076C4.52692 28.4814 4.5 28.346 4.5 28.2094V11.25H30.375C30.6734 11.25 30.9595 11.3685 31.1705 11.5795C31.3815 11.7905 31.5 12.0766 31.5 12.375V16.875\" stroke=\"#666666\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path></svg>Groups\r\n        </button></div>\r\n    ");

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "tab-content my-5");
            builder.AddAttribute(9, "id", "nav-tabContent");

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "tab-pane fade active show");
            builder.AddAttribute(12, "id", "nav-users");
            builder.AddAttribute(13, "role", "tabpanel");
            builder.AddAttribute(14, "aria-labelledby", "users-tab");
            // An empty list, for example when the signed-in user is the only one returned, shows
            // the no-record view instead of the table and the form.
            if (allUsers.Count > 0)
            {
                builder.OpenElement(15, "div");
                builder.AddAttribute(16, "class", "data-report p-4 bg-white border rounded mt-3");
                builder.OpenElement(17, "table");
                // SendMessage gets the ticked addresses only from the getSelectedEmails script
                // call, and each row's checkbox carries its address in its value attribute.
                builder.AddAttribute(18, "id", "notificationTable");
                builder.AddAttribute(19, "class", "display");
                builder.AddAttribute(20, "style", "width:100%");
                // The select-all checkbox has no C# handler; any effect it has comes from browser
                // script.
                builder.AddMarkupContent(21, "<thead><tr><th><input type=\"checkbox\" id=\"select-all\" class=\"form-check-input\"></th>\r\n                                <th>Email</th></tr></thead>\r\n                        ");
                builder.OpenElement(22, "tbody");
                foreach (var user in allUsers)
                {
                    builder.OpenElement(23, "tr");
                    builder.OpenElement(24, "td");
                    builder.OpenElement(25, "input");
                    builder.AddAttribute(26, "type", "checkbox");
                    builder.AddAttribute(27, "class", "form-check-input input-checkboxes-users");
                    builder.AddAttribute(28, "value", user.Email);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(29, "\r\n                                    ");
                    builder.OpenElement(30, "td");
                    builder.AddContent(31, user.Email);
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(32, "\r\n                ");

                builder.OpenElement(33, "div");
                builder.AddAttribute(34, "class", "input-group mt-4");
                builder.OpenElement(35, "textarea");
                builder.AddAttribute(36, "class", "form-control");
                builder.AddAttribute(37, "rows", "3");
                builder.AddAttribute(38, "id", "comment");
                builder.AddAttribute(39, "placeholder", "Enter Notification text here ...");
                // Two-way binding: value is formatted from message, the change event writes the
                // text back, and SetUpdatesAttributeName tells the renderer that the browser
                // changes value itself, so the next diff compares against the typed text.
                builder.AddAttribute(40, "value", BindConverter.FormatValue(message));
                builder.AddAttribute(41, "onchange", EventCallback.Factory.CreateBinder(this, value => message = value, message));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(42, "\r\n                ");

                builder.OpenElement(43, "div");
                builder.AddAttribute(44, "class", "text-end mt-3");
                builder.OpenElement(45, "button");
                builder.AddAttribute(46, "type", "button");
                // Created with this component as receiver, so the component re-renders when the
                // handler first awaits and again when it finishes.
                builder.AddAttribute(47, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SendMessage));
                builder.AddAttribute(48, "class", "btn btn-secondary");
                builder.AddContent(49, "Send Notification");
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                builder.OpenComponent<EPortalApp.Client.Pages.Error.NoRecordFound>(50);
                builder.CloseComponent();
            }
            builder.CloseElement();

            builder.AddMarkupContent(51, "\r\n\r\n        \r\n        \r\n        ");
            // The groups pane is static text with no inputs.
            builder.AddMarkupContent(52, "<div class=\"tab-pane fade\" id=\"nav-groups\" role=\"tabpanel\" aria-labelledby=\"groups-tab\"><div class=\"data-report p-4 bg-white border rounded mt-3\">\r\n                Coming Soon......\r\n            </div></div>");
            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            // Runs before the first render completes; until it returns, allUsers stays null and
            // only the loader is shown.
            allUsers = await Http.GetFromJsonAsync<List<UserEmails>>("api/AllUsers");
            // Example: if the API returns addresses a, b and c and the signed-in user is c, only a
            // and b are listed. The comparison is exact and case-sensitive, so the same address in
            // a different casing stays in the list.
            allUsers = allUsers.Where(x => x.Email != MyState.Email).ToList();
            // Rendered first, so the table is in the page when the script sets it up.
            StateHasChanged();
            // Called only here, once per page instance; later re-renders from sends do not set the
            // table up again.
            await JSRuntime.InvokeVoidAsync("initializeDataTable");

        }
        private async Task SendMessage()
        {
            // Set before the first await, so the render that happens when the handler yields is
            // the one that shows the loader.
            loader= true;
            // The returned list replaces any earlier selection, so every check below uses only
            // what is ticked at the moment of clicking.
            selectedEmails = await JSRuntime.InvokeAsync<List<string>>("getSelectedEmails");
            // Either an empty text or no ticked address stops the send: the danger alert script
            // runs and the loader is cleared before returning.
            if (string.IsNullOrEmpty(message) || selectedEmails.Count == 0)
            {
                await JSRuntime.InvokeVoidAsync("dangerAlert");
                loader = false;
                StateHasChanged();
                return;
            }
            // When the service returns false, the text and the selection are kept and no alert is
            // shown, so the user can send again without retyping.
            if (await NotificationService.SendMessage(selectedEmails, message))
            { 
                // Clearing the text here and re-rendering at the end empties the bound textarea;
                // the checkboxes are cleared separately through script because C# does not track
                // them.
                message = "";
                await JSRuntime.InvokeVoidAsync("clearAllSelectedEmails");
                await JSRuntime.InvokeVoidAsync("successAlert");
            }
            // Reached after both a successful and a refused send, so the loader is hidden in
            // either case.
            loader= false; 
            StateHasChanged();
        }
        /// <summary>
        /// The returned task is not awaited, so disposal returns without waiting for the script
        /// call to finish.
        /// </summary>
        public void Dispose() => JSRuntime.InvokeVoidAsync("destroyDataTable");
  }
}
