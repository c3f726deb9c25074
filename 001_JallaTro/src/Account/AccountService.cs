/*
 * Manages the app's signed-in user by posting token grants (password, refresh, anonymous or
 * external code) to the login endpoint. It stores the raw token response in local storage and
 * keeps the shared UserData and the HTTP client's tokens in step. GetUser is the main entry point:
 * it restores a persisted user, refreshes expired tokens and falls back to an anonymous login.
 * After a login or refresh, the Moje content list is fetched, deduplicated by content name and id,
 * and published through the event aggregator. Most methods log exceptions and return null or false
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Caliburn.Micro;
using JallaTro.Data;
using JallaTro.Data.Content.Managers;
using JallaTro.Data.Publishing;
using JallaTro.Data.Routes;
using JallaTro.Data.Routes.Managers;
using JallaTro.Data.Types;
using JallaTro.Data.Types.Content;
using JallaTro.Service;
using Newtonsoft.Json;
using NLog;
using Lanvatec.AppXam.Aggregators;
using Lanvatec.AppXam.Data;
using Lanvatec.AppXam.HttpClient;
using Lanvatec.AppXam.Pages;
using Xamarin.Forms;

namespace JallaTro.Account
{
    /// <summary>
    /// Receives aggregator messages asking for the current Moje list and adding or removing
    /// favourites; the constructor subscribes it.
    /// </summary>
    public class AccountService : IHandleWithTask<GetMojeResponseData>,
        IHandleWithTask<ContentFavourites>
    {
        private static readonly Logger logger = NLog.LogManager.GetCurrentClassLogger();

        private readonly IEventAggregator _eventAggregator;
        private readonly Settings.Settings _settings;
        private readonly Database _database;
        private readonly MyRoutesManager _routesManager;
        private readonly MyContentManager _contentManager;
        private readonly RHttpClient _httpClient;
        /// <summary>
        /// Notification token sent to the server inside the device data of every token request.
        /// </summary>
        private string fcmToken;

        /// <summary>
        /// USER always holds the latest token response; USER_ANON also holds anonymous responses so
        /// an anonymous session can be restored after logout.
        /// </summary>
        private string STORAGE_KEY_USER_ANON => "USER_ANON";
        private string STORAGE_KEY_USER => "USER";

        public string FCMToken
        {
            get => fcmToken;
            // Only a non-blank token that differs from the previous one triggers a server round
            // trip, so the new token reaches the server through GetDevice. The tasks are not
            // awaited, so the setter returns before the request finishes.
            set
            {
                var t = fcmToken;
                fcmToken = value;
                if (!string.IsNullOrWhiteSpace(fcmToken) && t != fcmToken)
                {

                    var ud = IoC.Get<UserData>();
                    if (ud?.User != null)
                    {
                        RefreshUser();
                    }
                    else
                    {
                        GetUser();
                    }
                }
            }
        }

        public AccountService(IEventAggregator eventAggregator, Settings.Settings settings, Database database,
            MyRoutesManager routesManager, MyContentManager contentManager, RHttpClient httpClient)
        {
            _eventAggregator = eventAggregator;
            // Subscribing here is what lets the two Handle methods receive messages.
            _eventAggregator.Subscribe(this);
            _settings = settings;
            _database = database;
            _routesManager = routesManager;
            _contentManager = contentManager;
            _httpClient = httpClient;
        }

        public async Task<User> Login(string Username, string Password, bool Anon = false)
        {
            return await LoginUser(Username, Password, Anon);
        }

        /// <summary>
        /// Removes only the USER key, clears the in-memory user and Moje list, and tells listeners
        /// the list is gone. GetUser then finds no user in memory and reads USER_ANON if an
        /// anonymous response was stored, refreshing it. Otherwise it performs a fresh anonymous
        /// login, so callers normally get an anonymous user back.
        /// </summary>
        public async Task<User> Logout()
        {
            try
            {
                var ud = IoC.Get<UserData>();
                await RemovePersistedUser();
                ud.User = null;
                ud.Moje.features.Clear();
                _eventAggregator.PublishOnBackgroundThread(new MojeResponseData(false, ud.Moje));
                var retUser = await GetUser();
                ChangeLoggedInStatus(retUser);
                return retUser;
            }
            catch (Exception e)
            {
                logger.Error(e, "Error in Logout.");
                return null;
            }
        }

        /// <summary>
        /// GetUser supplies a valid bearer token, refreshing or logging in anonymously first if
        /// needed.
        /// </summary>
        public async Task<bool> Delete()
        {
            try
            {
                var user = await GetUser();
                if (user != null)
                {
                    var request = new HttpRequestMessage(HttpMethod.Delete, new Uri(_settings.UserUrl));
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", user.AccessToken);
                    using (var res = await _httpClient.SendAsync(request))
                    {
                        // Only status 200 counts as success; any other code, including other 2xx
                        // codes, returns false without logging out.
                        var successful = (int)res.StatusCode == 200;
                        if (successful)
                        {
                            await Logout();
                        }
                        return successful;
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                logger.Error(e, "Error in Delete.");
                return false;
            }
        }

        /// <summary>
        /// Resolves the current user in three stages: the in-memory user, then a persisted token
        /// response, then an anonymous login. An expired in-memory user is refreshed first.
        /// </summary>
        public async Task<User> GetUser()
        {
            try
            {
                var ud = IoC.Get<UserData>();
                if (ud?.User == null)
                {
                    var u = await GetPersistedUser();
                    if (u != null)
                    {
                        ud.User = u;
                        // The persisted tokens may be stale, so a refresh follows. If the refresh
                        // fails, ud.User keeps the restored user.
                        await RefreshUser();
                    }
                }
                else
                {
                    if (ud.User.IsExpired())
                    {
                        await RefreshUser();
                    }
                }

                // Reached with no user when nothing was persisted or the stored response could not
                // be parsed.
                if (ud.User == null)
                {
                    await AnonLogin();
                }
                // Kept in its own try so a logging-configuration failure cannot stop the user from
                // being returned. The variables let log layouts include user details, and they
                // become null when the token payload lacks them.
                try
                {
                    if (NLog.LogManager.Configuration != null)
                    {
                        NLog.LogManager.Configuration.Variables["userEmail"] = ud?.User?.AccessTokenPayload?.Email;
                        NLog.LogManager.Configuration.Variables["userGivenName"] = ud?.User?.AccessTokenPayload?.GivenName;
                        NLog.LogManager.Configuration.Variables["userNameId"] = ud?.User?.AccessTokenPayload?.NameId;
                        NLog.LogManager.Configuration.Variables["userIsAnon"] = ud?.User?.AccessTokenPayload?.Anon;
                    }
                }
                catch (Exception e)
                {
                    logger.Error(e, "NLog.LogManager.Configuration.Variables");
                }

                return ud.User;
            }
            catch (Exception e)
            {
                logger.Error(e, "Error in GetUser.");
                return null;
            }
        }

        /// <summary>
        /// Only an anonymous user makes this false; with no user at all the nullable comparison
        /// null != true yields true.
        /// </summary>
        public bool IsLoggedIn()
        {
            return IoC.Get<UserData>().User?.IsAnon != true;
        }

        public async Task Handle(GetMojeResponseData message)
        {
            var ud = IoC.Get<UserData>();
            // Replies with whatever list is in memory, flagged true.
            _eventAggregator.PublishOnBackgroundThread(new MojeResponseData(true, ud.Moje));
            await Task.CompletedTask;
        }

        private void ChangeLoggedInStatus(User user)
        {
            _eventAggregator.PublishOnUIThread(new JallaTro.Account.Publishing.LoggedInStatusChangeData(user));
        }

        private async Task<User> AnonLogin()
        {
            try
            {
                return await Login("", "", true);
            }
            catch (Exception e)
            {
                logger.Error(e, "Error in AnonLogin.");
                return null;
            }
        }

        /// <summary>
        /// With no configured login roles every user passes; otherwise one matching role is enough.
        /// </summary>
        private bool CheckRoles(User user)
        {
            var LoginRoles = _settings.LoginRoles;
            if (LoginRoles == null || LoginRoles.Length == 0)
            {
                return true;
            }

            foreach (var ur in user.Roles)
            {
                if (LoginRoles.ToList().Where(Role => Role == ur).Count() > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sends a refresh_token grant with the current user's refresh token and device data. On
        /// success it replaces the user, updates the HTTP client's tokens, persists the response
        /// and reloads the Moje list. ud.User must be set before calling.
        /// </summary>
        public async Task<User> RefreshUser()
        {
            try
            {
                var ud = IoC.Get<UserData>();
                List<KeyValuePair<string, string>> postData = new List<KeyValuePair<string, string>>();
                postData.Add(new KeyValuePair<string, string>("grant_type", "refresh_token"));
                postData.Add(new KeyValuePair<string, string>("refresh_token", ud.User.RefreshToken));
                var device = GetDevice();
                if (device != null)
                {
                    postData.Add(new KeyValuePair<string, string>("device", JsonConvert.SerializeObject(device)));
                }

                var res = await _httpClient.PostAsync(_settings.LoginUrl, new FormUrlEncodedContent(postData));
                // The client wrapper may return null, so this is checked before reading the body.
                if (res == null)
                {
                    return null;
                }

                var resTxt = await res.Content.ReadAsStringAsync();
                if (string.IsNullOrWhiteSpace(resTxt))
                {
                    return null;
                }

                // An unparseable response leaves the current user in place and returns it
                // unchanged.
                var user = User.FromUcTokenResponse(resTxt);
                if (user == null)
                {
                    return ud.User;
                }

                _httpClient.AccessToken = user.AccessToken;
                _httpClient.RefreshToken = user.RefreshToken;
                ud.User = user;
                // Passing IsAnon also writes USER_ANON for anonymous users, keeping their session
                // restorable after logout.
                await PersistUserString(resTxt, user.IsAnon);

                try
                {
                    var MojeFeatureObj = await _contentManager.GetContentFromServer(user.AccessToken);
                    if (!string.IsNullOrWhiteSpace(MojeFeatureObj))
                    {
                        var MojeFeatureObjFilter = JsonConvert.DeserializeObject<ContentGetFormat>(MojeFeatureObj);
                        // Keeps the first feature of each name and id pair. For example, [A/1,
                        // A/1, B/2] becomes [A/1, B/2].
                        var getData = MojeFeatureObjFilter.features.GroupBy(x => new { Name = x.properties.ContentName, Id = x.properties.Id }).Select(x => x.First()).ToList();
                        MojeFeatureObjFilter.features = getData;
                        ud.Moje = MojeFeatureObjFilter;
                    }
                }
                catch (Exception e)
                {
                    logger.Error(e, "Error in GetContentFromServer.");
                }

                ChangeLoggedInStatus(user);
                return ud.User;
            }
            catch (HttpRequestException e)
            {
                logger.Warn(e);
                return null;
            }
            catch (TaskCanceledException e)
            {
                logger.Warn(e);
                return null;
            }
            catch (Exception e)
            {
                logger.Error(e);
                return null;
            }
        }

        public async Task<bool> PasswordReset(string email)
        {
            try
            {
                // en_US selects LandingEn; any other language, including null-free unknown values,
                // selects LandingSl.
                var l = IoC.Get<Lanvatec.AppXam.Aggregators.Settings>().Language;
                string LandingUrl = "";

                if (l.Equals("en_US"))
                    LandingUrl = _settings.LandingEn;
                else
                    LandingUrl = _settings.LandingSl;

                var body = JsonConvert.SerializeObject(new PasswordResetData(email, LandingUrl));
                var res = await _httpClient.PostJsonStringAsync(_settings.PasswordResetUrl, body);
                var resTxt = await res.Content.ReadAsStringAsync();
                // The body is read, but the outcome depends only on the status code.
                return res.IsSuccessStatusCode;
            }
            catch (Exception ex)
            {
                logger.Error(ex, $"Exception when trying to reset forgotten password: {ex.Message}");
                return false;
            }
        }

        public async Task<bool> RegisterUser(string email, string name, string pass)
        {
            try
            {
                var l = IoC.Get<Lanvatec.AppXam.Aggregators.Settings>().Language;
                string LandingUrl = "";

                if (l.Equals("en_US"))
                    LandingUrl = _settings.LandingEn;
                else
                    LandingUrl = _settings.LandingSl;

                // Unlike the reset request, registration also sends the language code.
                var body = JsonConvert.SerializeObject(new RegisterData(l, email, pass, name, LandingUrl));
                var res = await _httpClient.PostJsonStringAsync(_settings.RegisterUrl, body);
                var resTxt = await res.Content.ReadAsStringAsync();
                return res.IsSuccessStatusCode;
            }
            catch (Exception e)
            {
                logger.Error(e, "Error in RegisterUser.");
                return false;
            }
        }

        /// <summary>
        /// Builds a password grant. An anonymous login sends empty credentials plus anon=1. A real
        /// login made while the current user is anonymous sends that user's refresh token as
        /// anonUserToken.
        /// </summary>
        private async Task<User> LoginUser(string username, string password, bool anon = false)
        {
            try
            {
                var postData = new List<KeyValuePair<string, string>>()
                    {
                        new KeyValuePair<string, string>("grant_type", "password"),
                        new KeyValuePair<string, string>("username", username),
                        new KeyValuePair<string, string>("password", password)
                    };
                var device = GetDevice();
                if (device != null)
                {
                    postData.Add(new KeyValuePair<string, string>("device", JsonConvert.SerializeObject(device)));
                }
                var ud = IoC.Get<UserData>();
                if (anon)
                {
                    postData.Add(new KeyValuePair<string, string>("anon", "1"));
                }
                else if (ud.User != null && ud.User.IsAnon)
                {
                    postData.Add(new KeyValuePair<string, string>("anonUserToken", ud.User.RefreshToken));
                }

                var res = await _httpClient.PostAsync(_settings.LoginUrl, new FormUrlEncodedContent(postData));
                var resTxt = await res.Content.ReadAsStringAsync();
                // ud.User is still the previous user here because LoadUser has not run yet.
                // Switching from a real account to anonymous clears the displayed list first.
                if (ud.User != null)
                {
                    if ((ud.User.IsAnon == false) && anon)
                    {
                        _eventAggregator.PublishOnBackgroundThread(new MojeResponseData(false, ud.Moje));
                    }
                }

                return await LoadUser(resTxt, anon);
            }
            catch (NullReferenceException e)
            {
                logger.Warn(e);
                return null;
            }
            catch (Exception e)
            {
                logger.Error(e, "Error in LoginUser.");
                return null;
            }
        }

        /// <summary>
        /// Parses a token response and installs the user. If parsing fails, it returns the current
        /// user with no events or persistence.
        /// </summary>
        private async Task<User> LoadUser(string res, bool anon)
        {
            try
            {
                var ud = IoC.Get<UserData>();
                var user = User.FromUcTokenResponse(res);
                if (user == null)
                {
                    return ud.User;
                }

                // The client tokens, shared UserData and storage are updated before the content
                // list is loaded. The status event then carries the new user even if the content
                // step fails.
                _httpClient.AccessToken = user.AccessToken;
                _httpClient.RefreshToken = user.RefreshToken;
                ud.User = user;
                await PersistUserString(res, anon);
                ChangeLoggedInStatus(user);

                try
                {
                    // For a real account, the server list is fetched and deduplicated. The
                    // anonymous list kept under AnonLSKey is then merged in and emptied. For
                    // example, server [A/1] and anonymous [A/1, B/2] concatenate to [A/1, A/1,
                    // B/2], dedupe to [A/1, B/2], and the stored anonymous list is saved empty.
                    if (!anon)
                    {
                        var MojeFeatureObj = JsonConvert.DeserializeObject<ContentGetFormat>(await _contentManager.GetContentFromServer(user.AccessToken));
                        var getData = MojeFeatureObj.features.GroupBy(x => new { Name = x.properties.ContentName, Id = x.properties.Id }).Select(x => x.First()).ToList();
                        MojeFeatureObj.features = getData;
                        ud.Moje = MojeFeatureObj;
                        var anonUserData = await DTStorage.Get<UserData>(_settings.AnonLSKey);
                        if (anonUserData != null)
                        {
                            if (anonUserData.Moje.features.Count > 0)
                            {
                                ud.Moje.features = ud.Moje.features.Concat(anonUserData.Moje.features.ToList()).ToList();
                                anonUserData.Moje.features.Clear();
                            }
                            // Dedupe runs again because the concatenation can reintroduce pairs
                            // already in the server list.
                            ud.Moje.features = ud.Moje.features.GroupBy(x => new { Name = x.properties.ContentName, Id = x.properties.Id }).Select(x => x.First()).ToList();
                            await DTStorage.Save(_settings.AnonLSKey, anonUserData);
                        }
                    }
                    else
                    {
                        // For an anonymous login, the first run stores the current UserData. Later
                        // runs load the stored list, deduplicate it and push each entry to the
                        // server under the new token.
                        var formResponse = await DTStorage.Get<UserData>(_settings.AnonLSKey);
                        if (formResponse == null)
                        {
                            await DTStorage.Save(_settings.AnonLSKey, ud);
                        }
                        else
                        {
                            var getData = formResponse.Moje.features.GroupBy(x => new { Name = x.properties.ContentName, Id = x.properties.Id }).Select(x => x.First()).ToList();
                            formResponse.Moje.features = getData;
                            // This reassigns only the local variable; the shared UserData keeps
                            // its own list, while the final event carries the stored one.
                            ud = formResponse;
                            foreach (var feature in formResponse.Moje.features.ToList())
                            {
                                _contentManager.SaveContentData(user.AccessToken, feature.properties.ContentName, feature.properties.Id);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    logger.Error(e, "Error in LoadUser Moje.");
                }

                // Listeners reload routes and data with the new access token and receive the
                // current Moje list.
                _eventAggregator.PublishOnBackgroundThread(new MessageGetRouteList());
                _eventAggregator.PublishOnBackgroundThread(new FetchNewData() { AccessToken = user.AccessToken });
                _eventAggregator.PublishOnBackgroundThread(new MojeResponseData(true, ud.Moje));
                return user;
            }
            catch (Exception e)
            {
                logger.Error(e, "Error in LoadUser.");
                return null;
            }
        }

        /// <summary>
        /// The state object carries the device data and, for an anonymous current user, that user's
        /// refresh token. It is sent as JSON in the state field alongside the authorization code.
        /// </summary>
        public async Task<User> ExternalLogin(State state, string authCode)
        {
            try
            {

                List<KeyValuePair<string, string>> postData = new List<KeyValuePair<string, string>>();
                var device = GetDevice();
                string anonUserToken = null;
                var ud = IoC.Get<UserData>();
                if (ud != null)
                {
                    if (ud.User?.IsAnon == true)
                    {
                        anonUserToken = ud.User.RefreshToken;
                    }
                }

                state.device = device;
                state.anonUserToken = anonUserToken;
                var jsonState = JsonConvert.SerializeObject(state);
                postData.Add(new KeyValuePair<string, string>("state", jsonState));
                postData.Add(new KeyValuePair<string, string>("code", authCode));
                var form = new FormUrlEncodedContent(postData);
                var res = await _httpClient.PostAsync(_settings.ExternalLoginUrl, form);
                var resTxt = await res.Content.ReadAsStringAsync();
                // Treated as a non-anonymous login, so the anonymous content list is merged into
                // the account.
                var user = await LoadUser(resTxt, false);
                return user;
            }
            catch (Exception e)
            {
                logger.Error(e, "Error in ExternalLogin.");
                return null;
            }
        }

        private async Task RemovePersistedUser()
        {
            try
            {
                // USER_ANON is deliberately kept so a later GetUser can restore the anonymous
                // session.
                await DTStorage.Delete(STORAGE_KEY_USER);
            }
            catch (Exception e)
            {
                logger.Error(e, "Error in RemovePersistedUser.");
            }
        }

        private async Task<User> GetPersistedUser()
        {
            try
            {
                // USER is preferred; USER_ANON is only read when USER is missing or blank.
                var udd = (string)await DTStorage.Get<string>(STORAGE_KEY_USER);
                if (string.IsNullOrWhiteSpace(udd))
                {
                    udd = (string)await DTStorage.Get<string>(STORAGE_KEY_USER_ANON);
                }
                if (string.IsNullOrWhiteSpace(udd))
                {
                    logger.Info("Cannot GetPersistedUser, no userdata found");
                    return null;
                }

                var user = User.FromUcTokenResponse(udd);
                if (user == null)
                {
                    return null;
                }

                // The client gets the restored tokens before any refresh is attempted.
                _httpClient.AccessToken = user.AccessToken;
                _httpClient.RefreshToken = user.RefreshToken;
                return user;
            }
            catch (Exception e)
            {
                logger.Error(e, "Error in GetPersistedUser.");
                return null;
            }
        }

        private async Task PersistUserString(string userString, bool isAnon)
        {
            try
            {
                // USER is always overwritten. After a real login, USER_ANON still holds the last
                // anonymous response.
                await DTStorage.Save(STORAGE_KEY_USER, userString);
                if (isAnon)
                {
                    await DTStorage.Save(STORAGE_KEY_USER_ANON, userString);
                }
            }
            catch (Exception e)
            {
                logger.Error(e, "Error in PersistUserString.");
            }
        }

        /// <summary>
        /// Always returns a new object, so the callers' null checks always pass and device data is
        /// always sent. Fields that fail to resolve stay unset.
        /// </summary>
        private DeviceDTO GetDevice()
        {
            var device = new DeviceDTO();
            try
            {
                device.Platform = Device.RuntimePlatform.ToLowerInvariant();
            }
            catch (Exception)
            {
            }
            device.NotificationToken = FCMToken;
            if (Plugin.DeviceInfo.CrossDeviceInfo.IsSupported)
            {
                try
                {
                    device.UUID = Plugin.DeviceInfo.CrossDeviceInfo.Current.Id;
                    device.Manufacturer = Plugin.DeviceInfo.CrossDeviceInfo.Current.Model;
                    device.Serial = Plugin.DeviceInfo.CrossDeviceInfo.Current.Id;
                    device.Version = Plugin.DeviceInfo.CrossDeviceInfo.Current.Version;
                }
                catch (Exception e)
                {
                    logger.Error(e, "Failed getting device data!");
                }
            }

            return device;
        }

        public async Task Handle(ContentFavourites message)
        {
            // GetUser runs first so the request uses a current token, which may belong to an
            // anonymous user.
            var user = await GetUser();
            // Adding needs the content name and id, while removal uses only the id.
            if (message.Add)
            {
                _contentManager.SaveContentData(user.AccessToken, message.ContentName, message.Id);
            }
            else
            {
                _contentManager.RemoveContentData(user.AccessToken, message.Id);
            }
        }
    }
}
