using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using System.Net.Http.Json;

namespace EPortalApp.Client.Pages
{
    /// <summary>
    /// The signed-in user's W2 years at the active company. View puts that year's PDF address in
    /// shared state and opens W2View.
    /// </summary>
    [Authorize]
    [Route("/w2s")]
    public partial class W2s : ComponentBase
    {
        [Inject] private NavigationManager Navigation { get; set; }
        [Inject] private MyStateService MyState { get; set; }
        [Inject] private HttpClient Http { get; set; }

        private List<int> years;
        private string ccode;
        private int appid;

        protected override async Task OnInitializedAsync()
        {
            ccode = MyState.CompCode.ccode;
            appid = MyState.CompCode.appid;
            years = await Http.GetFromJsonAsync<List<int>>($"api/W2/{ccode}/{appid}/{MyState.Email}");
        }

        private void View(int year)
        {
            MyState.SetS3File(this, $"{Navigation.BaseUri}api/W2/{ccode}/{appid}/{MyState.Email}/{year}");
            Navigation.NavigateTo($"w2view/{ccode}/{appid}/{year}");
        }
    }
}
