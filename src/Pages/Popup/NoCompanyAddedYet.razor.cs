/*
 * Logs the user out from a popup. It builds the Auth0 logout address from configuration, clears
 * stored auth data through JavaScript, and then leaves the app with a full page load.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;

namespace EPortalApp.Client.Pages.Popup
{
    public partial class NoCompanyAddedYet
    {
        private void BeginLogOut()
        {
            string auth0Domain = Configuration["Auth0:Authority"];
            string auth0ClientId = Configuration["Auth0:ClientId"];
            string logoutUrl = $"{auth0Domain}/v2/logout?client_id={auth0ClientId}";
            // The JavaScript call is started but not awaited, so navigation follows at once.
            ClearAuthData();
            Navigation.NavigateTo(logoutUrl, forceLoad: true);
        }

        private void ClearAuthData()
        {
            JsRuntime.InvokeVoidAsync("clearAuthData");
        }

        [Inject]
        private NavigationManager Navigation { get; set; }

        [Inject]
        private IJSRuntime JsRuntime { get; set; }

        [Inject]
        private IConfiguration Configuration { get; set; }
    }
}
