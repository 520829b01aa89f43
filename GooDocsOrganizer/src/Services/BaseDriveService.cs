using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Google.Apis.DriveActivity.v2.Data;
using GooDocsOrganizer.Model;
using GooDocsOrganizer.Repositories;
using Newtonsoft.Json.Linq;

namespace GooDocsOrganizer.Services
{
    /// <summary>
    /// The calls the app makes on an account's drive; each token has its own service.
    /// </summary>
    public abstract class BaseDriveService
    {
        protected AccessToken token;

        protected BaseDriveService(AccessToken token)
        {
            this.token = token;
        }

        /// <summary>
        /// The signed-in account of this token.
        /// </summary>
        protected UserProfile Profile => ProfilesRepository.profiles.Find(x => x.Token == token);

        /// <summary>
        /// A request with this token; the JSON answer.
        /// </summary>
        protected Task<JObject> Send(HttpMethod method, string address, object body = null)
        {
            return Network.JsonAsync(method, address, token.access_token, body);
        }

        public abstract Task<List<DriveFile>> GetDriveFiles(UserProfile profile);
        /// <summary>
        /// Files modified after time, an ISO 8601 timestamp.
        /// </summary>
        public abstract Task<List<DriveFile>> GetDriveModifiedFiles(string time, UserProfile profile);
        public abstract Task<DriveFile> Create(string name, string mimeType, string parent);
        public abstract Task RenameFile(string id, string name);
        public abstract Task MoveFileToTrash(string id);
        public abstract string GetPreviewLink(string id);
        /// <summary>
        /// A file as HTML by name: a document gives one entry; a spreadsheet one entry a sheet,
        /// then its stylesheet last.
        /// </summary>
        public abstract Task<Dictionary<string, string>> DownloadTable(string id, string mimeType, string sheet);
        public abstract Task<Permission> AddPermission(string fileId, string type, string role, string email);
        public abstract Task DeletePermission(string fileId, string permissionId);
        /// <summary>
        /// The account's activities.
        /// </summary>
        public abstract Task<List<DriveActivity>> GetActivities();
    }
}
