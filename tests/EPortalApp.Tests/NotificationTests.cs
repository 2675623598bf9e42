/*
 * Tests the admin's send page and the user's notification bell. RenderSendPage signs in admin,
 * starts NotificationService and stubs the JS calls for the ticked emails and the data table
 * set-up. It then types the text and clicks send. Unread counts are read straight from the API.
 * The bell tests start the service for jane, then push a message from a second NotificationService
 * that holds its own MyStateService as admin. They follow the badge from 0 to 1, back to 0 once
 * the list is opened, and to an empty list after Clear All.
 */
using System.Net.Http.Json;
using Bunit;
using EPortalApp.Client;
using EPortalApp.Client.Shared;
using EPortalApp.Shared.Models.Notification;
using EPortalApp.Shared.Services;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using NotificationPage = EPortalApp.Client.Pages.Notification;

namespace EPortalApp.Tests
{
    /// <summary>Sending notifications and the bell.</summary>
    public class NotificationTests : PortalTest
    {
        /// <summary>
        /// ticked is exactly what getSelectedEmails returns, so an empty array means nobody is
        /// ticked.
        /// </summary>
        private async Task<IRenderedComponent<NotificationPage>> RenderSendPage(string text, params string[] ticked)
        {
            SignIn("admin@eportal.test");
            await LoadUser("admin@eportal.test");
            await Services.GetRequiredService<NotificationService>().NotificationInit();
            // The stub returns this list whatever the table shows, so the test alone decides who
            // receives the message.
            JSInterop.Setup<List<string>>("getSelectedEmails").SetResult(ticked.ToList());
            // Left unanswered until the table is seen: the script sets up a table already drawn.
            var setUp = JSInterop.SetupVoid("initializeDataTable");
            var page = Render<NotificationPage>();
            // Until waits for the page to call initializeDataTable. By then the last column must
            // already list jane and sam in this order.
            await Until(() => setUp.Invocations.Count > 0);
            Assert.Equal(new[] { "jane@eportal.test", "sam@eportal.test" },
                page.FindAll("#notificationTable tbody td:last-child").Select(td => td.TextContent));
            await page.InvokeAsync(() => setUp.SetVoidResult());
            // On the renderer's thread, no render of the page's set-up comes between finding and firing.
            await page.InvokeAsync(() =>
            {
                page.Find("#comment").Change(text);
                page.Find("button.btn-secondary").Click();
            });
            return page;
        }

        /// <summary>
        /// CountOf bypasses the UI and asks the API for the unread count of one email.
        /// </summary>
        private Task<NotificationCount> CountOf(string email) =>
            new HttpClient().GetFromJsonAsync<NotificationCount>(BaseUri + "api/Notification/GetUserNotificationCount/" + email);

        [Fact]
        public async Task Notification_SendsTextToTickedUsersAndClearsForm()
        {
            var page = await RenderSendPage("Payday moved to Friday", "jane@eportal.test");

            page.WaitForAssertion(() => JSInterop.VerifyInvoke("successAlert"));
            JSInterop.VerifyInvoke("clearAllSelectedEmails");
            page.WaitForAssertion(() => Assert.Equal("", page.Find("#comment").GetAttribute("value")));
            // Only jane was ticked, so she has one unread notification and sam has none.
            Assert.Equal(1, (await CountOf("jane@eportal.test")).TotalUnreadCount);
            Assert.Equal(0, (await CountOf("sam@eportal.test")).TotalUnreadCount);
        }

        /// <summary>
        /// Text with a tick but no words, and words with no tick, must each fail with dangerAlert
        /// and leave jane's count at 0.
        /// </summary>
        [Theory]
        [InlineData("", "jane@eportal.test")]
        [InlineData("Payday moved to Friday")]
        public async Task Notification_WithoutTextOrTick_SendsNothing(string text, params string[] ticked)
        {
            var page = await RenderSendPage(text, ticked);

            page.WaitForAssertion(() => JSInterop.VerifyInvoke("dangerAlert"));
            Assert.Empty(JSInterop.Invocations["successAlert"]);
            Assert.Equal(0, (await CountOf("jane@eportal.test")).TotalUnreadCount);
        }

        [Fact]
        public async Task Bell_FailedListRequest_HidesSpinner()
        {
            SignIn("jane@eportal.test");
            await LoadUser("jane@eportal.test");
            await Services.GetRequiredService<NotificationService>().NotificationInit();
            var bell = Render<LoginDisplay>();
            // Disposing after the render lets the set-up succeed, so only the list request made by
            // the click fails. The spinner must still be removed.
            Server.Dispose();

            await bell.InvokeAsync(() => bell.Find("a.nav-link").Click());

            bell.WaitForAssertion(() => Assert.Empty(bell.FindAll(".inner-loader")));
        }

        [Fact]
        public async Task Bell_CountsLivePushListsItMarksReadAndClears()
        {
            SignIn("jane@eportal.test");
            await LoadUser("jane@eportal.test");
            // Connected on the renderer's thread, as the bell connects it, before anything is sent.
            await Renderer.Dispatcher.InvokeAsync(() => Services.GetRequiredService<NotificationService>().NotificationInit());
            var bell = Render<LoginDisplay>();
            bell.WaitForAssertion(() => Assert.Equal("0", bell.Find(".cus-badge").TextContent));
            // A separate MyStateService and NotificationService act as admin inside the same test,
            // so the message travels through the same server to jane's live connection.
            var adminState = new MyStateService();
            adminState.SetEmail("admin@eportal.test");
            var admin = new NotificationService(Navigation, adminState);
            await admin.NotificationInit();

            // SendMessage reports success with true.
            Assert.True(await admin.SendMessage(new List<string> { "jane@eportal.test" }, "Payday moved to Friday"));

            bell.WaitForAssertion(() => Assert.Equal("1", bell.Find(".cus-badge").TextContent));
            await bell.InvokeAsync(() => bell.Find("a.nav-link").Click());
            bell.WaitForAssertion(() => Assert.Equal("Payday moved to Friday", bell.Find(".dropdown-item h5").TextContent));
            Assert.Equal("Sent by admin@eportal.test", bell.Find(".header-notification-text").TextContent.Trim());
            // Opening the list marks it read: the badge drops to 0 on the page and the server's
            // count drops to 0 too.
            Assert.Equal("0", bell.Find(".cus-badge").TextContent);
            Assert.Equal(0, (await CountOf("jane@eportal.test")).TotalUnreadCount);

            await bell.InvokeAsync(() => bell.FindAll("a").Single(a => a.TextContent == "Clear All").Click());

            // Clear All empties both the bell's list and the server's list for jane.
            bell.WaitForAssertion(() => Assert.Empty(bell.FindAll(".header-notification-text")));
            Assert.Empty(await new HttpClient().GetFromJsonAsync<List<UserNotification>>(BaseUri + "api/Notification/GetUserNotifications/jane@eportal.test"));
        }
    }
}
