using System.ComponentModel.DataAnnotations;

namespace EPortalApp.Shared
{
    /// <summary>A company of a user: its code and App ID.</summary>
    public class UserComps
    {
        [Required]
        public string ccode { get; set; }
        public int appid { get; set; }
        public string Email { get; set; }
    }

    /// <summary>What the backend knows of a user: the role (empty when none) and the companies.</summary>
    public class UserMsg
    {
        public string role { get; set; }
        public List<UserComps> userComps { get; set; }
        public List<PortalReports> Reports { get; set; }
    }

    public class CompanyViewModel
    {
        public string WelcomeMsgV2 { get; set; }
    }

    /// <summary>A report; it takes a date range when both date parameters are named.</summary>
    public class PortalReports
    {
        public int ID { get; set; }
        public string ReportTitle { get; set; }
        public string Date1Param { get; set; }
        public string Date2Param { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
    }

    public class UserEmails
    {
        public string Email { get; set; }
    }

    public class PortalUser
    {
        public PortalUser(string portalid)
        {
            Portalid = portalid;
        }

        public string Portalid { get; set; }
    }
}
