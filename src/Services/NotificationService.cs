using EPortalApp.Client;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.SignalR.Client;

namespace EPortalApp.Shared.Services
{
    /// <summary>
    /// Sends and receives notifications through the backend's hub, connected once for the
    /// signed-in email.
    /// </summary>
    public class NotificationService
    {
        private readonly NavigationManager _navigation;
        private readonly MyStateService _myState;
        private HubConnection _hubConnection;

        public event Action<string, string> OnNotificationReceived;

        public NotificationService(NavigationManager navigation, MyStateService myState)
        {
            _navigation = navigation;
            _myState = myState;
        }

        public async Task NotificationInit()
        {
            if (_hubConnection != null)
            {
                return;
            }
            _hubConnection = new HubConnectionBuilder()
                .WithUrl(_navigation.ToAbsoluteUri("notificationhub?email=" + Uri.EscapeDataString(_myState.Email)))
                .WithAutomaticReconnect()
                .Build();
            // Listeners re-render, so each push is raised on the context of the component that
            // connected, where there is one.
            var context = SynchronizationContext.Current;
            _hubConnection.On<string, string>("ReceiveNotification", (message, senderEmail) =>
            {
                void Raise() => OnNotificationReceived?.Invoke(message, senderEmail);
                if (context == null)
                {
                    Raise();
                }
                else
                {
                    context.Post(_ => Raise(), null);
                }
            });
            await _hubConnection.StartAsync();
        }

        /// <summary>Returns the backend's answer: false when there is no recipient or no text.</summary>
        public Task<bool> SendMessage(List<string> emails, string message)
        {
            return _hubConnection.InvokeAsync<bool>("SendMessage", emails, message, _myState.Email);
        }
    }
}
