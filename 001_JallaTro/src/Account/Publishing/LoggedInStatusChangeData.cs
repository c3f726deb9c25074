/*
 * Carries the user whose logged-in status changed, for publishing to listeners.
 */
namespace JallaTro.Account.Publishing
{
    public class LoggedInStatusChangeData
    {
        public JallaTro.Data.User User { get; set; }

        public LoggedInStatusChangeData(JallaTro.Data.User user)
        {
            User = user;
        }
    }
}
