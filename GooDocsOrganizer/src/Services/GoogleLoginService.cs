/*
 * Google's sign-in address is built from the client id, the scopes and the redirect address. The
 * code that the redirect brings is traded for a refresh token, and each refresh token is traded
 * for an access token when one is needed. The signed-in account's profile is then read with that
 * access token.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using GooDocsOrganizer.Model;

namespace GooDocsOrganizer.Services
{
    /// <summary>
    /// Google's sign-in for an installed app: its redirect to a custom scheme brings the code.
    /// </summary>
    public class GoogleLoginService : LoginService
    {
        const string ClientId = "goodocsorganizer.apps.googleusercontent.com";
        const string Scope = "openid email profile https://www.googleapis.com/auth/drive https://www.googleapis.com/auth/drive.activity.readonly";
        const string TokenUrl = "https://oauth2.googleapis.com/token";

        /// <summary>
        /// access_type=offline asks Google for a refresh token along with the code; without it
        /// GetRefreshTokenAsync would find none to return.
        /// </summary>
        public override string LoginUrl => Network.Address("https://accounts.google.com/o/oauth2/v2/auth")
            + "?client_id=" + ClientId + "&redirect_uri=" + Uri.EscapeDataString(RedirectUrl)
            + "&response_type=code&access_type=offline&scope=" + Uri.EscapeDataString(Scope);

        public override string RedirectUrl => "com.goodocsorganizer:/oauth2redirect";

        public override async Task<string> GetRefreshTokenAsync(string code)
        {
            // OAuth requires this redirect_uri to match the one sent in LoginUrl, or the code is
            // refused.
            var answer = await Network.TokenAsync(TokenUrl, new Dictionary<string, string>
            {
                ["grant_type"] = "authorization_code", ["code"] = code, ["client_id"] = ClientId, ["redirect_uri"] = RedirectUrl
            });
            return (string)answer["refresh_token"];
        }

        /// <summary>
        /// Google answers a refresh with the access token only; the refresh token stays.
        /// </summary>
        public override async Task<AccessToken> RefreshTokenAsync(string refreshToken)
        {
            var answer = await Network.TokenAsync(TokenUrl, new Dictionary<string, string>
            {
                ["grant_type"] = "refresh_token", ["refresh_token"] = refreshToken, ["client_id"] = ClientId
            });
            // The refresh token passed in is kept, so the returned token can be refreshed again.
            return new AccessToken { access_token = (string)answer["access_token"], refresh_token = refreshToken };
        }

        public override async Task<UserProfile> GetUserProfileAsync(AccessToken token)
        {
            var info = await Network.JsonAsync(HttpMethod.Get, "https://www.googleapis.com/oauth2/v2/userinfo", token.access_token);
            return new UserProfile { UserInfo = info.ToObject<UserInfo>(), Token = token };
        }
    }
}
