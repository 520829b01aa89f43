/*
 * Signs a user in to a Microsoft account with the OAuth authorization-code flow and turns the
 * results into tokens and a profile. LoginUrl asks for a code sent to RedirectUrl.
 * GetRefreshTokenAsync trades that code for a refresh token. RefreshTokenAsync trades the refresh
 * token for an access token. GetUserProfileAsync reads Graph's /me with that access token. Both
 * token calls post forms through Network.TokenAsync to the same token endpoint and share the
 * client id, scope and redirect constants.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using GooDocsOrganizer.Model;

namespace GooDocsOrganizer.Services
{
    /// <summary>
    /// Microsoft's sign-in for a native app, for OneDrive through Microsoft Graph.
    /// </summary>
    public class MicrosoftLoginService : LoginService
    {
        const string ClientId = "goodocsorganizer";
        /// <summary>
        /// offline_access is the scope that makes the token endpoint return a refresh_token.
        /// </summary>
        const string Scope = "offline_access User.Read Files.ReadWrite.All";
        const string Authority = "https://login.microsoftonline.com/common/oauth2/v2.0/";

        /// <summary>
        /// response_mode=query puts the code in the redirect's query string; the redirect and the
        /// scope are escaped because they hold ':', '/' and spaces.
        /// </summary>
        public override string LoginUrl => Network.Address(Authority + "authorize")
            + "?client_id=" + ClientId + "&redirect_uri=" + Uri.EscapeDataString(RedirectUrl)
            + "&response_type=code&response_mode=query&scope=" + Uri.EscapeDataString(Scope);

        /// <summary>
        /// The token request repeats this value exactly, as OAuth requires it to match the one in
        /// the authorize request.
        /// </summary>
        public override string RedirectUrl => "msauth.com.goodocsorganizer://auth";

        public override async Task<string> GetRefreshTokenAsync(string code)
        {
            var answer = await Network.TokenAsync(Authority + "token", new Dictionary<string, string>
            {
                ["grant_type"] = "authorization_code", ["code"] = code, ["client_id"] = ClientId, ["redirect_uri"] = RedirectUrl, ["scope"] = Scope
            });
            // A failed answer has already thrown in Network.SendAsync; a success without the field
            // gives null.
            return (string)answer["refresh_token"];
        }

        public override async Task<AccessToken> RefreshTokenAsync(string refreshToken)
        {
            var answer = await Network.TokenAsync(Authority + "token", new Dictionary<string, string>
            {
                ["grant_type"] = "refresh_token", ["refresh_token"] = refreshToken, ["client_id"] = ClientId, ["scope"] = Scope
            });
            return new AccessToken
            {
                access_token = (string)answer["access_token"],
                refresh_token = (string)answer["refresh_token"] ?? refreshToken,
                DriveType = DriveType.MS,
                DriveImage = "onedrive_color.png"
            };
        }

        /// <summary>
        /// Graph's /me as the profile JSON the app keeps.
        /// </summary>
        public override async Task<UserProfile> GetUserProfileAsync(AccessToken token)
        {
            var me = await Network.JsonAsync(HttpMethod.Get, "https://graph.microsoft.com/v1.0/me", token.access_token);
            // Missing Graph fields become null; the email falls back to userPrincipalName when
            // mail is absent or null.
            var info = new UserInfo
            {
                id = (string)me["id"],
                email = (string)me["mail"] ?? (string)me["userPrincipalName"],
                name = (string)me["displayName"],
                given_name = (string)me["givenName"],
                family_name = (string)me["surname"],
                locale = (string)me["preferredLanguage"]
            };
            return new UserProfile { UserInfo = info, Token = token };
        }
    }
}
