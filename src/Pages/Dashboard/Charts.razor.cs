namespace EPortalApp.Client.Pages.Dashboard
{
    public partial class Charts
    {
    }
}
