/*
 * Drives the AddCompany form through one helper that loads jane, renders the form, can dispose
 * Server, then types a code and App Id and submits. Each test checks the JS alerts the form raised
 * and the field values. It then reads the user back over HTTP to see which companies are
 * registered. A good add registers GLOBEX before the page reloads. A refused App Id or an empty
 * code must leave jane with her two companies.
 */
using Bunit;
using EPortalApp.Client.Pages;
using EPortalApp.Shared;
using System.Net.Http.Json;
using Xunit;

namespace EPortalApp.Tests
{
    /// <summary>Adding a company by its code and App ID.</summary>
    public class AddCompanyTests : PortalTest
    {
        private async Task<IRenderedComponent<AddCompany>> RenderForm(string code, string appId, bool serverDown = false)
        {
            await LoadUser("jane@eportal.test");
            var form = Render<AddCompany>();
            // Server is disposed only after the form has rendered, so the render succeeds and only
            // the request made by the submit fails.
            if (serverDown)
            {
                Server.Dispose();
            }
            // Both changes and the submit run in one dispatcher call, so no render comes between
            // them and the submit sees both bound values.
            await form.InvokeAsync(() =>
            {
                form.Find("input[placeholder='Company Code']").Change(code);
                form.Find("input[placeholder='App Id']").Change(appId);
                form.Find("form").Submit();
            });
            return form;
        }

        [Fact]
        public async Task AddCompany_RegistersCompanyClearsFieldsAndReloads()
        {
            var form = await RenderForm("GLOBEX", "3");

            form.WaitForAssertion(() => JSInterop.VerifyInvoke("successAlert"));
            form.WaitForAssertion(() => Assert.Equal("", form.Find("input[placeholder='Company Code']").GetAttribute("value")));
            // After a success the App Id field is reset to "0", not to an empty string.
            Assert.Equal("0", form.Find("input[placeholder='App Id']").GetAttribute("value"));
            var user = await new HttpClient().GetFromJsonAsync<UserMsg>(BaseUri + "api/User/jane@eportal.test");
            Assert.Equal(new[] { "DMO", "ACME", "GLOBEX" }, user.userComps.Select(c => c.ccode));
            // reloadPage must not have run yet when the registration is read back. Until then
            // waits for it, so the reload follows the success alert and the stored company.
            Assert.Empty(JSInterop.Invocations["reloadPage"]);
            await Until(() => JSInterop.Invocations["reloadPage"].Count > 0);
            JSInterop.VerifyInvoke("reloadPage");
        }

        [Fact]
        public async Task AddCompany_FailedRequest_ShowsErrorAndHidesLoader()
        {
            var form = await RenderForm("GLOBEX", "3", serverDown: true);

            form.WaitForAssertion(() => JSInterop.VerifyInvoke("dangerAlert"));
            form.WaitForAssertion(() => Assert.Empty(form.FindAll(".inner-loader")));
            Assert.Empty(JSInterop.Invocations["successAlert"]);
        }

        /// <summary>
        /// GLOBEX with App Id 9 reaches the server and is refused with dangerAlert. An empty code
        /// is stopped by form validation before any JS call, so the invocation list stays empty.
        /// </summary>
        [Theory]
        [InlineData("GLOBEX", "9", "dangerAlert")]
        [InlineData("", "3", null)]
        public async Task AddCompany_WrongOrMissingDetails_RegisterNothing(string code, string appId, string alert)
        {
            var form = await RenderForm(code, appId);

            if (alert != null)
            {
                form.WaitForAssertion(() => JSInterop.VerifyInvoke(alert));
            }
            else
            {
                form.WaitForAssertion(() => Assert.Equal("The ccode field is required.", form.Find(".error-messsage").TextContent));
                Assert.Empty(JSInterop.Invocations);
            }
            Assert.Empty(JSInterop.Invocations["successAlert"]);
            var user = await new HttpClient().GetFromJsonAsync<UserMsg>(BaseUri + "api/User/jane@eportal.test");
            // Two is jane's count before any add: DMO and ACME, as the success test shows.
            Assert.Equal(2, user.userComps.Count);
        }
    }
}
