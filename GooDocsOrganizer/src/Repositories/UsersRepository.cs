using System.Collections.Generic;
using System.Linq;
using GooDocsOrganizer.Model;

namespace GooDocsOrganizer.Repositories
{
    /// <summary>
    /// People with access to the files, one per email; FilesManager.GetUsers builds the list.
    /// </summary>
    public class UsersRepository
    {
        public static List<DriveUser> UsersList = new List<DriveUser>();

        /// <summary>
        /// Returns null when no user has that email.
        /// </summary>
        public static DriveUser GetUser(string email)
        {
            return UsersList.Find(x => x.Email == email);
        }

        /// <summary>
        /// The person of email, added to users when new, can open the file.
        /// </summary>
        public static void AddAccess(List<DriveUser> users, string email, Permission permission, DriveFile file)
        {
            DriveUser user = users.Find(x => x.Email == email);
            if (user == null)
            {
                user = new DriveUser() { Name = permission.DisplayName ?? email, Email = email, Photo = permission.PhotoLink };
                users.Add(user);
            }
            if (!user.AllDocs.Contains(file))
                user.AllDocs.Add(file);
        }

        /// <summary>
        /// Everyone but the signed-in accounts who can open at least one file they own.
        /// </summary>
        public static List<DriveUser> GetUsersWithMyDocsAccess()
        {
            return UsersList.Where(x => !ProfilesRepository.ContainsEmail(x.Email) && x.AllDocs.Any(f => f.OwnedByMe)).ToList();
        }
    }
}
