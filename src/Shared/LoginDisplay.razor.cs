using EPortalApp.Shared.Models.Notification;
using EPortalApp.Shared.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using System.Net.Http.Json;

namespace EPortalApp.Client.Shared
{
    public partial class LoginDisplay
    {
        [Inject]
        private NotificationService notificationService { get; set; }
        [Inject]
        private HttpClient Http { get; set; }
        [Inject]
        private IConfiguration Configuration { get; set; }
        [Inject]
        private MyStateService MyState { get; set; }
        [Inject]
        private IJSRuntime JsRuntime { get; set; }
        [Inject]
        private NavigationManager Navigation { get; set; }
        protected NotificationCount userNotificationCount = new NotificationCount();
        protected override async Task OnInitializedAsync()
        {
            // The hub connection is set up before the first count request and the event
            // subscription, so a push arriving at startup finds a running connection.
            await notificationService.NotificationInit();
            GetNotificationCount();
            notificationService.OnNotificationReceived += HandleNotificationReceived;
        }
        private void HandleNotificationReceived(string message, string senderEmail)
        {
            // GetNotificationCount is async void and not awaited, so this StateHasChanged renders
            // before the new count arrives; that method re-renders once it lands.
            GetNotificationCount();
            StateHasChanged();
        }
        private async void AddNotificationAndCount(string message, string email,string senderEmail)
        {
            // An async void method must not let a failed request escape: it would end the app.
            try
            {
                await Http.GetStringAsync($"api/Notification/AddNotificationAndCount/{email}/{Uri.EscapeDataString(message)}/{senderEmail}");
            }
            catch
            {
            }
            StateHasChanged();
        }
        public void Dispose()
        {
            notificationService.OnNotificationReceived -= HandleNotificationReceived;
        }
        private async void GetNotificationCount()
        {
            // A failed request keeps the count shown; escaping this async void, it would end the app.
            try
            {
                userNotificationCount = await Http.GetFromJsonAsync<NotificationCount>("api/Notification/GetUserNotificationCount/" + MyState.Email);
            }
            catch
            {
            }
            StateHasChanged();
        }
        protected List<UserNotification>? userNotification;
        public bool NotificationLoader = false;
        private async void GetNotifications()
        {
            // The loader flag switches the dropdown body to the spinner until the list request
            // completes.
            NotificationLoader = true;
            // A failed request leaves the list and the count as they were; escaping this async
            // void, it would end the app.
            try
            {
                userNotification = await Http.GetFromJsonAsync<List<UserNotification>>("api/Notification/GetUserNotifications/" + MyState.Email);
                // Only the local counter is zeroed, so the bell badge reads 0 after opening; no
                // request is sent here.
                MarkAllAsReadNotification();
            }
            catch
            {
            }
            NotificationLoader = false;
            StateHasChanged();
        }
        private void MarkAllAsReadNotification()
        {
            // A failed or null JSON response leaves this field null, and the check stops that from
            // throwing.
            if (userNotificationCount != null)
            {
                userNotificationCount.TotalUnreadCount = 0;
                userNotificationCount.LastReadOn = DateTime.Now;
            }
        }
        private void BeginLogOut()
        {
            string authority = Configuration["Auth0:Authority"];
            string clientId = Configuration["Auth0:ClientId"];
            string authLogOutUrl = $"{authority}/v2/logout?client_id={clientId}";
            // Stored auth data is cleared before the identity provider logout, because forceLoad
            // unloads the app.
            ClearAuthData();
            Navigation.NavigateTo(authLogOutUrl, forceLoad: true);
        }
        private void ClearAuthData()
        {
            JsRuntime.InvokeVoidAsync("clearAuthData");
        }
        protected async Task ClearAllNotifications()
        {
            var response = await Http.GetFromJsonAsync<bool>("api/Notification/ClearAll/" + MyState.Email);
            // Only when the server cleared them. Setting the list to null, not to an empty list,
            // hides the "No notification Yet" panel until the dropdown is opened again.
            if (response)
            {
                userNotification = null;
            }
            StateHasChanged();
        }
    }
}
