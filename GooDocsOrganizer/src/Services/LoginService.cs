using System.Threading.Tasks;
using GooDocsOrganizer.Model;

namespace GooDocsOrganizer.Services
{
    /// <summary>
    /// A sign-in service: its sign-in page, the code it redirects with, and the tokens and
    /// profile it gives for it.
    /// </summary>
    public abstract class LoginService
    {
        public abstract string LoginUrl { get; }
        public abstract string RedirectUrl { get; }
        /// <summary>
        /// Exchanges the code from the redirect for the refresh token.
        /// </summary>
        public abstract Task<string> GetRefreshTokenAsync(string code);
        public abstract Task<AccessToken> RefreshTokenAsync(string refreshToken);
        public abstract Task<UserProfile> GetUserProfileAsync(AccessToken token);
    }
}
