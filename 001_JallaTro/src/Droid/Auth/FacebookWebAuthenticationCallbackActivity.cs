/*
 * Receives the browser redirect that ends a Facebook web sign-in. It matches VIEW intents on its
 * custom scheme and hands them to the Xamarin.Essentials WebAuthenticator, and NoHistory keeps it
 * off the back stack.
 */
using Android.App;
using Android.Content.PM;

namespace JallaTro.Droid.Auth
{
    [Activity(NoHistory = true, LaunchMode = LaunchMode.SingleTop, Exported = true)]
    [IntentFilter(new[] { Android.Content.Intent.ActionView},
        Categories = new[] { Android.Content.Intent.CategoryDefault, Android.Content.Intent.CategoryBrowsable },
        DataScheme = "fbYOUR_FACEBOOK_APP_ID")]
    public class FacebookWebAuthenticationCallbackActivity : Xamarin.Essentials.WebAuthenticatorCallbackActivity
    {
    }
}
