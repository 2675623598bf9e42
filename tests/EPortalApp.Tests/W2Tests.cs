/*
 * Lists jane's W2 years under DMO and views the newest one. It checks that the address put into
 * MyState.S3File serves a PDF with her wage total, then that W2View hands that address to
 * PdfReader. A user whose company has no pay records sees NoRecordFound.
 */
using BootstrapBlazor.Components;
using Bunit;
using EPortalApp.Client.Pages;
using EPortalApp.Client.Pages.Error;
using EPortalApp.Shared;
using Xunit;

namespace EPortalApp.Tests
{
    /// <summary>Listing W2 years and viewing a W2.</summary>
    public class W2Tests : PortalTest
    {
        [Fact]
        public async Task W2s_ViewPutsYearsPdfInStateAndW2ViewShowsIt()
        {
            SignIn("jane@eportal.test");
            await LoadUser("jane@eportal.test");
            var w2s = Render<W2s>();
            // Years are listed newest first, so row 0 is 2024.
            w2s.WaitForAssertion(() => Assert.Equal(new[] { "2024", "2023" }, w2s.FindAll("tbody td:first-child").Select(r => r.TextContent)));

            await w2s.InvokeAsync(() => w2s.FindAll("tbody tr")[0].QuerySelector("button").Click());

            // The address is api/W2 followed by the company code, appid, email and year, and the
            // page goes to w2view without the email.
            Assert.Equal(BaseUri + "api/W2/DMO/1/jane@eportal.test/2024", MyState.S3File);
            Assert.Equal(BaseUri + "w2view/DMO/1/2024", Navigation.Uri);
            var pdf = await new HttpClient().GetAsync(MyState.S3File);
            Assert.Equal("application/pdf", pdf.Content.Headers.ContentType.MediaType);
            // The check runs on the raw PDF text and looks for the text operator that draws the
            // wage total.
            Assert.Contains("(Wages total: 9,650.50) Tj", await pdf.Content.ReadAsStringAsync());
            // The getUserAgent JS module call is stubbed with a Chrome user agent before W2View
            // renders.
            JSInterop.SetupModule().Setup<string>("getUserAgent").SetResult("Mozilla/5.0 Chrome/120.0");
            var view = Render<W2View>(p => p.Add(v => v.cocode, "DMO").Add(v => v.appid, 1).Add(v => v.year, 2024));
            Assert.Equal(MyState.S3File, view.FindComponent<PdfReader>().Instance.FileName);
            Assert.Equal("w2s", view.Find("a").GetAttribute("href"));
        }

        [Fact]
        public async Task W2s_NoPayRecords_ShowsNoRecordFound()
        {
            SignIn("sam@eportal.test");
            await LoadUser("sam@eportal.test");
            // sam has no company of his own, so GLOBEX with appid 3 is set as active by hand.
            MyState.SetCompCode(null, new UserComps { ccode = "GLOBEX", appid = 3 });

            var w2s = Render<W2s>();

            w2s.WaitForAssertion(() => w2s.FindComponent<NoRecordFound>());
        }
    }
}
