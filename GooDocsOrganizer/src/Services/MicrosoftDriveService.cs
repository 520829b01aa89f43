using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Google.Apis.DriveActivity.v2.Data;
using GooDocsOrganizer.Model;
using Newtonsoft.Json.Linq;

namespace GooDocsOrganizer.Services
{
    /// <summary>
    /// OneDrive of one account, through Microsoft Graph. Every item is the account's own; a file
    /// shared by a link carries an "anyone" permission.
    /// </summary>
    public class MicrosoftDriveService : BaseDriveService
    {
        const string Drive = "https://graph.microsoft.com/v1.0/me/drive";

        public MicrosoftDriveService(AccessToken token) : base(token)
        {
        }

        /// <summary>
        /// A drive item as a file; items of the root folder sit in the account's folder.
        /// </summary>
        static DriveFile ToDriveFile(JToken item, UserProfile profile, string rootId)
        {
            string id = (string)item["id"];
            string parent = (string)item["parentReference"]?["id"];
            var file = new DriveFile
            {
                Id = id,
                Name = (string)item["name"],
                MimeType = item["folder"] != null ? "folder" : (string)item["file"]?["mimeType"],
                Parents = new List<string> { parent },
                Parent = parent == null || parent == rootId ? profile.Email : parent,
                OwnedByMe = true,
                ExplicitlyTrashed = item["deleted"] != null,
                CreatedTime = (DateTime)item["createdDateTime"],
                ModifiedTime = (DateTime)item["lastModifiedDateTime"],
                UserProfile = profile
            };
            file.ViewedByMeTime = file.ModifiedByMeTime = file.ModifiedTime;
            file.Owners.Add(new Model.User { DisplayName = profile.Name, EmailAddress = profile.Email, PhotoLink = profile.Picture, FileId = id });
            file.Permissions.Add(new Permission { Id = profile.UserInfo.id, FileId = id, Type = "user", Role = "owner", EmailAddress = profile.Email, DisplayName = profile.Name });
            if ((string)item["shared"]?["scope"] == "anonymous")
                file.Permissions.Add(new Permission { FileId = id, Type = "anyone", Role = "reader" });
            return file;
        }

        /// <summary>
        /// Every page of the drive's delta: all its items, or with a token those changed since it.
        /// </summary>
        async Task<List<DriveFile>> Delta(string deltaToken, UserProfile profile)
        {
            string rootId = (string)(await Send(HttpMethod.Get, Drive + "/root"))["id"];
            var files = new List<DriveFile>();
            string address = Drive + "/root/delta" + (deltaToken == null ? "" : "?token=" + Uri.EscapeDataString(deltaToken));
            while (address != null)
            {
                var page = await Send(HttpMethod.Get, address);
                files.AddRange(page["value"].Where(x => x["root"] == null).Select(x => ToDriveFile(x, profile, rootId)));
                address = (string)page["@odata.nextLink"];
            }
            return files;
        }

        public override Task<List<DriveFile>> GetDriveFiles(UserProfile profile)
        {
            return Delta(null, profile);
        }

        /// <summary>
        /// Graph's delta takes a time as its token; items deleted since come back trashed.
        /// </summary>
        public override Task<List<DriveFile>> GetDriveModifiedFiles(string time, UserProfile profile)
        {
            var after = DateTime.Parse(time, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
            return Delta(after.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'"), profile);
        }

        /// <summary>
        /// The app's document and spreadsheet become Word and Excel files; an empty parent is the
        /// root folder, and a name already there gets a number.
        /// </summary>
        public override async Task<DriveFile> Create(string name, string mimeType, string parent)
        {
            if (mimeType == MimeType.Document && !name.EndsWith(".docx")) name += ".docx";
            if (mimeType == MimeType.SpreadSheet && !name.EndsWith(".xlsx")) name += ".xlsx";
            var body = new JObject { ["name"] = name, ["@microsoft.graph.conflictBehavior"] = "rename" };
            body[mimeType == MimeType.Folder ? "folder" : "file"] = new JObject();
            var item = await Send(HttpMethod.Post, Drive + (string.IsNullOrEmpty(parent) ? "/root" : "/items/" + parent) + "/children", body);
            return ToDriveFile(item, Profile, string.IsNullOrEmpty(parent) ? (string)item["parentReference"]?["id"] : null);
        }

        public override Task RenameFile(string id, string name)
        {
            return Send(new HttpMethod("PATCH"), Drive + "/items/" + id, new { name });
        }

        /// <summary>
        /// A deleted item goes to OneDrive's recycle bin.
        /// </summary>
        public override Task MoveFileToTrash(string id)
        {
            return Send(HttpMethod.Delete, Drive + "/items/" + id);
        }

        public override string GetPreviewLink(string id)
        {
            return Network.Address("https://onedrive.live.com/edit.aspx?resid=" + id);
        }

        /// <summary>
        /// OneDrive files open on OneDrive's own page, so there is nothing to download.
        /// </summary>
        public override Task<Dictionary<string, string>> DownloadTable(string id, string mimeType, string sheet)
        {
            return Task.FromResult(new Dictionary<string, string>());
        }

        /// <summary>
        /// "anyone" makes a view link; "user" invites the person, "writer" to edit, else to read.
        /// </summary>
        public override async Task<Permission> AddPermission(string fileId, string type, string role, string email)
        {
            string roles = role == "writer" ? "write" : "read";
            if (type == "anyone")
            {
                var link = await Send(HttpMethod.Post, Drive + "/items/" + fileId + "/createLink", new { type = "view", scope = "anonymous" });
                return new Permission { Id = (string)link["id"], FileId = fileId, Type = "anyone", Role = "reader" };
            }
            var invited = (await Send(HttpMethod.Post, Drive + "/items/" + fileId + "/invite", new
            {
                recipients = new[] { new { email } },
                roles = new[] { roles },
                requireSignIn = true,
                sendInvitation = true
            }))["value"][0];
            return new Permission
            {
                Id = (string)invited["id"], FileId = fileId, Type = "user", Role = role, EmailAddress = email,
                DisplayName = (string)invited["grantedTo"]?["user"]?["displayName"]
            };
        }

        public override Task DeletePermission(string fileId, string permissionId)
        {
            return Send(HttpMethod.Delete, Drive + "/items/" + fileId + "/permissions/" + permissionId);
        }

        /// <summary>
        /// Graph keeps no activity list for OneDrive items: a OneDrive account has none.
        /// </summary>
        public override Task<List<DriveActivity>> GetActivities()
        {
            return Task.FromResult(new List<DriveActivity>());
        }
    }
}
