// Stands in for the employee portal's backend: the notification hub the client connects to.
using Microsoft.AspNetCore.SignalR;

namespace EPortalApp.Server
{
    /// <summary>Each connection joins the group of the email it connects with.</summary>
    public class NotificationHub : Hub
    {
        private readonly PortalData _data;

        public NotificationHub(PortalData data)
        {
            _data = data;
        }

        public override async Task OnConnectedAsync()
        {
            await Groups.AddToGroupAsync(Context.ConnectionId, Context.GetHttpContext().Request.Query["email"].ToString());
            await base.OnConnectedAsync();
        }

        /// <summary>Stores the message for each recipient and pushes it to them live.</summary>
        public async Task<bool> SendMessage(List<string> emails, string message, string senderEmail)
        {
            if (emails == null || emails.Count == 0 || string.IsNullOrEmpty(message))
            {
                return false;
            }
            _data.AddNotifications(emails, message, senderEmail);
            await Clients.Groups(emails).SendAsync("ReceiveNotification", message, senderEmail);
            return true;
        }
    }
}
