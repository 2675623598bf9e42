using EPortalApp.Client.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;

namespace EPortalApp.Client.Shared
{
    /// <summary>
    /// Shows anonymous users the page alone. A signed-in user is loaded once; until then the
    /// loader shows, then the no-role popup, the first-company form, or the portal.
    /// </summary>
    public partial class MainLayout
    {
        [CascadingParameter]
        private Task<AuthenticationState> AuthState { get; set; }

        [Inject]
        private UserService UserService { get; set; }

        [Inject]
        private MyStateService MyState { get; set; }

        private bool loadStarted;
        private bool? hasRole;

        protected override async Task OnParametersSetAsync()
        {
            var user = (await AuthState).User;
            if (loadStarted || user.Identity?.IsAuthenticated != true)
            {
                return;
            }
            loadStarted = true;
            hasRole = await UserService.SetUserInfo(user, this);
        }
    }
}
