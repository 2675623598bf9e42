namespace EPortalApp.Client.Pages.Error
{
    public partial class NoRecordFound
    {

    }
}
