using EPortalApp.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using System.Net.Http.Json;

namespace EPortalApp.Client.Shared
{
    public partial class TodoItemForm
    {
        [Inject]
        private HttpClient Http { get; set; }

        [Parameter]
        public required Action? OnItemAdded { get; set; }

        private PortalUser NewItem = new PortalUser("");
        private UserComps NewUserComps = new UserComps();

        public async Task ItemAdded()
        {
            await Http.PostAsJsonAsync("Todo", NewItem);
            // Runs whatever status the server returns; only a thrown request failure skips the
            // reset and the callback.
            NewItem.Portalid = "";
            if (OnItemAdded != null)
            {
                OnItemAdded();
            }
        }

    }
}
