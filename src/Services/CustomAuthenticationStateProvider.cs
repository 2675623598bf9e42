/*
 * Holds the current sign-in state in memory and hands it to Blazor's authorization. It starts with
 * an empty principal, and each SetAuthenticationState call replaces that state and notifies
 * subscribers.
 */
using Microsoft.AspNetCore.Components.Authorization;
using System.Security.Claims;

namespace EPortalApp.Client.Services
{
    public class CustomAuthenticationStateProvider : AuthenticationStateProvider
    {
        private AuthenticationState _authenticationState;

        public CustomAuthenticationStateProvider()
        {
            _authenticationState = new AuthenticationState(new ClaimsPrincipal());
        }

        public void SetAuthenticationState(AuthenticationState authenticationState)
        {
            // The field is set before notifying, so subscribers that call
            // GetAuthenticationStateAsync see the new state.
            _authenticationState = authenticationState;
            NotifyAuthenticationStateChanged(Task.FromResult(authenticationState));
        }

        public override Task<AuthenticationState> GetAuthenticationStateAsync()
        {
            return Task.FromResult(_authenticationState);
        }
    }
}
