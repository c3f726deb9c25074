/*
 * Receives the browser redirect that ends a Google web sign-in. It matches VIEW intents on the
 * app's custom scheme and passes them to the Xamarin.Essentials WebAuthenticator.
 */
using Android.App;
using Android.Content.PM;

namespace JallaTro.Droid.Auth
{
    [Activity(NoHistory = true, LaunchMode = LaunchMode.SingleTop, Exported = true)]
    [IntentFilter(new[] { Android.Content.Intent.ActionView },
        Categories = new[] { Android.Content.Intent.CategoryDefault, Android.Content.Intent.CategoryBrowsable },
        DataScheme = "si.syretec.jallatro")]
    public class GoogleWebAuthenticationCallbackActivity : Xamarin.Essentials.WebAuthenticatorCallbackActivity
    {
    }
}
