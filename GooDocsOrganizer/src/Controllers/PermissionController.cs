using System.Threading.Tasks;
using GooDocsOrganizer.Model;
using GooDocsOrganizer.Repositories;
using GooDocsOrganizer.ViewModel;

namespace GooDocsOrganizer
{
    /// <summary>
    /// Gives and takes access to a file on its drive, then keeps the file's Permissions, the
    /// people's AllDocs and the local cache in step.
    /// </summary>
    public class PermissionController
    {
        /// <summary>
        /// Anyone with the link can read the file.
        /// </summary>
        public static Task<Permission> GetSharedLink(DriveFile file)
        {
            return AddPermission(file, "anyone", "reader", null);
        }

        /// <summary>
        /// role is "writer", "commenter" or "reader".
        /// </summary>
        public static Task<Permission> InviteUser(string email, DriveFile file, string role)
        {
            return AddPermission(file, "user", role, email);
        }

        /// <summary>
        /// updateList reloads the documents list, so its shared marks follow the change.
        /// </summary>
        public static async Task DeletePermission(Permission permission, bool updateList)
        {
            DriveFile file = DriveFilesRepository.FilesList.Find(x => x.Permissions.Contains(permission));
            await file.driveService.DeletePermission(permission.FileId, permission.Id);

            file.Permissions.Remove(permission);
            UsersRepository.GetUser(permission.EmailAddress)?.AllDocs.Remove(file);
            await App.filesManager.SaveFilesToDatabase();

            if (updateList)
                ViewModelsHolder.Get<DocumentsListViewModel>()?.Reload();
        }

        static async Task<Permission> AddPermission(DriveFile file, string type, string role, string email)
        {
            // Every drive service gives the permission with its FileId set.
            Permission permission = await file.driveService.AddPermission(file.Id, type, role, email);
            file.Permissions.Add(permission);

            // A person new to the files joins the people list with this one file.
            if (email != null)
                UsersRepository.AddAccess(UsersRepository.UsersList, email, permission, file);
            await App.filesManager.SaveFilesToDatabase();

            return permission;
        }
    }
}
