/*
 * Starts the WebAssembly client. It mounts App and the head outlet, gives HttpClient the host's
 * base address, sets up OIDC sign-in from the Auth0 configuration section with the
 * authorization-code flow, and registers the app's services.
 */
using EPortalApp.Client;
using EPortalApp.Client.Services;
using EPortalApp.Shared.Services;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");
builder.RootComponents.Add<HeadOutlet>("head::after");

builder.Services.AddScoped(sp => new HttpClient { BaseAddress = new Uri(builder.HostEnvironment.BaseAddress) });
builder.Services.AddOidcAuthentication(options =>
{
    builder.Configuration.Bind("Auth0", options.ProviderOptions);
    options.ProviderOptions.ResponseType = "code";
});
// In WebAssembly a singleton lives as long as the app runs in the browser tab, so every component
// and NotificationService share this one state object.
builder.Services.AddSingleton<MyStateService>();
builder.Services.AddSingleton<NotificationService>();
builder.Services.AddScoped<CustomAuthenticationStateProvider>();
builder.Services.AddScoped<UserService>();
builder.Services.AddBootstrapBlazor();

await builder.Build().RunAsync();
