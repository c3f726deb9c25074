/*
 * Drives the booted app through text commands on the Phone against the local server to check the
 * account flows: anonymous first start, token refresh timing, registering and signing in, form and
 * password failures, password reset mail, provider sign-in, favourites and personal data. All
 * tests share one app, so each begins with Home or SignOut to return to the map home as the right
 * kind of user, and fresh addresses from Unique keep accounts apart. Register, SignInStatus and
 * Favourites talk to the server over HTTP directly, to set up accounts or read server state
 * without the UI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Caliburn.Micro;
using JallaTro.Account;
using JallaTro.Data;
using JallaTro.Host;
using JallaTro.Service;
using Server;
using Xunit;
using static JallaTro.Tests.AppFixture;

namespace JallaTro.Tests
{
    /// <summary>
    /// Shares the App collection's single fixture, so state such as the signed-in user carries over
    /// from earlier tests in the collection.
    /// </summary>
    [Collection("App")]
    public class AccountJobTests
    {
        readonly AppFixture _app;
        public AccountJobTests(AppFixture app) { _app = app; }

        /// <summary>
        /// Fetched from the container on every use, because refreshing or signing in installs a new
        /// User object, which the tests detect by comparing references.
        /// </summary>
        static User CurrentUser => IoC.Get<UserData>().User;

        [Fact]
        public async Task FirstStartSignsInAnonymously()
        {
            Home();
            // The anonymous session is stored under USER_ANON as a token response; parsing it back
            // proves the first start signed in anonymously and kept a refresh token.
            var stored = User.FromUcTokenResponse(await DTStorage.Get<string>("USER_ANON"));
            Assert.True(stored.IsAnon);
            Assert.False(string.IsNullOrEmpty(stored.RefreshToken));
        }

        [Fact]
        public void TokenIsRefreshedOnlyWithinFiveMinutesOfExpiry()
        {
            Home();
            var user = CurrentUser;
            // With expiry ten minutes away, a resume is outside the five-minute window, so the
            // same User object must still be current.
            user.AccessTokenPayload.Exp = (int)DateTimeOffset.UtcNow.AddMinutes(10).ToUnixTimeSeconds();
            _app.Phone.Command("resume");
            Assert.Same(user, CurrentUser);

            // Four minutes away falls inside the window: the resume must replace the user with one
            // of the same NameId, a new access token and an expiry over 30 minutes out.
            user.AccessTokenPayload.Exp = (int)DateTimeOffset.UtcNow.AddMinutes(4).ToUnixTimeSeconds();
            _app.Phone.Command("resume");
            // Polled, since the refresh may finish after the resume command returns.
            Assert.True(Until(() => CurrentUser != user));
            Assert.Equal(user.NameId, CurrentUser.NameId);
            Assert.NotEqual(user.AccessToken, CurrentUser.AccessToken);
            Assert.True(CurrentUser.Exp > DateTime.UtcNow.AddMinutes(30));
        }

        [Fact]
        public void RegisterThenSignInGreetsTheUser()
        {
            SignOut();
            // Unique gives an address like ana. followed by six hex digits and @example.org, so no
            // two registrations collide.
            var email = Unique("ana");
            OpenLogin();
            _app.Phone.Command("tap LoginView_Register_2");
            Assert.True(_app.Phone.WaitFor("RegisterView_RepeatPassword"));
            _app.Phone.Command("type RegisterView_Name = Ana");
            _app.Phone.Command("type Email = " + email);
            _app.Phone.Command("type RegisterView_Password = secret123");
            _app.Phone.Command("type RegisterView_RepeatPassword = secret123");
            // The toast count before the tap, so NewToasts returns only what the tap showed.
            var toasts = Toasts();
            _app.Phone.Command("tap LoginView_Register");
            Assert.Contains($"Account {email} created.", NewToasts(toasts));
            // A successful registration returns to the login form, whose forgotten-password link
            // appears again.
            Assert.True(_app.Phone.WaitFor("LoginView_ForgotPassword"));

            SignIn(email, "secret123");
            // The greeting shows the part of the address before the @.
            Assert.True(_app.Phone.WaitFor(email.Split('@')[0]));
            Assert.False(CurrentUser.IsAnon);
            SignOut();
        }

        [Fact]
        public void RegisterFormChecksBlockTheRequest()
        {
            Home();
            OpenLogin();
            _app.Phone.Command("tap LoginView_Register_2");
            var email = Unique("bad");
            _app.Phone.Command("type Email = " + email);
            // Each case starts from matching valid passwords and then breaks one field: a
            // differing repeat must show the repeat note, a five-letter password the
            // minimum-length note, and in both the tap shows only the spelling-failure toast.
            foreach (var (field, text, note) in new[]
            {
                ("RegisterView_RepeatPassword", "secret124", "RegisterView_PasswordRepeatNote"),
                ("RegisterView_Password", "short", "RegisterView_PasswordMinLength"),
            })
            {
                // Both passwords are reset first so the previous case's bad value does not carry
                // over.
                _app.Phone.Command("type RegisterView_Password = secret123");
                _app.Phone.Command("type RegisterView_RepeatPassword = secret123");
                _app.Phone.Command($"type {field} = {text}");
                Assert.Contains(note, _app.Phone.Screen());
                var toasts = Toasts();
                _app.Phone.Command("tap LoginView_Register");
                Assert.Equal(new[] { "RegisterView_FailureDescriptionSpelling" }, NewToasts(toasts));
            }
            _app.Phone.Command("type RegisterView_Password = secret123");
            _app.Phone.Command("type RegisterView_RepeatPassword = secret123");
            _app.Phone.Command("type Email = x");
            // The address ends empty after an edit, which must show the mandatory note and again
            // block the tap.
            _app.Phone.Command("type Email = ");
            Assert.Contains("RegisterView_EmailMandatory", _app.Phone.Screen());
            var before = Toasts();
            _app.Phone.Command("tap LoginView_Register");
            Assert.Equal(new[] { "RegisterView_FailureDescriptionSpelling" }, NewToasts(before));
            // The server answers BadRequest for this address, showing that none of the blocked
            // taps created the account.
            Assert.Equal(System.Net.HttpStatusCode.BadRequest, SignInStatus(email, "secret123"));
            Home();
        }

        [Fact]
        public void WrongPasswordIsRefusedWithAToast()
        {
            SignOut();
            var email = Unique("eva");
            // Registered over HTTP so only the sign-in goes through the form.
            Register(email, "secret123");
            OpenLogin();
            var toasts = Toasts();
            SignIn(email, "wrong-password");
            // A wrong password shows the failure toast, leaves the login form open and keeps the
            // anonymous session.
            Assert.Contains("LoginView_FailureDescription", NewToasts(toasts));
            Assert.Contains("LoginView_ForgotPassword", _app.Phone.Screen());
            Assert.True(CurrentUser.IsAnon);
            Home();
        }

        [Fact]
        public void ForgotPasswordSendsTheResetForTheTypedEmail()
        {
            Home();
            var email = Unique("mia");
            Register(email, "secret123");
            OpenLogin();
            _app.Phone.Command("tap LoginView_ForgotPassword");
            Assert.True(_app.Phone.WaitFor("ForgotPasswordView_Send"));
            _app.Phone.Command("type Email = " + email);
            _app.Phone.Command("tap ForgotPasswordView_Send");
            // Mail.Sent is read under its own lock; an entry must start with reset, the typed
            // address and a link under the server's /landing/ path.
            lock (Mail.Sent) Assert.Contains(Mail.Sent, m => m.StartsWith($"reset {email} {_app.Server.BoundUrl()}/landing/"));

            _app.Phone.Command("tap LoginView_ForgotPassword");
            _app.Phone.Command("type Email = " + Unique("nobody"));
            _app.Phone.Command("tap ForgotPasswordView_Send");
            // An address with no account gets an on-screen note.
            Assert.Contains("ForgotPassword_UnknownEmail", _app.Phone.Screen());
            Home();
        }

        [Fact]
        public void GoogleAndFacebookSignInThroughTheProviderPage()
        {
            foreach (var provider in new[] { "Google", "Facebook" })
            {
                SignOut();
                OpenLogin();
                _app.Phone.Command("tap LoginView_" + provider);
                var name = provider.ToLowerInvariant() + ".user";
                Assert.True(_app.Phone.WaitFor(name), provider);
                Assert.Equal($"{name}@{provider.ToLowerInvariant()}.example", CurrentUser.Email);
            }
            SignOut();
        }

        [Fact]
        public void FavouritesAreAddedAndRemovedFromListItemsAndListedInMojeByType()
        {
            Home();
            var token = CurrentUser.AccessToken;
            // Adds the default item, the rest area Počivališče Lopata, through the action labelled
            // mojeview, then Podnanos from the Burja list.
            SwipeFavourite("mojeview");
            SwipeFavourite("mojeview", "Content_Burja", "Podnanos");
            // Polled on the server with the session's token captured above; the features array
            // holds both quoted ids once both saves have landed.
            Assert.True(Until(() => Favourites(token).Contains("\"pocivalisca-1\"") && Favourites(token).Contains("\"burja-1\"")));
            Home();
            _app.Phone.Command("tap MojeView");
            Assert.True(_app.Phone.WaitFor("Počivališče Lopata"));
            // Keeps only group separators and the two titles, so the expected order proves each
            // item sits in its own group under a separator.
            var groups = _app.Phone.Screen().Split('\n').Where(l => l.Trim().StartsWith("--") || l.Contains("Lopata") || l.Contains("Podnanos")).Select(l => l.Trim()).ToList();
            Assert.Equal(new[] { "--", "Počivališče Lopata", "--", "Podnanos" }, groups);

            Home();
            // Once an item is a favourite its action reads remove; after removing both, the
            // server's array is empty.
            SwipeFavourite("remove");
            SwipeFavourite("remove", "Content_Burja", "Podnanos");
            Assert.True(Until(() => Favourites(token) == "[]"));
            Home();
        }

        [Fact]
        public void PersonalDataShowsFavouritesRoutesAndServerProfile()
        {
            SignOut();
            var email = Unique("lea");
            Register(email, "secret123");
            OpenLogin();
            SignIn(email, "secret123");
            // Polled because the user is replaced only once the sign-in completes.
            Assert.True(Until(() => CurrentUser.Email == email));
            Home();
            _app.Phone.Command("tap Meni");
            _app.Phone.Command("tap SettingsView");
            _app.Phone.Command("tap SettingsView_User");
            _app.Phone.Command("tap UserInfoView");
            // A new account starts with no content and no routes.
            Assert.True(_app.Phone.WaitFor("UserInfoView_MyContent (0)"));
            Assert.Contains("UserInfoView_MyRoutes (0)", _app.Phone.Screen());
            _app.Phone.Command("tap UserInfoView_UcUserEntity");
            // The server profile is shown as JSON whose Email field holds the account's address.
            Assert.Contains($"\"Email\": \"{email}\"", _app.Phone.Screen());
            SignOut();
        }

        /// <summary>The map home, with the dashboard (left open by a sign-in) closed too.</summary>
        void Home()
        {
            _app.Home();
            if (_app.Phone.Screen().Contains("Content_PrometniKoledar")) _app.Phone.Command("back");
        }

        void OpenLogin()
        {
            _app.Phone.Command("tap Meni");
            _app.Phone.Command("tap LoginView_Login");
            Assert.True(_app.Phone.WaitFor("LoginView_ForgotPassword"));
        }

        void SignIn(string email, string password)
        {
            _app.Phone.Command("type Email = " + email);
            _app.Phone.Command("type LoginView_Password = " + password);
            _app.Phone.Command("tap LoginView_Login");
        }

        /// <summary>Back home as the anonymous session (AccountService.Logout has no caller in the app).</summary>
        void SignOut()
        {
            Home();
            // Logout runs only for a signed-in user; a null user or an anonymous one is left as
            // is.
            if (CurrentUser?.IsAnon == false) IoC.Get<AccountService>().Logout().GetAwaiter().GetResult();
            _app.Phone.Settle();
            Home();
        }

        /// <summary>Swipes an item's row in its list open and taps the favourites action showing the given text.</summary>
        void SwipeFavourite(string action, string list = "Content_Pocivalisca", string title = "Počivališče Lopata")
        {
            Home();
            _app.Phone.Command("tap Meni");
            _app.Phone.Command("tap " + list);
            Assert.True(_app.Phone.WaitFor(title));
            _app.Phone.Command("long " + title);
            // The long press opens the row's actions; the check confirms the wanted one is offered
            // before tapping it.
            Assert.Contains(") " + action, _app.Phone.Screen());
            _app.Phone.Command("tap " + action);
        }

        static string Unique(string name) => $"{name}.{Guid.NewGuid().ToString("N").Substring(0, 6)}@example.org";

        void Register(string email, string password)
        {
            using var http = new HttpClient();
            var body = $"{{\"Email\":\"{email}\",\"Password\":\"{password}\",\"Name\":\"Test\",\"Language\":\"sl_SI\"}}";
            // Goes straight to the server's register endpoint; EnsureSuccessStatusCode throws,
            // failing the test, if the server refuses.
            http.PostAsync(_app.Server.BoundUrl() + "/account/register", new StringContent(body, Encoding.UTF8, "application/json")).Result.EnsureSuccessStatusCode();
        }

        System.Net.HttpStatusCode SignInStatus(string email, string password)
        {
            using var http = new HttpClient();
            // A password-grant request to /token; only the status is returned, which shows whether
            // the server accepts these credentials.
            var form = new FormUrlEncodedContent(new Dictionary<string, string> { ["grant_type"] = "password", ["username"] = email, ["password"] = password });
            return http.PostAsync(_app.Server.BoundUrl() + "/token", form).Result.StatusCode;
        }

        /// <summary>The server's favourites of the token's account, as their JSON array.</summary>
        string Favourites(string token)
        {
            using var http = new HttpClient();
            var req = new HttpRequestMessage(HttpMethod.Get, _app.Server.BoundUrl() + "/moje");
            req.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            var json = System.Text.Json.Nodes.JsonNode.Parse(http.SendAsync(req).Result.Content.ReadAsStringAsync().Result);
            // ToJsonString writes compact JSON, so an empty list reads [] and ids appear in
            // quotes, as the favourites test matches them.
            return json["features"].ToJsonString();
        }
    }
}
