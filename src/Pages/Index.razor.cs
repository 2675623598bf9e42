/*
 * Asks UserService to load the company data for the signed-in user when the dashboard first
 * initializes, and again whenever shared state raises ComCodeChanged. The handler is attached in
 * OnInitializedAsync and detached in Dispose, because otherwise the singleton state service would
 * keep calling a disposed page.
 */
using EPortalApp.Client.Services;
using EPortalApp.Shared;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;

namespace EPortalApp.Client.Pages
{
    /// <summary>
    /// The dashboard: the active company's welcome message, loaded again when the active company
    /// changes.
    /// </summary>
    [Authorize]
    [Route("/")]
    public partial class Index : IDisposable
    {
        [CascadingParameter]
        private Task<AuthenticationState> AuthState { get; set; }

        [Inject]
        private UserService UserService { get; set; }

        [Inject]
        private MyStateService MyState { get; set; }

        protected override async Task OnInitializedAsync()
        {
            MyState.ComCodeChanged += CompChanged;
            await UserService.GetCompanyWithData((await AuthState).User, this);
        }

        /// <summary>
        /// The handler is async void because it is an event handler. InvokeAsync runs the re-render
        /// on the renderer's context, whatever code raised the event.
        /// </summary>
        private async void CompChanged(ComponentBase sender, UserComps userComp)
        {
            await UserService.GetCompanyWithData((await AuthState).User, this);
            await InvokeAsync(StateHasChanged);
        }

        public void Dispose()
        {
            MyState.ComCodeChanged -= CompChanged;
        }
    }
}
