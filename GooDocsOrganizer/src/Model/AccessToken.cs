using System.Threading.Tasks;

namespace GooDocsOrganizer.Model
{
    public class AccessToken
    {
        public string access_token { get; set; }
        public string refresh_token { get; set; }
        public DriveType DriveType { get; set; } = DriveType.GOOGLE;
        public string DriveImage { get; set; } = "gdrive_color.png";

        Services.BaseDriveService driveService;
        /// <summary>
        /// The drive service of this token's DriveType; in demo mode the demo one.
        /// </summary>
        public Services.BaseDriveService service
        {
            get
            {
                if (driveService == null)
                {
                    if (App.isDemo)
                        driveService = new Services.DemoDriveService(this);
                    else if (DriveType == DriveType.MS)
                        driveService = new Services.MicrosoftDriveService(this);
                    else
                        driveService = new Services.GoogleDriveService(this);
                }
                return driveService;
            }
        }

        /// <summary>
        /// A new access token for the refresh token, from the sign-in service in use.
        /// </summary>
        public static Task<AccessToken> RefreshTokenAsync(string refresh)
        {
            return App.networkService.RefreshTokenAsync(refresh);
        }
    }
}
