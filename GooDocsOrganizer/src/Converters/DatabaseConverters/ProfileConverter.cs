using System.Threading.Tasks;

namespace GooDocsOrganizer.Converters.DatabaseConverters
{
    /// <summary>
    /// A profile row keeps only the name, email, picture, refresh token and drive type; reading it
    /// back asks its sign-in service for a fresh access token.
    /// </summary>
    public static class ProfileConverter
    {
        public static LocalDatabase.Model.Profile ToDatabaseProfile(this Model.UserProfile profile)
        {
            LocalDatabase.Model.Profile profileConverted = new LocalDatabase.Model.Profile();
            profileConverted.ID = profile.DBId;
            profileConverted.Name = profile.Name;
            profileConverted.Email = profile.Email;
            profileConverted.Picture = profile.Picture;
            profileConverted.RefreshToken = profile.Token.refresh_token;
            profileConverted.DriveType = (int)profile.Token.DriveType;

            return profileConverted;
        }

        public static async Task<Model.UserProfile> ToUserProfileAsync(this LocalDatabase.Model.Profile dbProfile)
        {
            Model.UserProfile profile = new Model.UserProfile()
            {
                DBId = dbProfile.ID,
                // Refreshed by the service it signed in with, whose token carries its DriveType and DriveImage.
                Token = await ((Model.DriveType)dbProfile.DriveType == Model.DriveType.MS
                    ? (Services.LoginService)new Services.MicrosoftLoginService() : new Services.GoogleLoginService()).RefreshTokenAsync(dbProfile.RefreshToken),
                UserInfo = new Model.UserInfo()
                {
                    name = dbProfile.Name,
                    email = dbProfile.Email,
                    picture = dbProfile.Picture
                }
            };

            return profile;
        }
    }
}
