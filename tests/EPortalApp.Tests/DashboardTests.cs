/*
 * Renders MainLayout with Index as its body for a chosen signed-in email, then checks what shows
 * once the user has loaded. That covers the welcome text, the email, role and companies held in
 * MyState, the company menu and the nav links. A user with no role, or with no company, gets a
 * popup in place of LoginDisplay. The first-company form is taken through validation, a refused
 * password and a good registration. The company menu test switches company from another route and
 * expects navigation back to the root.
 */
using Bunit;
using EPortalApp.Client.Pages;
using EPortalApp.Client.Pages.Dashboard;
using EPortalApp.Client.Pages.Popup;
using EPortalApp.Client.Shared;
using EPortalApp.Shared;
using Microsoft.AspNetCore.Components;
using System.Net.Http.Json;
using Xunit;
using Index = EPortalApp.Client.Pages.Index;

namespace EPortalApp.Tests
{
    /// <summary>The layout after sign-in, the dashboard and the company menu.</summary>
    public class DashboardTests : PortalTest
    {
        private IRenderedComponent<MainLayout> RenderDashboard(string email)
        {
            // SignIn runs before Render, so the layout's first render already has an authenticated
            // user. Index is passed as Body through a hand-built RenderFragment because the layout
            // takes its page as child content.
            SignIn(email);
            return Render<MainLayout>(p => p.Add(l => l.Body, (RenderFragment)(b =>
            {
                b.OpenComponent<Index>(0);
                b.CloseComponent();
            })));
        }

        [Fact]
        public void Layout_LoadsUserThenShowsActiveCompanyDashboard()
        {
            var layout = RenderDashboard("jane@eportal.test");

            layout.WaitForAssertion(() => Assert.Equal("Welcome to Demo Company's employee portal.", layout.Find(".welcome-message").TextContent));
            // One tuple compares email, role and the active company code at once. DMO is active
            // because it is jane's first company.
            Assert.Equal(("jane@eportal.test", "Employee", "DMO"), (MyState.Email, MyState.userRole, MyState.CompCode.ccode));
            Assert.Equal(new[] { "DMO", "ACME" }, MyState.UserComs.Select(c => c.ccode));
            // The Index body for DMO shows three cards.
            Assert.Equal(3, layout.FindAll(".card").Count);
            Assert.Equal("DMO", layout.Find("a.dropdown-toggle").TextContent);
            Assert.Contains("Hello, jane@eportal.test!", layout.Find(".user-name").TextContent);
            Assert.Equal(new[] { "Dashboard", "W2s", "Reports", "Notification" }, layout.FindAll("nav a").Select(a => a.TextContent));
        }

        [Fact]
        public void Layout_UserWithNoRole_ShowsOnlyNoCompanyPopup()
        {
            // nobody has no role, so only NoCompanyAddedYet renders: no LoginDisplay and no Index
            // body.
            var layout = RenderDashboard("nobody@eportal.test");

            layout.WaitForAssertion(() => layout.FindComponent<NoCompanyAddedYet>());
            Assert.Empty(layout.FindComponents<LoginDisplay>());
            Assert.Empty(layout.FindComponents<Index>());
        }

        [Fact]
        public async Task AddFirstCompany_RegistersCompanyAndReloadsAtRoot()
        {
            // sam has a role but no company, so the layout shows AddFirstCompany, also without
            // LoginDisplay.
            var layout = RenderDashboard("sam@eportal.test");
            layout.WaitForAssertion(() => layout.FindComponent<AddFirstCompany>());
            Assert.Empty(layout.FindComponents<LoginDisplay>());
            var form = layout.FindComponent<AddFirstCompany>();

            // An empty submit must give both required-field messages, in this order, before any
            // request is made.
            await form.InvokeAsync(() => form.Find("form").Submit());
            form.WaitForAssertion(() => Assert.Equal(new[] { "The CompanyName field is required.", "The Password field is required." },
                form.FindAll(".error-messsage").Select(m => m.TextContent)));

            await form.InvokeAsync(() =>
            {
                form.Find("input[placeholder='User ID']").Change("Globex");
                // A wrong password is refused by the server: dangerAlert is raised, the loader is
                // removed, and no success alert is raised.
                form.Find("input[type=password]").Change("wrong");
                form.Find("form").Submit();
            });
            form.WaitForAssertion(() =>
            {
                JSInterop.VerifyInvoke("dangerAlert");
                Assert.Empty(form.FindAll(".inner-loader"));
            });
            Assert.Empty(JSInterop.Invocations["successAlert"]);

            await form.InvokeAsync(() =>
            {
                form.Find("input[type=password]").Change("globex-pass");
                form.Find("form").Submit();
            });
            form.WaitForAssertion(() =>
            {
                JSInterop.VerifyInvoke("successAlert");
                // On success the app navigates to BaseUri with ForceLoad set, a full reload at the
                // root.
                Assert.Equal((BaseUri, true), (Navigation.Uri, Navigation.ForceLoad));
            });
            var user = await new HttpClient().GetFromJsonAsync<UserMsg>(BaseUri + "api/User/sam@eportal.test");
            // Although Globex was typed, sam's single stored company is GLOBEX.
            Assert.Equal("GLOBEX", Assert.Single(user.userComps).ccode);
        }

        [Fact]
        public async Task CompanyMenu_SwitchesActiveCompanyAndWelcome()
        {
            var layout = RenderDashboard("jane@eportal.test");
            layout.WaitForAssertion(() => Assert.StartsWith("Welcome to Demo", layout.Find(".welcome-message").TextContent));
            // Moving to reports first lets the test show that choosing a company brings navigation
            // back to BaseUri.
            Navigation.NavigateTo("reports");

            // Single throws unless the company dropdown has exactly one ACME item.
            await layout.InvokeAsync(() => layout.FindAll(".dropdown-company button.dropdown-item").Single(b => b.TextContent == "ACME").Click());

            layout.WaitForAssertion(() => Assert.Equal("Welcome to Acme Payroll. Your pay, on time.", layout.Find(".welcome-message").TextContent));
            // Switching replaces the whole active company, so ACME's appid 2 comes with it.
            Assert.Equal(("ACME", 2), (MyState.CompCode.ccode, MyState.CompCode.appid));
            Assert.Equal("ACME", layout.Find("a.dropdown-toggle").TextContent);
            Assert.Equal(BaseUri, Navigation.Uri);
        }

        [Fact]
        public void CompanyMenu_IsNotShownToAdmin()
        {
            // The welcome message proves the admin's layout has loaded before the menu's absence
            // is checked.
            var layout = RenderDashboard("admin@eportal.test");

            layout.WaitForAssertion(() => layout.Find(".welcome-message"));
            Assert.Empty(layout.FindComponents<CompanyMenu>());
        }
    }
}
