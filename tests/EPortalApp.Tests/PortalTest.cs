using System.Security.Claims;
using Bunit;
using EPortalApp.Client;
using EPortalApp.Client.Services;
using EPortalApp.Server;
using EPortalApp.Shared.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace EPortalApp.Tests
{
    /// <summary>
    /// Runs each test's components against its own backend stand-in on a loopback port, with the
    /// services wired as the client's Program wires them.
    /// </summary>
    public abstract class PortalTest : BunitContext
    {
        protected readonly WebApplicationFactory<NotificationHub> Server = new StandIn();
        protected readonly string BaseUri;
        protected readonly MyStateService MyState = new MyStateService();
        protected readonly TestNavigation Navigation;

        protected PortalTest()
        {
            // Every test runs its own server, so an answer may take more than the default second.
            DefaultWaitTimeout = TimeSpan.FromSeconds(10);
            Server.UseKestrel(0);
            Server.StartServer();
            BaseUri = Server.ClientOptions.BaseAddress.ToString();
            Navigation = new TestNavigation(BaseUri);
            Services.AddSingleton<NavigationManager>(Navigation);
            Services.AddSingleton(new HttpClient { BaseAddress = new Uri(BaseUri) });
            Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
            {
                ["Auth0:Authority"] = BaseUri.TrimEnd('/'),
                ["Auth0:ClientId"] = "eportal-client",
            }).Build());
            Services.AddSingleton(MyState);
            Services.AddSingleton<NotificationService>();
            Services.AddSingleton<CustomAuthenticationStateProvider>();
            Services.AddSingleton<UserService>();
            Services.AddBootstrapBlazor();
            JSInterop.Mode = JSRuntimeMode.Loose;
        }

        /// <summary>Signs the email in as the OIDC sign-in does: its name claim is the email.</summary>
        protected void SignIn(string email)
        {
            var auth = AddAuthorization();
            auth.SetAuthorized(email);
            auth.SetClaims(new Claim("name", email));
        }

        /// <summary>Loads the user into shared state as the layout does after sign-in.</summary>
        protected async Task LoadUser(string email)
        {
            var user = new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim("name", email) }, "test"));
            await Services.GetRequiredService<UserService>().SetUserInfo(user, null);
        }

        /// <summary>Waits for what happens after a request without a render, such as a navigation.</summary>
        protected static async Task Until(Func<bool> condition, int seconds = 5)
        {
            for (var waited = 0; waited < seconds * 1000 && !condition(); waited += 50)
            {
                await Task.Delay(50);
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            Server.Dispose();
        }
    }

    /// <summary>
    /// The backend stand-in. The hub connections the components open are still there at the end:
    /// it waits for them one second, not thirty.
    /// </summary>
    public class StandIn : WebApplicationFactory<NotificationHub>
    {
        protected override void ConfigureWebHost(IWebHostBuilder builder) => builder.UseShutdownTimeout(TimeSpan.FromSeconds(1));
    }

    /// <summary>Navigation at the stand-in's address, which bUnit's own manager can't take.</summary>
    public class TestNavigation : NavigationManager
    {
        public bool ForceLoad { get; private set; }

        public TestNavigation(string baseUri)
        {
            Initialize(baseUri, baseUri);
        }

        protected override void NavigateToCore(string uri, NavigationOptions options)
        {
            ForceLoad = options.ForceLoad;
            Uri = ToAbsoluteUri(uri).ToString();
        }
    }
}
