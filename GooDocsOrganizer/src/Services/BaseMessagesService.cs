using System.Collections.ObjectModel;
using System.Threading.Tasks;
using GooDocsOrganizer.Model;

namespace GooDocsOrganizer.Services
{
    /// <summary>
    /// The chat messages of the Pelnoza service, by the users' Pelnoza ids.
    /// </summary>
    public abstract class BaseMessagesService
    {
        public abstract Task<int> GetUnreadedMessagesAsync(string userId);
        public abstract Task SendMessage(string fromId, string toId, string text);
        /// <summary>
        /// The user's messages; with fromId, only those between the user and fromId.
        /// </summary>
        public abstract Task<ObservableCollection<Message>> GetMessagesAsync(string userId, string fromId = "");
        public abstract Task SetMessagesReaded(string fromId, string userId);
    }
}
