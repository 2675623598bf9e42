using System.Security.Claims;
using Bunit;
using EPortalApp.Client.Extensions;
using EPortalApp.Client.Services;
using EPortalApp.Client.Shared;
using EPortalApp.Server;
using EPortalApp.Shared;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace EPortalApp.Tests
{
    public class PublicCallTests : PortalTest
    {
        [Fact]
        public async Task AddRoleClaimAsync_AddsRoleToSignedInUserAndNotifies()
        {
            var provider = new CustomAuthenticationStateProvider();
            // The identity has an authentication type, oidc, so it counts as authenticated. Its
            // name claim must survive the added role.
            provider.SetAuthenticationState(new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim("name", "jane@eportal.test") }, "oidc"))));
            Task<AuthenticationState> notified = null;
            // The handler keeps the task raised with the change so the test can compare it with
            // the provider's current user.
            provider.AuthenticationStateChanged += task => notified = task;

            await new UserService(provider, MyState, new HttpClient()).AddRoleClaimAsync("Admin");

            var user = (await provider.GetAuthenticationStateAsync()).User;
            Assert.True(user.IsInRole("Admin"));
            Assert.Equal("jane@eportal.test", user.FindFirst("name").Value);
            Assert.True(user.Identity.IsAuthenticated);
            // The principal raised with the change is the same object the provider now returns.
            Assert.Same(user, (await notified).User);
        }

        [Fact]
        public void DeepClone_CopiesMembersIntoNewObject_AndRefusesNull()
        {
            var comp = new UserComps { ccode = "DMO", appid = 1, Email = "jane@eportal.test" };

            // A new object with equal members is expected, and null is refused with
            // ArgumentNullException.
            var copy = ObjectExtensions.DeepClone(comp);

            Assert.NotSame(comp, copy);
            Assert.Equal((comp.ccode, comp.appid, comp.Email), (copy.ccode, copy.appid, copy.Email));
            Assert.Throws<ArgumentNullException>(() => ObjectExtensions.DeepClone<UserComps>(null));
        }

        [Fact]
        public void TodoItemForm_PostsUserClearsFieldAndTellsParent()
        {
            var added = 0;
            // added counts how many times the form calls OnItemAdded; one submit must give exactly
            // 1.
            var form = Render<TodoItemForm>(p => p.Add(f => f.OnItemAdded, () => added++));

            form.Find("#portalid").Change("P-100");
            form.Find("form").Submit();

            // The field is drawn empty by the render that follows the handler, after the parent was told.
            form.WaitForAssertion(() => Assert.Equal("", form.Find("#portalid").GetAttribute("value")));
            Assert.Equal(1, added);
            // The item is read from the server's own PortalData, so it proves the post reached the
            // server.
            Assert.Equal("P-100", Assert.Single(Server.Services.GetRequiredService<PortalData>().TodoItems).Portalid);
        }
    }
}
