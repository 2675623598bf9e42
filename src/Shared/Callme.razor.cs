/*
 * Loads the signed-in user's company list into the shared MyStateService and re-renders whenever
 * that list changes, while drawing no markup itself. On initialization it awaits the cascaded
 * authentication state. Only for an authenticated user does it fetch the list over HTTP and hand
 * it to the service before subscribing to the service's change event. Dispose unsubscribes and
 * sets a flag that stops a still-running fetch from subscribing later.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using EPortalApp.Shared;
#nullable disable

namespace EPortalApp.Client.Shared
{
    public class Callme : ComponentBase, IDisposable
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
        }

        [CascadingParameter]
        protected Task<AuthenticationState> AuthState { get; set; }

        [Inject]
        private MyStateService MyState { get; set; }

        [Inject]
        private HttpClient Http { get; set; }

        private bool disposed;

        protected override async Task OnInitializedAsync()
        {
            ClaimsPrincipal user = (await AuthState).User;
            if (user.Identity.IsAuthenticated)
            {
                await SetUserInfo(user);
            }
        }

        protected async Task SetUserInfo(ClaimsPrincipal user)
        {
            // Without a name claim, email is null, and the concatenation then requests plain
            // api/User/.
            string email = user.FindFirst(c => c.Type == "name")?.Value;
            MyState.SetUserComs(this, await Http.GetFromJsonAsync<List<UserComps>>("api/User/" + email));
            // The subscription comes after the fetch, so this component's own SetUserComs call is
            // not echoed back to it, and a failed fetch, or a dispose while it ran, leaves it
            // unsubscribed.
            if (!disposed)
            {
                MyState.UserComsChanged += UserComsChanged;
            }
        }

        private void UserComsChanged(ComponentBase sender, List<UserComps> userComs)
        {
            StateHasChanged();
        }

        public void Dispose()
        {
            MyState.UserComsChanged -= UserComsChanged;
            disposed = true;
        }
    }
}
