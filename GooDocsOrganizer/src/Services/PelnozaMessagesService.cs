using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading.Tasks;
using GooDocsOrganizer.Controllers;
using GooDocsOrganizer.Model;

namespace GooDocsOrganizer.Services
{
    /// <summary>
    /// The chat messages of the Pelnoza service over its REST calls.
    /// </summary>
    public class PelnozaMessagesService : BaseMessagesService
    {
        /// <summary>
        /// The chat socket, told of each message sent; set once the user id is known.
        /// </summary>
        public PelnozaChatClient chatClient;

        public override Task<int> GetUnreadedMessagesAsync(string userId)
        {
            return PelnozaService.SendAsync<int>(HttpMethod.Get, "messages/" + userId + "/unread");
        }

        public override async Task SendMessage(string fromId, string toId, string text)
        {
            await PelnozaService.SendAsync<Message>(HttpMethod.Post, "messages", new { fromId, toId, text });
            if (chatClient != null)
                await chatClient.SendUpdateMessage(toId);
        }

        /// <summary>
        /// Without fromId, the newest message of each of the user's chats; with it, that chat, oldest first.
        /// </summary>
        public override async Task<ObservableCollection<Message>> GetMessagesAsync(string userId, string fromId = "")
        {
            var messages = await PelnozaService.SendAsync<ObservableCollection<Message>>(HttpMethod.Get, "messages/" + userId + "?from=" + fromId);
            await App.pelnozaService.SetBadgeNumberAsync();
            return messages;
        }

        public override Task SetMessagesReaded(string fromId, string userId)
        {
            return PelnozaService.SendAsync<object>(HttpMethod.Post, "messages/" + userId + "/read", new { fromId });
        }
    }
}
