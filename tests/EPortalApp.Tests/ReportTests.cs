/*
 * Renders the Reports page for jane, under her active company unless the test passes another, and
 * picks rows by title. A dated report needs both dates before its button navigates to reportview.
 * The test then checks the in-range records and the total in that view's table. A missing date, or
 * a company the server cannot serve, shows an error and leaves MyState.S3File null.
 */
using AngleSharp.Dom;
using Bunit;
using EPortalApp.Client.Pages;
using EPortalApp.Shared;
using Xunit;

namespace EPortalApp.Tests
{
    /// <summary>Listing and viewing reports.</summary>
    public class ReportTests : PortalTest
    {
        /// <summary>
        /// A company passed in replaces the active one through SetCompCode before the render. Every
        /// render must list exactly two report rows.
        /// </summary>
        private async Task<IRenderedComponent<Reports>> RenderReports(UserComps company = null)
        {
            SignIn("jane@eportal.test");
            await LoadUser("jane@eportal.test");
            if (company != null)
            {
                MyState.SetCompCode(null, company);
            }
            var reports = Render<Reports>();
            reports.WaitForAssertion(() => Assert.Equal(2, reports.FindAll("tbody tr").Count));
            return reports;
        }

        /// <summary>
        /// Single throws unless exactly one row's text contains the title.
        /// </summary>
        private static IElement Row(IRenderedComponent<Reports> reports, string title) =>
            reports.FindAll("tbody tr").Single(r => r.TextContent.Contains(title));

        [Fact]
        public async Task Reports_DatedReportShowsOnlyRecordsInRange()
        {
            var reports = await RenderReports();
            // Employee List has no date inputs, so it is the undated report.
            Assert.Empty(Row(reports, "Employee List").QuerySelectorAll("input"));

            await reports.InvokeAsync(() =>
            {
                Row(reports, "Payroll Register").QuerySelectorAll("input")[0].Change("2024-01-01");
                Row(reports, "Payroll Register").QuerySelectorAll("input")[1].Change("2024-01-31");
                Row(reports, "Payroll Register").QuerySelector("button").Click();
            });

            await Until(() => Navigation.Uri != BaseUri);
            // The address is built from the active company DMO with appid 1, the report title and
            // the return page "reports".
            Assert.Equal(BaseUri + "reportview/DMO/1/Payroll Register/reports", Navigation.Uri);
            var view = Render<ReportView>(p => p.Add(v => v.returnpage, "reports"));
            // After the header row, TextContent runs each record's date, email and amount
            // together, and the last row is the total: 3,200.00 + 5,000.00 = 8,200.00.
            Assert.Equal(new[] { "31-01-2024jane@eportal.test3,200.00", "31-01-2024admin@eportal.test5,000.00", "Total8,200.00" },
                view.FindAll("tr").Skip(1).Select(r => r.TextContent));
            Assert.Equal("reports", view.Find("a").GetAttribute("href"));
        }

        [Fact]
        public async Task Reports_DatedReportWithDateMissing_AsksForDatesWithoutRequest()
        {
            var reports = await RenderReports();

            await reports.InvokeAsync(() =>
            {
                Row(reports, "Payroll Register").QuerySelectorAll("input")[0].Change("2024-01-01");
                Row(reports, "Payroll Register").QuerySelector("button").Click();
            });

            // With only the start date filled in, the page shows the error without navigating or
            // setting S3File.
            reports.WaitForAssertion(() => Assert.Equal("Please correct dates for view report", reports.Find("p.alert-danger").TextContent));
            Assert.Null(MyState.S3File);
            Assert.Equal(BaseUri, Navigation.Uri);
        }

        [Fact]
        public async Task Reports_FailedRequest_ShowsError()
        {
            // NONE with appid 9 makes the server fail the report request.
            var reports = await RenderReports(new UserComps { ccode = "NONE", appid = 9 });

            await reports.InvokeAsync(() => Row(reports, "Employee List").QuerySelector("button").Click());

            reports.WaitForAssertion(() => Assert.Equal("Unable to show report, Please contanct Admin", reports.Find("p.alert-danger").TextContent));
            Assert.Null(MyState.S3File);
        }
    }
}
