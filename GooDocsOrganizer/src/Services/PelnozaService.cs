using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using GooDocsOrganizer.Controllers;
using GooDocsOrganizer.Model;
using GooDocsOrganizer.Repositories;
using Newtonsoft.Json;

namespace GooDocsOrganizer.Services
{
    /// <summary>
    /// The Pelnoza service over its REST calls; the chat socket is connected once the user id is known.
    /// </summary>
    public class PelnozaService : BasePelnozaService
    {
        const string host = "localhost";
        const int port = 8090;
        static readonly HttpClient client = new HttpClient { BaseAddress = new Uri("https://" + host + ":" + port + "/") };

        public PelnozaService()
        {
            messagesService = new PelnozaMessagesService();
        }

        /// <summary>
        /// Sends a call with body as JSON and reads the answer as T; a failed call throws.
        /// </summary>
        internal static async Task<T> SendAsync<T>(HttpMethod method, string path, object body = null)
        {
            var request = new HttpRequestMessage(method, path);
            if (body != null)
                request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            var response = await client.SendAsync(request);
            response.EnsureSuccessStatusCode();
            return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
        }

        public override async Task<string> GetLastVisitedTime()
        {
            return (await SendAsync<Dictionary<string, string>>(HttpMethod.Post, "users/" + UserId + "/visit"))["time"];
        }

        /// <summary>
        /// The id of the email's user; without an email, the last profile's, which becomes UserId
        /// and connects the chat socket.
        /// </summary>
        public override async Task<string> GetUserIdAsync(string email = "")
        {
            var body = new { email = string.IsNullOrEmpty(email) ? ProfilesRepository.LastProfile.Email : email };
            var id = (await SendAsync<Dictionary<string, string>>(HttpMethod.Post, "users", body))["id"];
            if (!string.IsNullOrEmpty(email))
                return id;
            UserId = id;

            var chatClient = new PelnozaChatClient(host, port);
            ((PelnozaMessagesService)messagesService).chatClient = chatClient;
            await chatClient.ConnectToServerAsync();
            return UserId;
        }

        public override Task<List<Group>> GetGroupsAsync(string email = "")
        {
            if (string.IsNullOrEmpty(email))
                email = ProfilesRepository.LastProfile.Email;
            return SendAsync<List<Group>>(HttpMethod.Get, "groups?email=" + Uri.EscapeDataString(email));
        }

        public override async Task<string> CreateGroup(string name)
        {
            var body = new { email = ProfilesRepository.LastProfile.Email, title = name };
            return (await SendAsync<Dictionary<string, string>>(HttpMethod.Post, "groups", body))["id"];
        }

        public override Task RenameGroup(string id, string name)
        {
            return SendAsync<object>(HttpMethod.Put, "groups/" + id, new { title = name });
        }

        public override Task RemoveGroupAsync(string id)
        {
            return SendAsync<object>(HttpMethod.Delete, "groups/" + id);
        }

        /// <summary>
        /// Adds a person (email) or a file (id) to the group; the other one is "".
        /// </summary>
        public override Task ToGroup(string groupId, string userId, string fileId)
        {
            return SendAsync<object>(HttpMethod.Post, "groups/" + groupId + "/items", new { user = userId, file = fileId });
        }

        public override Task DeleteFromGroup(string groupId, string userId, string fileId)
        {
            var query = "?user=" + Uri.EscapeDataString(userId ?? "") + "&file=" + Uri.EscapeDataString(fileId ?? "");
            return SendAsync<object>(HttpMethod.Delete, "groups/" + groupId + "/items" + query);
        }

        /// <summary>
        /// Sends the people of the user's files; those the service knows become goDocsUsers, with their ids.
        /// </summary>
        public override async Task SendUsersToServer()
        {
            if (string.IsNullOrEmpty(UserId))
                await GetUserIdAsync();
            shareUsersList = UsersRepository.UsersList;
            var body = new { people = shareUsersList.Select(x => x.Email) };
            var ids = await SendAsync<Dictionary<string, string>>(HttpMethod.Post, "users/" + UserId + "/people", body);

            goDocsUsers = shareUsersList.Where(x => x.Email != null && ids.ContainsKey(x.Email)).ToList();
            goDocsUsers.ForEach(x => x.GoDocsId = ids[x.Email]);
        }

        public override Task SaveToken()
        {
            return SendAsync<object>(HttpMethod.Post, "users/" + UserId + "/token", new { token = ProfilesRepository.LastProfile.Token.access_token });
        }
    }
}
