/*
 * Loads the signed-in user's role and companies from the API into shared state, and can add a role
 * claim to the in-memory principal. SetUserInfo stores the email, role and company list, and picks
 * a first active company if none is set. GetCompanyWithData then reads that active company code to
 * fetch company data and its welcome message, so it depends on SetUserInfo having run first.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using System.Net.Http.Json;
using System.Xml.Serialization;

using EPortalApp.Shared;
using System.Net.Http;
using System.Security.Claims;

namespace EPortalApp.Client.Services
{
    public interface IUserService
    {
        Task AddRoleClaimAsync(string roleName);
    }

    public class UserService: IUserService
    {
        protected CompanyViewModel companyVM { get; set; }
        private readonly CustomAuthenticationStateProvider _authenticationStateProvider;
        private readonly MyStateService _myState;
        private readonly HttpClient _httpClient;

        public UserService(CustomAuthenticationStateProvider authenticationStateProvider, MyStateService myState, HttpClient httpClient)
        {
            _authenticationStateProvider = authenticationStateProvider;
            _myState = myState;
            _httpClient = httpClient;
        }

        public async Task AddRoleClaimAsync(string roleName)
        {
            var currentAuthenticationState = await _authenticationStateProvider.GetAuthenticationStateAsync();
            var currentClaimsPrincipal = currentAuthenticationState.User;

            var newClaim = new System.Security.Claims.Claim(ClaimTypes.Role, roleName);

            // A new principal is built from all existing claims plus the role, keeping the
            // authentication type. Calling this twice with the same name adds the claim twice.
            var updatedClaimsPrincipal = new ClaimsPrincipal(
                                            new ClaimsIdentity(
                                            new List<System.Security.Claims.Claim>(currentClaimsPrincipal.Claims) { newClaim },
                                            currentClaimsPrincipal.Identity.AuthenticationType));

            _authenticationStateProvider.SetAuthenticationState(new AuthenticationState(updatedClaimsPrincipal));
        }

        public async Task<bool> SetUserInfo(ClaimsPrincipal user, ComponentBase componentSender)
        {
            // The "name" claim is used as the email. If it is absent, the request below still
            // runs, with nothing appended after "api/User/".
            string email = user.FindFirst(c => c.Type == "name")?.Value;
            if (email != null)
            {
                _myState.SetEmail(email: email);
            }
            var response = await _httpClient.GetAsync($"api/User/" + email);
            var userMsg = await response.Content.ReadFromJsonAsync<UserMsg>();
            // An empty or missing role returns false before the role and companies are stored. The
            // email has already been stored by this point.
            if(string.IsNullOrEmpty(userMsg.role))
            {
                return false;
            }
            var userComps = userMsg.userComps;
            _myState.SetUserRole(userMsg.role);
            //Set CompCodes into the session if it exists
            if (userComps != null)
            {
                _myState.SetUserComs(componentSender, userComps);
                // The first company in the list becomes active only when none is active yet and the
                // list holds one, so an earlier choice is kept.
                if (String.IsNullOrEmpty(_myState.CompCode?.ccode) && userComps.Count > 0)
                {
                  SetActiveCompany(userComps.First(), componentSender);
                }
            }

            return true;
        }

        public async Task GetCompanyWithData(ClaimsPrincipal user, ComponentBase componentSender) 
        {
            // Uses the active company chosen in SetUserInfo. The user and componentSender
            // arguments are not read here.
            var cocode = _myState.CompCode?.ccode;
             companyVM = await _httpClient.GetFromJsonAsync<CompanyViewModel>($"api/GetCompany/"+ cocode);
           
             _myState.SetWelcome(companyVM.WelcomeMsgV2);
        }

        private void SetActiveCompany(UserComps company, ComponentBase componentSender)
        {
            _myState.SetCompCode(componentSender, company);
        }
    }
}
