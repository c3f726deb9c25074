/*
 * Google sign-in state passed to ExternalLogin, carrying the redirect URI and the runtime platform
 * as client.
 */
using JallaTro.Data;

namespace JallaTro.Account
{
    public class GoogleLoginState: State {
        
        public override string ExternalLoginType => "Google";
        public string redirect_uri { get; set; }
        public string client => Xamarin.Forms.Device.RuntimePlatform;
        public GoogleLoginState(string redirect_uri) {
            this.redirect_uri = redirect_uri;
        }
    }
}
