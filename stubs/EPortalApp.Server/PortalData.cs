// Stands in for the employee portal's backend: its data, held in memory and seeded from seed.json.
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.Json;
using EPortalApp.Shared;
using EPortalApp.Shared.Models.Notification;

namespace EPortalApp.Server
{
    public class Company
    {
        public string Code { get; set; }
        public int AppId { get; set; }
        public string Name { get; set; }
        public string Password { get; set; }
        public string Welcome { get; set; }
    }

    public class User
    {
        public string Email { get; set; }
        public string Role { get; set; }
        public List<string> Companies { get; set; } = new List<string>();
        public DateTime LastReadOn { get; set; }
    }

    public class PayRecord
    {
        public string Company { get; set; }
        public string Email { get; set; }
        public DateTime Date { get; set; }
        public decimal Wages { get; set; }
    }

    public class StoredNotification
    {
        public string To { get; set; }
        public string From { get; set; }
        public string Message { get; set; }
        public DateTime SentOn { get; set; }
    }

    public class PortalData
    {
        public static readonly List<PortalReports> Reports = new List<PortalReports>
        {
            new PortalReports { ID = 1, ReportTitle = "Employee List" },
            new PortalReports { ID = 2, ReportTitle = "Payroll Register", Date1Param = "FromDate", Date2Param = "ToDate" },
        };

        public List<Company> Companies { get; set; }
        public List<User> Users { get; set; }
        public List<PayRecord> PayRecords { get; set; }
        private readonly List<StoredNotification> _notifications = new List<StoredNotification>();
        public List<PortalUser> TodoItems { get; } = new List<PortalUser>();

        public static PortalData Load(string path)
        {
            return JsonSerializer.Deserialize<PortalData>(File.ReadAllText(path), new JsonSerializerOptions(JsonSerializerDefaults.Web));
        }

        private User FindUser(string email) => Users.FirstOrDefault(u => u.Email == email);

        private Company FindCompany(string code, int appId) => Companies.FirstOrDefault(c => c.Code == code && c.AppId == appId);

        private IEnumerable<PayRecord> RecordsOf(Company company, string email) => PayRecords.Where(r => r.Company == company?.Code && r.Email == email);

        /// <summary>The role and companies of a user; no role for an unknown email.</summary>
        public UserMsg GetUser(string email)
        {
            lock (this)
            {
                var user = FindUser(email);
                var comps = user?.Companies.Select(code => Companies.First(c => c.Code == code))
                    .Select(c => new UserComps { ccode = c.Code, appid = c.AppId, Email = email }).ToList();
                return new UserMsg { role = user?.Role ?? "", userComps = comps?.Count > 0 ? comps : null };
            }
        }

        /// <summary>Adds the company to the user's list; false when the company or user is unknown.</summary>
        public bool Register(string email, Company company)
        {
            lock (this)
            {
                var user = FindUser(email);
                if (company == null || user == null)
                {
                    return false;
                }
                if (!user.Companies.Contains(company.Code))
                {
                    user.Companies.Add(company.Code);
                }
                return true;
            }
        }

        public bool RegisterByCode(UserComps comp) => Register(comp.Email, FindCompany(comp.ccode, comp.appid));

