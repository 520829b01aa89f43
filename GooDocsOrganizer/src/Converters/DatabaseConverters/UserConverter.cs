/*
 * Copies the five user fields between the app's User model and the database User, mapping DBId to
 * ID and back, so a round trip keeps all five.
 */
namespace GooDocsOrganizer.Converters.DatabaseConverters
{
    public class UserConverter
    {
        /// <summary>
        /// A null argument throws NullReferenceException on the first field read.
        /// </summary>
        public static LocalDatabase.Model.User ToDatabaseUser(Model.User user)
        {
            LocalDatabase.Model.User userConverted = new LocalDatabase.Model.User();
            userConverted.ID = user.DBId;
            userConverted.DisplayName = user.DisplayName;
            userConverted.EmailAddress = user.EmailAddress;
            userConverted.FileId = user.FileId;
            userConverted.PhotoLink = user.PhotoLink;

            return userConverted;
        }

        public static Model.User ToUser(LocalDatabase.Model.User dbUser)
        {
            Model.User user = new Model.User()
            {
                DBId = dbUser.ID,
                EmailAddress = dbUser.EmailAddress,
                DisplayName = dbUser.DisplayName,
                FileId = dbUser.FileId,
                PhotoLink = dbUser.PhotoLink
            };

            return user;
        }
    }
}
