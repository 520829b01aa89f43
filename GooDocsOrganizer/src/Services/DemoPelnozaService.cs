using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GooDocsOrganizer.Model;
using GooDocsOrganizer.Repositories;
using Newtonsoft.Json;

namespace GooDocsOrganizer.Services
{
    /// <summary>
    /// The Pelnoza service of demo mode, in memory for the run: two groups of the demo files and
    /// people, and everyone with access to the files is registered.
    /// </summary>
    public class DemoPelnozaService : BasePelnozaService
    {
        /// <summary>
        /// Pelnoza ids by email, the demo people's first.
        /// </summary>
        static readonly Dictionary<string, string> ids = new Dictionary<string, string>()
        {
            { "alex.demo@example.com", "a0" },
            { "maria.lopez@example.com", "b1" },
            { "john.carter@example.com", "c2" },
            { "sofia.rossi@example.com", "d3" },
            { "tom.becker@example.com", "e4" }
        };

        static readonly List<Group> groups = new List<Group>()
        {
            new Group()
            {
                Id = "g1", Title = "Website team", userId = "alex.demo@example.com", CreatedDate = new DateTime(2025, 1, 12),
                Docs = { "doc-siteplan", "img-logo", "sheet-budget" }, Users = { "maria.lopez@example.com", "john.carter@example.com" }
            },
            new Group()
            {
                Id = "g2", Title = "Family Space", userId = "alex.demo@example.com", CreatedDate = new DateTime(2024, 8, 12),
                Docs = { "vid-holiday", "img-beach" }, Users = { "sofia.rossi@example.com" }
            }
        };

        static string lastVisitedTime;

        public DemoPelnozaService()
        {
            messagesService = new DemoMessagesService();
        }

        static string Register(string email)
        {
            if (!ids.ContainsKey(email))
                ids[email] = (char)('a' + ids.Count) + ids.Count.ToString();
            return ids[email];
        }

        /// <summary>
        /// The previous visit's time (unix seconds as text); this visit is the next one's answer.
        /// </summary>
        public override Task<string> GetLastVisitedTime()
        {
            var time = lastVisitedTime ?? DateTimeOffset.Now.ToUnixTimeSeconds().ToString();
            lastVisitedTime = DateTimeOffset.Now.ToUnixTimeSeconds().ToString();
            return Task.FromResult(time);
        }

        /// <summary>
        /// Without an email, the signed-in account's id, which becomes UserId.
        /// </summary>
        public override Task<string> GetUserIdAsync(string email = "")
        {
            if (!string.IsNullOrEmpty(email))
                return Task.FromResult(Register(email));

            UserId = Register(ProfilesRepository.LastProfile.Email);
            return Task.FromResult(UserId);
        }

        /// <summary>
        /// Copies, so the app's changes reach the groups only through the calls below.
        /// </summary>
        public override Task<List<Group>> GetGroupsAsync(string email = "")
        {
            return Task.FromResult(JsonConvert.DeserializeObject<List<Group>>(JsonConvert.SerializeObject(groups)));
        }

        public override Task<string> CreateGroup(string name)
        {
            var group = new Group() { Id = "g" + Guid.NewGuid().ToString("N"), Title = name, userId = ProfilesRepository.LastProfile.Email, CreatedDate = DateTime.Now };
            groups.Add(group);
            return Task.FromResult(group.Id);
        }

        public override Task RenameGroup(string id, string name)
        {
            groups.Find(x => x.Id == id).Title = name;
            return Task.CompletedTask;
        }

        public override Task RemoveGroupAsync(string id)
        {
            groups.RemoveAll(x => x.Id == id);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Adds the user (an email) or the file, whichever is given.
        /// </summary>
        public override Task ToGroup(string groupId, string userId, string fileId)
        {
            var group = groups.Find(x => x.Id == groupId);
            if (!string.IsNullOrEmpty(userId) && !group.Users.Contains(userId))
                group.Users.Add(userId);
            if (!string.IsNullOrEmpty(fileId) && !group.Docs.Contains(fileId))
                group.Docs.Add(fileId);
            return Task.CompletedTask;
        }

        public override Task DeleteFromGroup(string groupId, string userId, string fileId)
        {
            var group = groups.Find(x => x.Id == groupId);
            group.Users.Remove(userId);
            group.Docs.Remove(fileId);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Registers every person of the files; they become the chat partners.
        /// </summary>
        public override Task SendUsersToServer()
        {
            foreach (var user in UsersRepository.UsersList)
                user.GoDocsId = Register(user.Email);
            goDocsUsers = UsersRepository.UsersList.ToList();
            return Task.CompletedTask;
        }

        public override Task SaveToken()
        {
            return Task.CompletedTask;
        }
    }
}
