namespace EPortalApp.Shared.Models.Notification
{
    public class NotificationCount
    {
        public int TotalUnreadCount { get; set; }
        public DateTime LastReadOn { get; set; }
    }

    /// <summary>A notification received; UserID is the sender's email.</summary>
    public class UserNotification
    {
        public string Message { get; set; }
        public string UserID { get; set; }
    }
}