        public bool RegisterByName(string email, string name, string password) =>
            Register(email, Companies.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase) && c.Password == password));

        public CompanyViewModel GetCompany(string code)
        {
            var company = Companies.FirstOrDefault(c => c.Code == code);
            return company == null ? null : new CompanyViewModel { WelcomeMsgV2 = company.Welcome };
        }

        public List<UserEmails> AllUsers() => Users.Select(u => new UserEmails { Email = u.Email }).ToList();

        /// <summary>
        /// The report as HTML: the employees with pay records, or the pay records between the two
        /// dates with their total. Null for an unknown company or report.
        /// </summary>
        public string ReportHtml(string code, int appId, int id, DateTime? from = null, DateTime? to = null)
        {
            var company = FindCompany(code, appId);
            var report = Reports.FirstOrDefault(r => r.ID == id);
            if (company == null || report == null || (report.Date1Param != null) != (from != null))
            {
                return null;
            }
            var records = PayRecords.Where(r => r.Company == code).OrderBy(r => r.Date).ToList();
            var html = new StringBuilder($"<h3>{Encode(report.ReportTitle)}: {Encode(company.Name)}</h3><table class=\"table\">");
            if (from == null)
            {
                html.Append("<tr><th>Employee</th></tr>");
                foreach (var email in records.Select(r => r.Email).Distinct().Order())
                {
                    html.Append($"<tr><td>{Encode(email)}</td></tr>");
                }
            }
            else
            {
                records = records.Where(r => r.Date >= from && r.Date <= to).ToList();
                html.Append("<tr><th>Date</th><th>Employee</th><th>Wages</th></tr>");
                foreach (var r in records)
                {
                    html.Append($"<tr><td>{r.Date:dd-MM-yyyy}</td><td>{Encode(r.Email)}</td><td>{Money(r.Wages)}</td></tr>");
                }
                html.Append($"<tr><th colspan=\"2\">Total</th><th>{Money(records.Sum(r => r.Wages))}</th></tr>");
            }
            return html.Append("</table>").ToString();
        }

        /// <summary>The years in which the user has pay records at the company, newest first.</summary>
        public List<int> W2Years(string code, int appId, string email) =>
            RecordsOf(FindCompany(code, appId), email).Select(r => r.Date.Year).Distinct().OrderDescending().ToList();

        /// <summary>A year's W2 as a one-page PDF; null when the user has no pay record that year.</summary>
        public byte[] W2Pdf(string code, int appId, string email, int year)
        {
            var company = FindCompany(code, appId);
            var records = RecordsOf(company, email).Where(r => r.Date.Year == year).ToList();
            if (records.Count == 0)
            {
                return null;
            }
            var lines = new[] { "Form W-2 Wage and Tax Statement", $"Year: {year}", $"Employee: {email}",
                $"Employer: {company.Name} ({company.Code})", $"Wages total: {Money(records.Sum(r => r.Wages))}" };
            var text = string.Join(" T* ", lines.Select(l => "(" + l.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ") Tj"));
            var content = $"BT /F1 14 Tf 20 TL 72 720 Td {text} ET";
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
                $"<< /Length {content.Length} >>\nstream\n{content}\nendstream",
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Length; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
            offsets.ForEach(o => pdf.Append($"{o:D10} 00000 n \n"));
            pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }

        public void AddNotifications(List<string> emails, string message, string senderEmail)
        {
            lock (this)
            {
                _notifications.AddRange(emails.Select(to => new StoredNotification { To = to, From = senderEmail, Message = message, SentOn = DateTime.UtcNow }));
            }
        }

        /// <summary>The notifications newer than the user's last read.</summary>
        public NotificationCount NotificationCount(string email)
        {
            lock (this)
            {
                var lastRead = FindUser(email)?.LastReadOn ?? default;
                return new NotificationCount { TotalUnreadCount = _notifications.Count(n => n.To == email && n.SentOn > lastRead), LastReadOn = lastRead };
            }
        }

        /// <summary>The user's notifications, newest first; they count as read from now on.</summary>
        public List<UserNotification> Notifications(string email)
        {
            lock (this)
            {
                var user = FindUser(email);
                if (user != null)
                {
                    user.LastReadOn = DateTime.UtcNow;
                }
                return _notifications.Where(n => n.To == email).OrderByDescending(n => n.SentOn)
                    .Select(n => new UserNotification { Message = n.Message, UserID = n.From }).ToList();
            }
        }

        public bool ClearAll(string email)
        {
            lock (this)
            {
                _notifications.RemoveAll(n => n.To == email);
                return true;
            }
        }

        public void AddTodoItem(PortalUser item)
        {
            lock (this)
            {
                TodoItems.Add(item);
            }
        }

        private static string Encode(string text) => WebUtility.HtmlEncode(text);

        private static string Money(decimal amount) => amount.ToString("N2", CultureInfo.InvariantCulture);
    }
}
