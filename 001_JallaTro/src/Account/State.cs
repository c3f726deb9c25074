/*
 * Describes external login state, with a login type name and shared device and anonymous-token
 * fields.
 */
namespace JallaTro.Account
{
    public abstract class State
    {
        public abstract string ExternalLoginType { get; }

        public object device { get; set; }

        public string anonUserToken { get; set; }
    }

    public class FacebookLoginState : State
    {
        /// <summary>
        /// Facebook state also carries the redirect URI given at construction.
        /// </summary>
        public override string ExternalLoginType => "Facebook";

        public string redirect_uri { get; set; }

        public FacebookLoginState(string redirect_uri)
        {
            this.redirect_uri = redirect_uri;
        }
    }

    public class AppleLoginState : State
    {
        public override string ExternalLoginType => "Apple";

        /// <summary>
        /// Apple state always reports "iOS" as its client.
        /// </summary>
        public string client => "iOS";
    }
}
