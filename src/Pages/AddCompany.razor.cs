/*
 * Renders the page at /addcompany: a form with a company code and an app id, both bound to one
 * `UserComps` model. When the fields pass data-annotation validation, the model is posted to the
 * server together with the signed-in user's email from `MyStateService`. The server's boolean
 * answer decides which alert script runs. On success the fields are cleared and a script reload is
 * scheduled three seconds later. A `loading` flag shows an inner loader while the request runs.
 */
using EPortalApp.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.JSInterop;
using System.Linq.Expressions;
using System.Net.Http.Json;
using BootstrapBlazor.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;

namespace EPortalApp.Client.Pages
{
    [Route("/addcompany")]
    public class AddCompany : ComponentBase
    {
        [Inject]
        NavigationManager Navigator { get; set; }

        [Inject]
        IJSRuntime JsRuntime { get; set; }

        [Inject]
        MyStateService MyState { get; set; }

        [Inject]
        HttpClient Http { get; set; }

        [Parameter]
        public required System.Action OnItemAdded { get; set; }

        /// <summary>
        /// Single model shared by the form, both input bindings and the POST body, so whatever the
        /// user typed is exactly what gets sent.
        /// </summary>
        UserComps registerCompany= new UserComps();
        /// <summary>
        /// While true, the render tree includes `LoaderInner`; set at the start of a submit and
        /// cleared at its end.
        /// </summary>
        bool loading = false;

        /// <summary>
        /// Sequence numbers are fixed literals, so the renderer can diff successive renders. Each
        /// must stay unique and in source order when markup is added or moved.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(0);
            builder.AddAttribute(1, "Model", registerCompany);
            // Runs only after validation passes; an invalid form shows messages instead and never
            // reaches the server call.
            builder.AddAttribute(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, VerifyAndRegisterUser));
            builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                // Checks the model against its data annotation attributes. Without it,
                // `OnValidSubmit` would fire for any input.
                form.OpenComponent<DataAnnotationsValidator>(4);
                form.CloseComponent();

                form.OpenElement(5, "div");
                form.AddAttribute(6, "class", "flex-grow-1 bg-light mt-0 py-40");
                form.OpenElement(7, "div");
                form.AddAttribute(8, "class", "container");
                form.OpenElement(9, "div");
                form.AddAttribute(10, "class", "row justify-content-center");

                // Rendered inside the row before the card, only while a submit is in flight.
                if (loading)
                {
                    form.OpenComponent<EPortalApp.Client.Shared.LoaderInner>(11);
                    form.CloseComponent();
                }

                form.OpenElement(12, "div");
                form.AddAttribute(13, "class", "col-lg-8");
                form.OpenElement(14, "div");
                form.AddAttribute(15, "class", "p-4 bg-white border rounded");
                form.AddMarkupContent(16, "<h3 class=\"fs-26\">Add Company</h3>");
                // Both alerts start hidden with `display: none`. Only the `successAlert` and
                // `dangerAlert` script calls in `VerifyAndRegisterUser` act on them, found through
                // these element ids.
                form.AddMarkupContent(17, "<div id=\"successAlert\" class=\"alert alert-success alert-dismissible fade show\" role=\"alert\" style=\"display: none;\"><strong>Success!</strong> Company Added successfully. Will Redirect you on Dashboard With Updated Compaines.</div>");
                form.AddMarkupContent(18, "<div id=\"dangerAlert\" class=\"alert alert-danger alert-dismissible fade show\" role=\"alert\" style=\"display: none;\"><strong>Error!</strong> Entered Details are not correct. Please try with correct details..</div>");

