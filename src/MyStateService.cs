using EPortalApp.Shared;
using Microsoft.AspNetCore.Components;

namespace EPortalApp.Client
{
    /// <summary>
    /// The state the pages share for the signed-in user: the email, role, companies and the active
    /// one, the reports, the file to view and the welcome message. The company setters tell their
    /// listeners which component made the change.
    /// </summary>
    public class MyStateService
    {
        public string Email { get; private set; }
        public string userRole { get; private set; }
        public List<UserComps> UserComs { get; private set; }
        public UserComps CompCode { get; private set; }
        public string S3File { get; private set; }
        public List<PortalReports> Portalreports { get; private set; } = new List<PortalReports>();
        public string WelcomeMsg { get; private set; }
        public bool IsRedirect { get; private set; }

        public event Action<ComponentBase, List<UserComps>> UserComsChanged;
        public event Action<ComponentBase, UserComps> ComCodeChanged;

        public void SetEmail(string email) => Email = email;

        public void SetUserRole(string role) => userRole = role;

        public void SetWelcome(string welcomeMsg) => WelcomeMsg = welcomeMsg;

        public void SetS3File(ComponentBase sender, string s3File) => S3File = s3File;

        public void SetReports(ComponentBase sender, List<PortalReports> reports) => Portalreports = reports;

        public void SetIsRedirect(ComponentBase sender, bool isRedirect) => IsRedirect = isRedirect;

        public void SetUserComs(ComponentBase sender, List<UserComps> userComs)
        {
            UserComs = userComs;
            UserComsChanged?.Invoke(sender, userComs);
        }

        public void SetCompCode(ComponentBase sender, UserComps compCode)
        {
            CompCode = compCode;
            ComCodeChanged?.Invoke(sender, compCode);
        }
    }
}
