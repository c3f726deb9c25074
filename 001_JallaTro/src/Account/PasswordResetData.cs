/*
 * Holds the email and redirect URL sent when a password reset is requested.
 */
namespace JallaTro.Account
{
    public class PasswordResetData
    {
        public string Email { get; set; }
        public string RedirectUrl { get; set; }

        public PasswordResetData(string email, string redirectUrl)
        {
            Email = email;
            RedirectUrl = redirectUrl;
        }
    }
}