                form.OpenElement(19, "div");
                form.AddAttribute(20, "class", "form-group");
                form.AddMarkupContent(21, "<label class=\"text-sm fw-bold mb-1\">Company Code</label>");
                form.OpenElement(22, "div");
                form.AddAttribute(23, "class", "input-group mb-3");
                form.OpenComponent<InputText>(24);
                form.AddAttribute(25, "class", "form-control rounded");
                form.AddAttribute(26, "placeholder", "Company Code");
                // `Value`, `ValueChanged` and `ValueExpression` together are the expanded form of
                // a two-way binding. The expression tells the `EditContext` which field the input
                // belongs to, so validation messages attach to `ccode`.
                form.AddAttribute(27, "Value", registerCompany.ccode);
                form.AddAttribute(28, "ValueChanged", EventCallback.Factory.Create<string>(this, value => registerCompany.ccode = value));
                form.AddAttribute(29, "ValueExpression", (Expression<Func<string>>)(() => registerCompany.ccode));
                form.CloseComponent();
                form.OpenComponent<ValidationMessage<string>>(30);
                form.AddAttribute(31, "class", "error-messsage w-100");
                form.AddAttribute(32, "For", (Expression<Func<string>>)(() => registerCompany.ccode));
                form.CloseComponent();
                form.CloseElement();
                form.CloseElement();

                form.OpenElement(33, "div");
                form.AddAttribute(34, "class", "form-group");
                form.AddMarkupContent(35, "<label class=\"text-sm fw-bold mb-1\">App ID</label>");
                form.OpenElement(36, "div");
                form.AddAttribute(37, "class", "input-group mb-5");
                // `InputNumber` parses the typed text into an int. Text that isn't a number
                // becomes a field validation error rather than a value, so the submit is blocked.
                form.OpenComponent<InputNumber<int>>(38);
                form.AddAttribute(39, "class", "form-control rounded");
                form.AddAttribute(40, "placeholder", "App Id");
                form.AddAttribute(41, "Value", registerCompany.appid);
                form.AddAttribute(42, "ValueChanged", EventCallback.Factory.Create<int>(this, value => registerCompany.appid = value));
                form.AddAttribute(43, "ValueExpression", (Expression<Func<int>>)(() => registerCompany.appid));
                form.CloseComponent();
                form.OpenComponent<ValidationMessage<int>>(44);
                form.AddAttribute(45, "class", "error-messsage w-100");
                form.AddAttribute(46, "For", (Expression<Func<int>>)(() => registerCompany.appid));
                form.CloseComponent();
                form.CloseElement();
                // A plain submit button inside the `EditForm` is what starts validation and then
                // `VerifyAndRegisterUser`.
                form.AddMarkupContent(47, "<center><button class=\"btn btn-block btn-secondary w-100\" type=\"submit\">Add Company</button></center>");
                form.CloseElement();

                // Closes, innermost first, the card, the column, the row, the container and the
                // outer wrapper opened above. The count must match the opens, or the render tree
                // is unbalanced.
                form.CloseElement();
                form.CloseElement();
                form.CloseElement();
                form.CloseElement();
                form.CloseElement();
            }));
            builder.CloseComponent();
        }

        async Task VerifyAndRegisterUser()
        {
            // The flag and the re-render come before the network await, so the loader is visible
            // while the request is pending.
            loading = true;
            StateHasChanged();
            // Attaches the current user's email from shared state, so the server can link the
            // company to that user.
            registerCompany.Email = MyState.Email;
            // The response body is read as a JSON boolean, where true means the server accepted
            // the company code and app id. A failed request or an error answer counts as false.
            bool success = false;
            try
            {
                success = await (await Http.PostAsJsonAsync("api/User/VerifyAndRegisterCompany", registerCompany)).Content.ReadFromJsonAsync<bool>();
            }
            catch
            {
            }
            StateHasChanged();
            if (success)
            {
                await JsRuntime.InvokeVoidAsync("successAlert");
                // Empties both bound fields, so the form is blank again after a successful add.
                registerCompany.appid = 0;
                registerCompany.ccode = string.Empty;
                // After 3000 ms, that is three seconds, the handler asks the page script to
                // reload. The alert text says this leads to a dashboard with updated companies.
                var timer = new System.Timers.Timer(3000);
                timer.Elapsed += (sender, args) =>
                {
                    // `System.Timers.Timer` repeats by default. Stopping it in the handler makes
                    // the reload request fire only once.
                    timer.Stop();
                    JsRuntime.InvokeVoidAsync("reloadPage");
                };
                timer.Start();
                
            }
            else
            {
                await JsRuntime.InvokeVoidAsync("dangerAlert");
            }
                // Cleared after the alert has been triggered on both the success and the failure
                // path.
                loading = false;
        }
    }
}
