/*
 * Both methods copy plain fields between the cached row and the in-memory file; neither touches
 * the database, and FilesManager calls them when saving and loading.
 */
namespace GooDocsOrganizer.Converters.DatabaseConverters
{
    /// <summary>
    /// Copies the stored fields both ways, with DBId/ID and Id/FileId renamed and the account as
    /// ProfileId; permissions, owners and the profile itself are joined by FilesManager.
    /// </summary>
    public class DriveFileConverter
    {
        public static LocalDatabase.Model.DriveFile ToDatabaseFile(Model.DriveFile file)
        {
            LocalDatabase.Model.DriveFile fileConverted = new LocalDatabase.Model.DriveFile();
            // Comes from DBId, which SaveFilesToDatabase sets from each saved row's ID after
            // writing.
            fileConverted.ID = file.DBId;
            fileConverted.FileId = file.Id;
            // UserProfile must be set or this throws NullReferenceException; GetFilesFromDatabase
            // later uses ProfileId to find the account and skips rows it cannot match.
            fileConverted.ProfileId = file.UserProfile.DBId;
            fileConverted.Name = file.Name;
            fileConverted.MimeType = file.MimeType;
            fileConverted.CreatedTime = file.CreatedTime;
            fileConverted.ModifiedTime = file.ModifiedTime;
            fileConverted.ViewedByMeTime = file.ViewedByMeTime;
            fileConverted.ModifiedByMeTime = file.ModifiedByMeTime;
            fileConverted.OwnedByMe = file.OwnedByMe;
            // Only the single Parent id is stored; Parents, IsProfileFolder and a set MimeImage
            // are not, so they come back at their defaults.
            fileConverted.Parent = file.Parent;
            fileConverted.ExplicitlyTrashed = file.ExplicitlyTrashed;

            return fileConverted;
        }

        /// <summary>
        /// Owners and Permissions start as empty lists and UserProfile as null until the caller
        /// fills them.
        /// </summary>
        public static Model.DriveFile ToDriveFile(LocalDatabase.Model.DriveFile dbFile)
        {
            Model.DriveFile file = new Model.DriveFile()
            {
                DBId = dbFile.ID,
                Id = dbFile.FileId,
                Name = dbFile.Name,
                MimeType = dbFile.MimeType,
                CreatedTime = dbFile.CreatedTime,
                ModifiedTime = dbFile.ModifiedTime,
                ViewedByMeTime = dbFile.ViewedByMeTime,
                ModifiedByMeTime = dbFile.ModifiedByMeTime,
                OwnedByMe = dbFile.OwnedByMe,
                Parent = dbFile.Parent,
                ExplicitlyTrashed = dbFile.ExplicitlyTrashed
            };

            return file;
        }
    }
}
