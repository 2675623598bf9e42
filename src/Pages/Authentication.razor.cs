/*
 * Serves every `/authentication/{action}` URL by handing the action segment to the WebAssembly
 * `RemoteAuthenticatorView`, which runs the sign-in and sign-out flow. The page supplies short
 * text fragments for each stage and for failures. For logout it renders no markup and instead
 * sends the browser to the Auth0 logout endpoint built from configuration.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using System.Net.Http.Json;

namespace EPortalApp.Client.Pages
{

    [Route("/authentication/{action}")]
    public class Authentication : ComponentBase
    {
        /// <summary>
        /// Filled from the route segment, for example "login" or "logout".
        /// `RemoteAuthenticatorView` uses it to pick the flow step.
        /// </summary>
        [Parameter]
        public string Action { get; set; }

        [Inject]
        HttpClient Http { get; set; }

        [Inject]
        EPortalApp.Client.Services.UserService UserService { get; set; }

        [Inject]
        MyStateService MyState { get; set; }

        [Inject]
        IConfiguration Configuration { get; set; }

        [Inject]
        NavigationManager Navigation { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RemoteAuthenticatorView>(0);
            builder.AddAttribute(1, "Action", Action);
            // Rendering this fragment causes navigation rather than output. With Authority A and
            // ClientId C, the target is A + "/v2/logout?client_id=" + C, so the user is signed out
            // at the identity provider itself.
            builder.AddAttribute(2, "LogOut", (RenderFragment)(content =>
            {
                string authority = Configuration["Auth0:Authority"];
                string clientId = Configuration["Auth0:ClientId"];
                Navigation.NavigateTo(authority + "/v2/logout?client_id=" + clientId);
            }));
            builder.AddAttribute(3, "LoggingIn", (RenderFragment)(content =>
            {
                content.AddMarkupContent(4, "<span>Redirecting you to login Page....</span>");
            }));
            builder.AddAttribute(5, "Registering", (RenderFragment)(content =>
            {
                content.AddMarkupContent(6, "<span>Registering</span>");
            }));
            builder.AddAttribute(7, "Registering", (RenderFragment)(content =>
            {
                content.AddMarkupContent(8, "<span></span>");
            }));
            builder.AddAttribute(9, "UserProfile", (RenderFragment)(content =>
            {
                content.AddMarkupContent(10, "<span>UserProfile is loaded....</span>");
            }));
            builder.AddAttribute(11, "CompletingLoggingIn", (RenderFragment)(content =>
            {
                content.AddMarkupContent(12, "<span>Redirecting you to Employee portal</span>");
            }));
            // The view passes the failure reason as a string. `AddContent` writes it as encoded
            // text, not markup, after the fixed prefix.
            builder.AddAttribute(13, "LogInFailed", (RenderFragment<string>)(reason => content =>
            {
                content.OpenElement(14, "span");
                content.AddContent(15, "Login failed. Reason: ");
                content.AddContent(16, reason);
                content.CloseElement();
            }));
            builder.AddAttribute(17, "LogOutFailed", (RenderFragment<string>)(reason => content =>
            {
                content.OpenElement(18, "span");
                content.AddContent(19, "Logout failed. Reason: ");
                content.AddContent(20, reason);
                content.CloseElement();
            }));
            builder.CloseComponent();
        }

    }
}
