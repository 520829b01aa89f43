using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GooDocsOrganizer.Converters.DatabaseConverters;
using GooDocsOrganizer.Model;
using GooDocsOrganizer.Repositories;
using LocalDatabase.Model;

namespace GooDocsOrganizer.Controllers
{
    /// <summary>
    /// Keeps DriveFilesRepository in the local database (files, their permissions and owners, each
    /// file under its account's ProfileId) and builds the people list from the files.
    /// </summary>
    public class FilesManager
    {
        /// <summary>
        /// Replaces the three tables with the repository's files; each file then carries the id of
        /// its row. A file seen by two accounts stores its permissions and owners once.
        /// </summary>
        public async Task SaveFilesToDatabase()
        {
            List<Model.DriveFile> files = DriveFilesRepository.FilesList.ToList();
            List<Model.DriveFile> uniqueFiles = files.GroupBy(x => x.Id).Select(x => x.First()).ToList();

            List<DatabaseTable> dbFiles = files.Select(x => (DatabaseTable)DriveFileConverter.ToDatabaseFile(x)).ToList();
            await App.Database.GetTableController<LocalDatabase.Model.DriveFile>().SaveAllAsync(dbFiles);
            for (int i = 0; i < files.Count; i++)
                files[i].DBId = dbFiles[i].ID;

            await App.Database.GetTableController<LocalDatabase.Model.Permission>().SaveAllAsync(uniqueFiles
                .SelectMany(x => x.Permissions).Select(x => (DatabaseTable)PermissionConverter.ToDatabasePermission(x)).ToList());
            await App.Database.GetTableController<LocalDatabase.Model.User>().SaveAllAsync(uniqueFiles
                .SelectMany(x => x.Owners).Select(x => (DatabaseTable)UserConverter.ToDatabaseUser(x)).ToList());
        }

        /// <summary>
        /// Files of accounts no longer signed in are left out.
        /// </summary>
        public async Task<List<Model.DriveFile>> GetFilesFromDatabase()
        {
            var permissions = (await App.Database.GetTableController<LocalDatabase.Model.Permission>().GetAsync()).ToLookup(x => x.FileId);
            var owners = (await App.Database.GetTableController<LocalDatabase.Model.User>().GetAsync()).ToLookup(x => x.FileId);
            var files = new List<Model.DriveFile>();

            foreach (var dbFile in await App.Database.GetTableController<LocalDatabase.Model.DriveFile>().GetAsync())
            {
                UserProfile profile = ProfilesRepository.profiles.Find(x => x.DBId == dbFile.ProfileId);
                if (profile == null)
                    continue;

                Model.DriveFile file = DriveFileConverter.ToDriveFile(dbFile);
                file.UserProfile = profile;
                file.Permissions = permissions[dbFile.FileId].Select(PermissionConverter.ToPermission).ToList();
                file.Owners = owners[dbFile.FileId].Select(UserConverter.ToUser).ToList();
                files.Add(file);
            }

            return files;
        }

        /// <summary>
        /// One person per email among the files' permissions, with every file they can open; their
        /// Pelnoza ids are the Pelnoza service's to fill.
        /// </summary>
        public void GetUsers()
        {
            var users = new List<DriveUser>();

            foreach (var file in DriveFilesRepository.FilesList)
            {
                foreach (var permission in file.Permissions)
                {
                    if (!string.IsNullOrEmpty(permission.EmailAddress))
                        UsersRepository.AddAccess(users, permission.EmailAddress, permission, file);
                }
            }

            UsersRepository.UsersList = users;
        }

        /// <summary>
        /// Empties the cached tables and the files held in memory; VACUUM gives the freed space
        /// back, so the cache size shrinks. Signed-in profiles and settings stay.
        /// </summary>
        public async Task ClearAllData()
        {
            await App.Database.GetTableController<LocalDatabase.Model.DriveFile>().ClearTable();
            await App.Database.GetTableController<LocalDatabase.Model.Permission>().ClearTable();
            await App.Database.GetTableController<LocalDatabase.Model.User>().ClearTable();
            await App.Database.GetTableController<LocalDatabase.Model.DriveFile>().RunQueryAsync("VACUUM");

            DriveFilesRepository.FilesList = new List<Model.DriveFile>();
            UsersRepository.UsersList = new List<DriveUser>();
        }
    }
}
