using EPortalApp.Shared.Models.Company;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components;
using System.Net.Http.Json;

namespace EPortalApp.Client.Pages.Dashboard
{
    public partial class AddFirstCompany
    {
        AddCompanyModel companyModel = new AddCompanyModel();
        private bool loader;
        [Inject] private IJSRuntime JsRuntime { get; set; }
        [Inject] private MyStateService MyState { get; set; }
        [Inject] private NavigationManager Navigation { get; set; }
        [Inject] private HttpClient Http { get; set; }
        /// <summary>
        /// Registers the user's first company. A true reply reloads from the root. A false reply
        /// shows the danger alert. A non-success status or a failed request shows nothing and only
        /// hides the loader.
        /// </summary>
        private async Task VerifyAndRegisterCompany()
        {
            loader = true;
            // These two values are set here rather than bound in the form.
            companyModel.IsFirstCompany = true;
            companyModel.Email = MyState.Email;
            try
            {
                var response = await Http.PostAsJsonAsync("api/Company/AddCompany", companyModel);
                if (response.IsSuccessStatusCode)
                {
                    if (await response.Content.ReadFromJsonAsync<bool>())
                    {
                        await JsRuntime.InvokeVoidAsync("successAlert");
                        // A full reload starts the app over, so all state is rebuilt.
                        Navigation.NavigateTo("", forceLoad: true);

                    }
                    else
                    {
                        await JsRuntime.InvokeVoidAsync("dangerAlert");
                    }
                }
            }
            catch
            {
            }
            loader = false;
        }
    }
}
