/*
 * Builds a signed-in user from a token endpoint's JSON reply. FromUcTokenResponse reads the access
 * and refresh tokens, decodes the access token's payload into Payload, and collects its role claim
 * into Roles. The computed properties then read everything from that payload. IsExpired uses the
 * exp claim to decide when the token should be renewed. UserData pairs a User with a
 * ContentGetFormat that starts out empty.
 */
using NLog;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Text;
using System.Linq;
using Newtonsoft.Json;
using System.IdentityModel.Tokens.Jwt;
using JallaTro.Data.Types.Content;

namespace JallaTro.Data
{
    public class User
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }

        public Payload AccessTokenPayload { get; set; }
        public string[] Roles { get; set; }

        /// <summary>
        /// Claims hold Unix seconds, so they are added to the UTC epoch; an Exp of 90 gives the
        /// epoch plus 90 seconds. Unlike the members below, these two throw if AccessTokenPayload
        /// is null.
        /// </summary>
        public DateTime Nbf => new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(AccessTokenPayload.Nbf);
        public DateTime Exp => new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(AccessTokenPayload.Exp);
        public string Name => AccessTokenPayload?.GivenName;

        public string NameId => AccessTokenPayload?.NameId;

        public string Email => AccessTokenPayload?.Email;

        /// <summary>
        /// Only the exact claim value "1" counts as anonymous; a missing payload or claim gives
        /// false.
        /// </summary>
        public bool IsAnon => AccessTokenPayload?.Anon == "1";


        /// <summary>
        /// Returns null on blank input, on any parse failure, or when there is no usable access
        /// token; otherwise returns a user with a non-null payload.
        /// </summary>
        public static User FromUcTokenResponse(string TokenResponseJson)
        {
            if (string.IsNullOrWhiteSpace(TokenResponseJson))
            {
                logger.Error("FromUcTokenResponse IsNullOrWhiteSpace input");
                return null;
            }

            try
            {
                var user = new User();
                var jresponse = JObject.Parse(TokenResponseJson);
                user.AccessToken = (string)jresponse["access_token"];
                user.RefreshToken = (string)jresponse["refresh_token"];

                // With a blank access token the payload stays null, and the check further down
                // turns that into a null result.
                if (!string.IsNullOrWhiteSpace(user.AccessToken))
                {
                    var jaccess = JObject.Parse(Decode(user.AccessToken));
                    user.AccessTokenPayload = jaccess.ToObject<Payload>();

                    try
                    {
                        var role = jaccess["role"];
                        // Roles starts empty so that a missing claim, a claim of another JSON
                        // shape, or a failure inside this block all leave an empty array rather
                        // than null.
                        user.Roles = new string[] { };
                        if (role != null)
                        {
                            // The role claim may be an array of strings or a single string; a
                            // single value becomes a one-element array.
                            if (role is JArray jsonArray)
                            {
                                user.Roles = jsonArray.Select(x => x.Value<string>()).ToArray();
                            }
                            else if (role is JValue jsonPrimitive)
                            {
                                user.Roles = new string[] { jsonPrimitive.Value<string>() };
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Role errors are only logged, so a user with a valid payload is still
                        // returned, with whatever Roles held at that point.
                        logger.Error(e, $"Exception parsing user roles, uid={jaccess?.Value<string>("nameid")}");
                    }
                }

                if (user.AccessTokenPayload == null)
                    return null;

                return user;
            }
            catch (Exception e)
            {
                logger.Error(e, $"Exception during login: {e.Message}");
                return null;
            }
        }

        /// <summary>
        /// Treats the token as expired once less than five minutes remain, so it is renewed early;
        /// with four minutes left, 4 &lt; 5 gives true.
        /// </summary>
        public bool IsExpired()
        {
            return (Exp - DateTime.UtcNow) < TimeSpan.FromMinutes(5);
        }

        /// <summary>
        /// Only parses the token and reserializes its payload claims as JSON. A string that is not
        /// a JWT makes the cast null and the call throw; FromUcTokenResponse catches this.
        /// </summary>
        public static string Decode(string accessToken)
        {
            var handler = new JwtSecurityTokenHandler();
            string Decoded = (handler.ReadToken(accessToken) as JwtSecurityToken).Payload.SerializeToJson();

            return Decoded;
        }

        /// <summary>
        /// Produces standard Base64 of the UTF-8 bytes, padded with '=' to a multiple of four
        /// characters.
        /// </summary>
        public static string Encode(string Decoded)
        {
            var Encoded = Convert.ToBase64String(Encoding.UTF8.GetBytes(Decoded));
            int mod4 = Encoded.Length % 4;
            if (mod4 > 0)
            {
                Encoded += new string('=', 4 - mod4);
            }

            return Encoded;
        }
    }

    public class Payload
    {
        [JsonProperty("nameid")]
        public string NameId { get; set; }
        [JsonProperty("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/anonymous")]
        public string Anon { get; set; }
        [JsonProperty("uc.TokenType")]
        public string TokenType { get; set; }
        [JsonProperty("email")]
        public string Email { get; set; }
        [JsonProperty("given_name")]
        public string GivenName { get; set; }
        [JsonProperty("uc.Language")]
        public string UCLanguage { get; set; }
        [JsonProperty("iss")]
        public string Iss { get; set; }
        [JsonProperty("aud")]
        public string Aud { get; set; }
        [JsonProperty("exp")]
        public int Exp { get; set; }
        [JsonProperty("nbf")]
        public int Nbf { get; set; }
    }

    public class UserData
    {
        private User user;
        private ContentGetFormat moje;

        public User User
        {
            get
            {
                return user;
            }

            set
            {
                user = value;
            }
        }

        public ContentGetFormat Moje
        {
            get
            {
                return moje;
            }

            set
            {
                moje = value;
            }
        }

        public UserData()
        {
            // Moje starts as a ContentGetFormat built from a time 1000 days before now and an
            // empty ContentPostFormat list.
            this.Moje = new ContentGetFormat(DateTime.UtcNow.Subtract(TimeSpan.FromDays(1000)), new List<ContentPostFormat>());
        }
    }
}
