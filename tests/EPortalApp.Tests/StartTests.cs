/*
 * Checks App's routing for an anonymous visitor and for an unknown address. Also checks logout
 * from both the user menu and the no-company popup. Both logouts must call clearAuthData and force
 * a load of the logout address with the client id.
 */
using Bunit;
using EPortalApp.Client;
using EPortalApp.Client.Pages;
using EPortalApp.Client.Pages.Error;
using EPortalApp.Client.Pages.Popup;
using EPortalApp.Client.Shared;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Xunit;

namespace EPortalApp.Tests
{
    /// <summary>Sign in and out, and the router.</summary>
    public class StartTests : PortalTest
    {
        [Fact]
        public void App_SendsAnonymousVisitorToSignIn()
        {
            AddAuthorization();
            // A stub stands in for RemoteAuthenticatorView so that Authentication renders without
            // running the remote sign-in flow.
            ComponentFactories.AddStub<RemoteAuthenticatorView>();

            var app = Render<App>();

            var signIn = app.FindComponent<Authentication>();
            // An anonymous visitor is routed to the Authentication page with the action login, and
            // LoginDisplay is never rendered.
            Assert.Equal("login", signIn.Instance.Action);
            Assert.Empty(app.FindComponents<LoginDisplay>());
        }

        [Fact]
        public async Task Logout_FromUserMenuAndPopup_ClearsSignInAndEndsAtAuthority()
        {
            SignIn("jane@eportal.test");
            await LoadUser("jane@eportal.test");
            var header = Render<LoginDisplay>();
            Assert.Contains("Hello, jane@eportal.test!", header.Find(".user-name").TextContent);

            header.FindAll("a.dropdown-item").Single(a => a.TextContent.Contains("Logout")).Click();

            header.WaitForAssertion(() => JSInterop.VerifyInvoke("clearAuthData"));
            Assert.Equal(BaseUri + "v2/logout?client_id=eportal-client", Navigation.Uri);
            Assert.True(Navigation.ForceLoad);

            // Returning to the root first shows that the popup's logout sets the logout address
            // again itself.
            Navigation.NavigateTo(BaseUri);
            var popup = Render<NoCompanyAddedYet>();
            popup.Find("a").Click();

            // The count of 2 means one call from each logout.
            popup.WaitForAssertion(() => JSInterop.VerifyInvoke("clearAuthData", 2));
            Assert.Equal(BaseUri + "v2/logout?client_id=eportal-client", Navigation.Uri);
        }

        [Fact]
        public void App_UnknownAddress_ShowsNotFoundInEmptyLayout()
        {
            AddAuthorization();
            Navigation.NavigateTo("no/such/page");

            var app = Render<App>();

            var layout = app.FindComponent<EmptyLayout>();
            // An unknown route renders PagenotFound inside EmptyLayout.
            Assert.Contains("OOPS!", layout.FindComponent<PagenotFound>().Markup);
        }
    }
}
