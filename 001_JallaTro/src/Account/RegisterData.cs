/*
 * Holds the language, email, password, name and redirect URL supplied for a new account
 * registration.
 */
namespace JallaTro.Account
{
    public class RegisterData
    {
        public string Language { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string Name { get; set; }
        public string RedirectUrl { get; set; }

        /// <summary>
        /// Stores the values exactly as given, without any checks.
        /// </summary>
        public RegisterData(string language, string email, string password, string name, string redirectUrl)
        {
            Language = language;
            Email = email;
            Password = password;
            Name = name;
            RedirectUrl = redirectUrl;
        }
    }
}
