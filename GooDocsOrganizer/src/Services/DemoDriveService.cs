/*
 * Serves a demo drive from two embedded JSON resources that are parsed on first use and then
 * edited in place. Every call reaches the data through Files or Activities, which return the same
 * cached arrays, so edits made through one token's service show up for all. Writes change a file's
 * JObject and then call Changed, which stamps its times and records an activity; reads turn the
 * whole tree back into DriveFile objects through GoogleDriveService.ToDriveFiles.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Google.Apis.DriveActivity.v2.Data;
using GooDocsOrganizer.Helpers;
using GooDocsOrganizer.Model;
using Newtonsoft.Json.Linq;

namespace GooDocsOrganizer.Services
{
    /// <summary>
    /// The demo account's drive: the files list and activities of the embedded demofiles.json and
    /// demoactivities.json, in the shapes the Drive APIs give. Changes stay in memory for the run,
    /// shared by every token's demo service, and each one is recorded as an activity.
    /// </summary>
    public class DemoDriveService : BaseDriveService
    {
        /// <summary>
        /// Static, so every instance shares one parsed tree; null until Files or Activities first
        /// loads it.
        /// </summary>
        static JObject filesList;
        static JObject activitiesList;

        public DemoDriveService(AccessToken token) : base(token)
        {
        }

        static async Task<JArray> Files()
        {
            if (filesList == null)
                filesList = JObject.Parse(await Functions.LoadTextFromResource("demofiles.json"));
            return (JArray)filesList["files"];
        }

        static async Task<JArray> Activities()
        {
            if (activitiesList == null)
                activitiesList = JObject.Parse(await Functions.LoadTextFromResource("demoactivities.json"));
            return (JArray)activitiesList["activities"];
        }

        async Task<JObject> File(string id)
        {
            // First throws InvalidOperationException when no file has the id, so rename, trash and
            // permission calls on an unknown id fail before changing anything.
            return (await Files()).Children<JObject>().First(x => (string)x["id"] == id);
        }

        /// <summary>
        /// The file changed now, by this account; the newest activity comes first.
        /// </summary>
        async Task Changed(JObject file, string action, JObject detail)
        {
            // One UTC instant goes to both times, so GetDriveModifiedFiles reports the changed
            // file after any earlier cutoff.
            file["modifiedTime"] = file["modifiedByMeTime"] = DateTime.UtcNow;
            (await Activities()).AddFirst(JObject.FromObject(new
            {
                primaryActionDetail = new JObject { [action] = detail },
                actors = new[] { new { user = new { knownUser = new { personName = "people/" + Profile?.UserInfo?.id, isCurrentUser = true } } } },
                targets = new[] { new { driveItem = new { name = "items/" + file["id"], title = file["name"], mimeType = file["mimeType"] } } },
                timestamp = DateTime.UtcNow
            }));
        }

        public override async Task<List<DriveFile>> GetDriveFiles(UserProfile profile)
        {
            // Awaited only to ensure filesList is loaded; the tree is then serialized and parsed
            // again, so callers get new objects.
            await Files();
            return GoogleDriveService.ToDriveFiles(filesList.ToString(), profile);
        }

        public override async Task<List<DriveFile>> GetDriveModifiedFiles(string time, UserProfile profile)
        {
            // RoundtripKind keeps the kind the text names, such as UTC for a trailing Z, and the
            // test is strictly later, so a file modified exactly at the cutoff is not returned.
            DateTime after = DateTime.Parse(time, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            return (await GetDriveFiles(profile)).FindAll(x => x.ModifiedTime > after);
        }

        public override async Task<DriveFile> Create(string name, string mimeType, string parent)
        {
            // The id is "new-" followed by 32 hex digits (Guid format "N"); Profile must resolve
            // for this token, since it fills the owner and the owner permission.
            var file = JObject.FromObject(new
            {
                id = "new-" + Guid.NewGuid().ToString("N"),
                name,
                mimeType,
                parents = string.IsNullOrEmpty(parent) ? new string[0] : new[] { parent },
                ownedByMe = true,
                createdTime = DateTime.UtcNow,
                owners = new[] { new { displayName = Profile.Name, emailAddress = Profile.Email, photoLink = Profile.Picture } },
                permissions = new[] { new { id = Profile.UserInfo.id, type = "user", role = "owner", emailAddress = Profile.Email, displayName = Profile.Name, photoLink = Profile.Picture } }
            });
            (await Files()).AddFirst(file);
            await Changed(file, "create", new JObject { ["new"] = new JObject() });

            return (await GetDriveFiles(Profile)).First(x => x.Id == (string)file["id"]);
        }

        public override async Task RenameFile(string id, string name)
        {
            var file = await File(id);
            var oldTitle = (string)file["name"];
            file["name"] = name;
            await Changed(file, "rename", new JObject { ["oldTitle"] = oldTitle, ["newTitle"] = name });
        }

        public override async Task MoveFileToTrash(string id)
        {
            var file = await File(id);
            // Trashing only sets the flag; the file stays in the list.
            file["explicitlyTrashed"] = true;
            await Changed(file, "delete", new JObject { ["type"] = "TRASH" });
        }

        public override string GetPreviewLink(string id)
        {
            return "https://drive.example/file/d/" + id + "/preview";
        }

        /// <summary>
        /// A document is one page; a spreadsheet two sheets and then its stylesheet.
        /// </summary>
        public override async Task<Dictionary<string, string>> DownloadTable(string id, string mimeType, string sheet)
        {
            var name = (string)(await File(id))["name"];
            // A null mimeType throws here. Anything not a spreadsheet gives one page keyed by the
            // file name, and sheet is not used.
            if (!mimeType.Contains("spreadsheet"))
                return new Dictionary<string, string> { [name] = "<html><body><h1>" + name + "</h1><p>This is the demo text of " + name + ".</p></body></html>" };

            return new Dictionary<string, string>
            {
                ["Sheet1"] = "<html><body><table><tr><th>" + name + "</th><th>Amount</th></tr><tr><td>Design</td><td>1200</td></tr><tr><td>Hosting</td><td>300</td></tr></table></body></html>",
                ["Sheet2"] = "<html><body><table><tr><th>Total</th><td>1500</td></tr></table></body></html>",
                ["style"] = "table { border-collapse: collapse; } td, th { border: 1px solid #ccc; padding: 4px; }"
            };
        }

        /// <summary>
        /// A person of the demo files keeps their name, id and photo; anyone else is known by email.
        /// </summary>
        public override async Task<Permission> AddPermission(string fileId, string type, string role, string email)
        {
            // First permission with this email across all demo files; with a null email, as for a
            // link, nothing matches.
            var known = (await Files()).SelectMany(x => x["permissions"]).FirstOrDefault(x => email != null && (string)x["emailAddress"] == email);
            // The ?? binds tighter than ?:, so a link gets id "anyoneWithLink" while a user gets
            // the known id or else their email.
            var permission = new JObject
            {
                ["id"] = type == "anyone" ? "anyoneWithLink" : (string)known?["id"] ?? email,
                ["type"] = type,
                ["role"] = role,
                ["emailAddress"] = email,
                ["displayName"] = known?["displayName"] ?? email,
                ["photoLink"] = known?["photoLink"]
            };
            var file = await File(fileId);
            ((JArray)file["permissions"]).Add(permission);
            // The added role is upper-cased, e.g. "writer" becomes "WRITER".
            await Changed(file, "permissionChange", new JObject { ["addedPermissions"] = new JArray(new JObject { ["role"] = role.ToUpper() }) });

            // The JSON has no fileId, so FileId is set after mapping; DBId stays 0.
            var result = permission.ToObject<Permission>();
            result.FileId = fileId;
            return result;
        }

        public override async Task DeletePermission(string fileId, string permissionId)
        {
            var file = await File(fileId);
            // An unknown permission id leaves the list as is, yet an activity is still recorded.
            file["permissions"].FirstOrDefault(x => (string)x["id"] == permissionId)?.Remove();
            await Changed(file, "permissionChange", new JObject { ["removedPermissions"] = new JArray(new JObject()) });
        }

        /// <summary>
        /// The account's activities, newest first.
        /// </summary>
        public override async Task<List<DriveActivity>> GetActivities()
        {
            return (await Activities()).ToObject<List<DriveActivity>>();
        }
    }
}
