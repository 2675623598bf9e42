/*
 * Renders, for authorized users only, a navbar dropdown labelled with the active company code,
 * listing every company held in the shared MyStateService plus an Add Company button. On
 * initialization it subscribes to the service's company-list and active-company events and
 * re-renders on either, so changes made by other components show up here; Dispose removes both
 * handlers. Choosing a company writes it and a redirect flag into the service before navigating to
 * the app root, while Add Company navigates to the addcompany page.
 */
using System;
using EPortalApp.Shared;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using EPortalApp.Client;
using BootstrapBlazor.Components;
using System.Security.Claims;
#nullable disable

namespace EPortalApp.Client.Shared
{
    public class CompanyMenu : ComponentBase, IDisposable
    {
        private bool isActive;

        [Inject]
        private MyStateService MyState { get; set; }

        [Inject]
        private NavigationManager Navigation { get; set; }

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<Microsoft.AspNetCore.Components.Authorization.AuthorizeView>(0);
            __builder.AddAttribute(1, "Authorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((context) => __builder2 =>
            {
                __builder2.OpenElement(2, "li");
                __builder2.AddAttribute(3, "class", "nav-item dropdown");
                __builder2.OpenElement(4, "a");
                __builder2.AddAttribute(5, "class", "nav-link py-0 dropdown-toggle");
                __builder2.AddAttribute(6, "data-bs-toggle", "dropdown");
                __builder2.AddAttribute(7, "aria-expanded", "false");
                // Requires MyState.CompCode to be set before an authorized render, since its ccode
                // is read directly with no null check.
                __builder2.AddContent(8, MyState.CompCode.ccode);
                __builder2.CloseElement();
                __builder2.AddMarkupContent(9, "\r\n            ");
                __builder2.OpenElement(10, "div");
                __builder2.AddAttribute(11, "class", "dropdown-menu dropdown-menu-end pt-0 text-center dropdown-company");
                __builder2.AddMarkupContent(12, "<div class=\"dropdown-header bg-body-tertiary text-body-secondary fw-semibold rounded-top p-3\">Account</div>\r\n                ");
                __builder2.OpenElement(13, "ul");
                // Requires MyState.UserComs to be non-null; an empty list leaves the ul empty,
                // with only the Add Company button below it.
                foreach(var company in MyState.UserComs)
                {
                    __builder2.OpenElement(14, "li");
                    __builder2.OpenElement(15, "a");
                    __builder2.AddAttribute(16, "class", "dropdown-item");
                    __builder2.OpenElement(17, "button");
                    __builder2.AddAttribute(18, "class", "dropdown-item");
                    __builder2.AddAttribute(19, "type", "button");
                    // The lambda captures the loop variable company; in a C# foreach each pass gets
                    // its own variable, so every button switches to its own company.
                    __builder2.AddAttribute(20, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
                        () => SetActiveCompany(company)
                    ));
                    __builder2.AddContent(21, 
                        company.ccode
                    );
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                }
                __builder2.CloseElement();
                __builder2.AddMarkupContent(22, "\r\n                     ");
                __builder2.OpenElement(23, "button");
                __builder2.AddAttribute(24, "class", "btn btn-secondary mt-2");
                __builder2.AddAttribute(25, "type", "button");
                __builder2.AddAttribute(26, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
                    () => NavigateToAddCompany()
                ));
                __builder2.AddContent(27, "Add Company");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
            }
            ));
            // Unauthorized users get an empty fragment, so the whole menu disappears instead of
            // showing a placeholder.
            __builder.AddAttribute(28, "NotAuthorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((context) => __builder2 =>
            {
            }
            ));
            __builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            // The method never awaits, so it finishes synchronously and both subscriptions are in
            // place before the first render.
            base.OnInitialized();
            MyState.UserComsChanged += UserComsChanged;
            MyState.ComCodeChanged += CompChanged;
        }

        private void UserComsChanged(ComponentBase sender, List<UserComps> userComs)
        {
            StateHasChanged();
        }

        private void CompChanged(ComponentBase sender, UserComps userComp)
        {
            StateHasChanged();
        }

        /// <summary>
        /// Each event holds a delegate that references this component, so without unsubscribing the
        /// service would keep calling StateHasChanged on a component that has left the page.
        /// </summary>
        public void Dispose()
        {
            MyState.UserComsChanged -= UserComsChanged;
            MyState.ComCodeChanged -= CompChanged;
        }

        /// <summary>
        /// The company and redirect flag are stored before NavigateTo so whatever renders at the
        /// root already sees them; navigation stays client-side (forceLoad false) and adds a
        /// history entry (replace false).
        /// </summary>
        private void SetActiveCompany(UserComps company)
        {
            MyState.SetCompCode(this, company);
            isActive = false;
            MyState.SetIsRedirect(this, true);
            Navigation.NavigateTo("", false, false);
        }

        /// <summary>
        /// Only navigates; the company list is not refreshed here and changes only when something
        /// later updates MyState.UserComs.
        /// </summary>
        private void NavigateToAddCompany()
        {
            isActive = false;
            Navigation.NavigateTo("addcompany", false, false);
        }
    }
}
