using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Google.Apis.DriveActivity.v2.Data;
using GooDocsOrganizer.Model;
using GooDocsOrganizer.Repositories;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GooDocsOrganizer.Services
{
    /// <summary>
    /// Google Drive of one account.
    /// </summary>
    public class GoogleDriveService : BaseDriveService
    {
        public GoogleDriveService(AccessToken token) : base(token)
        {
        }

        /// <summary>
        /// The files of a Drive v3 files list ({"files":[...]}) for the account. Parent is the
        /// first parent found among these or the known files, else the account's email: the
        /// account's root and files shared from elsewhere sit in the account's folder.
        /// </summary>
        public static List<DriveFile> ToDriveFiles(string filesListJson, UserProfile profile, IEnumerable<DriveFile> known = null)
        {
            List<DriveFile> files = JsonConvert.DeserializeObject<FilesList>(filesListJson).files ?? new List<DriveFile>();
            var ids = new HashSet<string>(files.Concat(known ?? Enumerable.Empty<DriveFile>()).Select(x => x.Id));

            foreach (var file in files)
            {
                file.UserProfile = profile;
                file.Parent = file.Parents?.FirstOrDefault(ids.Contains) ?? profile.Email;
                file.Owners.ForEach(x => x.FileId = file.Id);
                file.Permissions.ForEach(x => x.FileId = file.Id);
            }

            return files;
        }

        class FilesList
        {
            public List<DriveFile> files { get; set; }
        }

        const string Files = "https://www.googleapis.com/drive/v3/files";
        const string FileFields = "id,name,mimeType,parents,ownedByMe,explicitlyTrashed,createdTime,modifiedTime,viewedByMeTime,modifiedByMeTime,"
            + "owners(displayName,emailAddress,photoLink),permissions(id,type,role,emailAddress,displayName,photoLink)";

        /// <summary>
        /// Every page of a files list query as the JSON of one files list; a null q lists every
        /// file the account can open, trashed ones too.
        /// </summary>
        async Task<string> ListAsync(string q)
        {
            var files = new JArray();
            string page = null;
            do
            {
                var list = await Send(HttpMethod.Get, Files + "?pageSize=1000&fields=" + Uri.EscapeDataString("nextPageToken,files(" + FileFields + ")")
                    + (q == null ? "" : "&q=" + Uri.EscapeDataString(q)) + (page == null ? "" : "&pageToken=" + Uri.EscapeDataString(page)));
                files.Merge(list["files"]);
                page = (string)list["nextPageToken"];
            } while (page != null);
            return new JObject { ["files"] = files }.ToString();
        }

        public override async Task<List<DriveFile>> GetDriveFiles(UserProfile profile)
        {
            return ToDriveFiles(await ListAsync(null), profile);
        }

        /// <summary>
        /// The account's folders are asked for too, so a changed file finds its parent.
        /// </summary>
        public override async Task<List<DriveFile>> GetDriveModifiedFiles(string time, UserProfile profile)
        {
            string after = DateTime.Parse(time, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal).ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'");
            var folders = ToDriveFiles(await ListAsync("mimeType = '" + MimeType.Folder + "'"), profile);
            return ToDriveFiles(await ListAsync("modifiedTime > '" + after + "'"), profile, folders);
        }

        /// <summary>
        /// An empty parent puts the file in the root folder.
        /// </summary>
        public override async Task<DriveFile> Create(string name, string mimeType, string parent)
        {
            var file = await Send(HttpMethod.Post, Files + "?fields=" + Uri.EscapeDataString(FileFields), new
            {
                name,
                mimeType,
                parents = string.IsNullOrEmpty(parent) ? null : new[] { parent }
            });
            return ToDriveFiles(new JObject { ["files"] = new JArray(file) }.ToString(), Profile, DriveFilesRepository.FilesList)[0];
        }

        public override Task RenameFile(string id, string name)
        {
            return Send(new HttpMethod("PATCH"), Files + "/" + id, new { name });
        }

        public override Task MoveFileToTrash(string id)
        {
            return Send(new HttpMethod("PATCH"), Files + "/" + id, new { trashed = true });
        }

        public override string GetPreviewLink(string id)
        {
            return Network.Address("https://drive.google.com/file/d/" + id + "/preview");
        }

        /// <summary>
        /// A document exports to one HTML page; a spreadsheet to a zip of one HTML page a sheet
        /// and its stylesheet, which comes last. A sheet name keeps only that sheet.
        /// </summary>
        public override async Task<Dictionary<string, string>> DownloadTable(string id, string mimeType, string sheet)
        {
            var pages = new Dictionary<string, string>();
            if (mimeType != MimeType.SpreadSheet)
            {
                var html = await (await Network.SendAsync(HttpMethod.Get, Files + "/" + id + "/export?mimeType=text%2Fhtml", token.access_token)).ReadAsStringAsync();
                pages[DriveFilesRepository.GetFileById(id)?.Name ?? id] = html;
                return pages;
            }

            var zip = await (await Network.SendAsync(HttpMethod.Get, Files + "/" + id + "/export?mimeType=application%2Fzip", token.access_token)).ReadAsStreamAsync();
            var styles = new Dictionary<string, string>();
            using (var archive = new ZipArchive(zip))
            {
                foreach (var entry in archive.Entries)
                {
                    string text;
                    using (var reader = new StreamReader(entry.Open()))
                        text = await reader.ReadToEndAsync();
                    string name = Path.GetFileNameWithoutExtension(entry.Name);
                    if (entry.Name.EndsWith(".html") && (string.IsNullOrEmpty(sheet) || sheet == name))
                        pages[name] = text;
                    else if (entry.Name.EndsWith(".css"))
                        styles[entry.FullName] = text;
                }
            }
            foreach (var style in styles)
                pages[style.Key] = style.Value;
            return pages;
        }

        /// <summary>
        /// type "user" with the person's email, or "anyone" for a link that anyone can open.
        /// </summary>
        public override async Task<Permission> AddPermission(string fileId, string type, string role, string email)
        {
            var permission = (await Send(HttpMethod.Post, Files + "/" + fileId + "/permissions?fields=id,type,role,emailAddress,displayName,photoLink",
                new { type, role, emailAddress = email })).ToObject<Permission>();
            permission.FileId = fileId;
            return permission;
        }

        public override Task DeletePermission(string fileId, string permissionId)
        {
            return Send(HttpMethod.Delete, Files + "/" + fileId + "/permissions/" + permissionId);
        }

        /// <summary>
        /// Drive Activity's query of the whole drive, every page of it.
        /// </summary>
        public override async Task<List<DriveActivity>> GetActivities()
        {
            var activities = new List<DriveActivity>();
            string page = null;
            do
            {
                var answer = await Send(HttpMethod.Post, "https://driveactivity.googleapis.com/v2/activity:query", new
                {
                    pageSize = 100,
                    pageToken = page
                });
                activities.AddRange(answer["activities"]?.ToObject<List<DriveActivity>>() ?? new List<DriveActivity>());
                page = (string)answer["nextPageToken"];
            } while (page != null);
            return activities;
        }
    }
}
