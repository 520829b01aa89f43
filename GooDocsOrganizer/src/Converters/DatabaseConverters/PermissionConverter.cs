/*
 * Both directions are plain property copies with no checks or conversions, used by FilesManager
 * when it rewrites and reloads the permission table.
 */
namespace GooDocsOrganizer.Converters.DatabaseConverters
{
    /// <summary>
    /// Copies every field both ways, with DBId/ID and Id/PermissionId as the renamed pairs.
    /// </summary>
    public class PermissionConverter
    {
        public static LocalDatabase.Model.Permission ToDatabasePermission(Model.Permission permission)
        {
            LocalDatabase.Model.Permission permissionConverted = new LocalDatabase.Model.Permission();
            permissionConverted.ID = permission.DBId;
            permissionConverted.PermissionId = permission.Id;
            // This is the drive's file id, not a row id; GetFilesFromDatabase groups permission
            // rows by it, so every account's copy of a file gets the same rows.
            permissionConverted.FileId = permission.FileId;
            permissionConverted.Role = permission.Role;
            permissionConverted.Type = permission.Type;
            permissionConverted.Kind = permission.Kind;
            permissionConverted.DisplayName = permission.DisplayName;
            // GetUsers and DriveFile.Role match people by this, and GetUsers skips a null or empty
            // email.
            permissionConverted.EmailAddress = permission.EmailAddress;
            // Copied as is; no converter step drops permissions marked Deleted.
            permissionConverted.Deleted = permission.Deleted;
            permissionConverted.PhotoLink = permission.PhotoLink;

            return permissionConverted;
        }

        public static Model.Permission ToPermission(LocalDatabase.Model.Permission dbPermission)
        {
            Model.Permission permission = new Model.Permission()
            {
                DBId = dbPermission.ID,
                Id = dbPermission.PermissionId,
                FileId = dbPermission.FileId,
                Role = dbPermission.Role,
                Type = dbPermission.Type,
                Kind = dbPermission.Kind,
                DisplayName = dbPermission.DisplayName,
                EmailAddress = dbPermission.EmailAddress,
                Deleted = dbPermission.Deleted,
                PhotoLink = dbPermission.PhotoLink
            };

            return permission;
        }
    }
}
