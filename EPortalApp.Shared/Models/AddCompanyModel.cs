using System.ComponentModel.DataAnnotations;

namespace EPortalApp.Shared.Models.Company
{
    /// <summary>A company registered by its name and password.</summary>
    public class AddCompanyModel
    {
        [Required]
        public string CompanyName { get; set; }
        [Required]
        public string Password { get; set; }
        public bool IsFirstCompany { get; set; }
        public string Email { get; set; }
    }
}
