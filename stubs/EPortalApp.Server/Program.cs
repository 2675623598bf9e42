// Stands in for the employee portal's backend: serves the client, its api/ calls and POST Todo over in-memory
// data seeded from seed.json, and the notification hub; SignIn.cs stands in for Auth0.
using EPortalApp.Server;
using EPortalApp.Shared;
using EPortalApp.Shared.Models.Company;
using System.Globalization;

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseStaticWebAssets();
builder.Services.AddSingleton(PortalData.Load(Path.Combine(AppContext.BaseDirectory, "seed.json")));
builder.Services.AddSignalR();
builder.Services.AddCors();

var app = builder.Build();
app.UseCors(policy => policy.AllowAnyOrigin().AllowAnyHeader());
app.UseBlazorFrameworkFiles();
app.UseStaticFiles();
app.MapSignIn();
app.MapHub<NotificationHub>("/notificationhub");

app.MapGet("api/User/{email}", (string email, PortalData data) => data.GetUser(email));
app.MapPost("api/User/VerifyAndRegisterCompany", (UserComps comp, PortalData data) => data.RegisterByCode(comp));
app.MapPost("api/Company/AddCompany", (AddCompanyModel model, PortalData data) => data.RegisterByName(model.Email, model.CompanyName, model.Password));
app.MapGet("api/GetCompany/{cocode}", (string cocode, PortalData data) =>
    data.GetCompany(cocode) is { } company ? Results.Ok(company) : Results.NotFound());

app.MapGet("api/Reports", () => new UserMsg { Reports = PortalData.Reports });
app.MapGet("api/Reports/{ccode}/{appid:int}/{title}/{id:int}", (string ccode, int appid, int id, PortalData data) =>
    data.ReportHtml(ccode, appid, id) is { } html ? Results.Content(html, "text/html") : Results.NotFound());
app.MapGet("api/Reports/{ccode}/{appid:int}/{title}/{id:int}/{from}/{to}", (string ccode, int appid, int id, string from, string to, PortalData data) =>
{
    if (!DateTime.TryParseExact(from, "dd-MM-yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var fromDate)
        || !DateTime.TryParseExact(to, "dd-MM-yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var toDate))
    {
        return Results.BadRequest();
    }
    return data.ReportHtml(ccode, appid, id, fromDate, toDate) is { } html ? Results.Content(html, "text/html") : Results.NotFound();
});

app.MapGet("api/W2/{ccode}/{appid:int}/{email}", (string ccode, int appid, string email, PortalData data) => data.W2Years(ccode, appid, email));
app.MapGet("api/W2/{ccode}/{appid:int}/{email}/{year:int}", (string ccode, int appid, string email, int year, PortalData data) =>
    data.W2Pdf(ccode, appid, email, year) is { } pdf ? Results.File(pdf, "application/pdf") : Results.NotFound());

app.MapGet("api/AllUsers", (PortalData data) => data.AllUsers());
app.MapGet("api/Notification/GetUserNotificationCount/{email}", (string email, PortalData data) => data.NotificationCount(email));
app.MapGet("api/Notification/GetUserNotifications/{email}", (string email, PortalData data) => data.Notifications(email));
app.MapGet("api/Notification/ClearAll/{email}", (string email, PortalData data) => data.ClearAll(email));
app.MapPost("Todo", (PortalUser item, PortalData data) => data.AddTodoItem(item));

app.MapFallbackToFile("index.html");
app.Run();
