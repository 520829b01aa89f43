using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using GooDocsOrganizer.Model;

namespace GooDocsOrganizer.Services
{
    /// <summary>
    /// The chat messages of demo mode, in memory for the run, by the demo Pelnoza ids; the demo
    /// user is "a0". Copies are handed out, so the app's changes do not reach the store.
    /// </summary>
    public class DemoMessagesService : BaseMessagesService
    {
        static readonly List<Message> messages = new List<Message>()
        {
            new Message() { Id = "1", FromId = "a0", ToId = "c2", Text = "The roadmap looks good to me.", Date = "1740650400" },
            new Message() { Id = "2", FromId = "c2", ToId = "a0", Text = "Thanks! I'll share the final version on Friday.", Date = "1740654000" },
            new Message() { Id = "3", FromId = "b1", ToId = "a0", Text = "Could you look at the site plan today?", Date = "1740906900" }
        };

        static readonly HashSet<Message> unread = new HashSet<Message>() { messages[2] };

        static Message Copy(Message m)
        {
            return new Message() { Id = m.Id, FromId = m.FromId, ToId = m.ToId, Text = m.Text, Date = m.Date };
        }

        public override Task<int> GetUnreadedMessagesAsync(string userId)
        {
            return Task.FromResult(unread.Count(x => x.ToId == userId));
        }

        public override Task SendMessage(string fromId, string toId, string text)
        {
            messages.Add(new Message() { Id = (messages.Count + 1).ToString(), FromId = fromId, ToId = toId, Text = text, Date = DateTimeOffset.Now.ToUnixTimeSeconds().ToString() });
            unread.Add(messages.Last());
            return Task.CompletedTask;
        }

        /// <summary>
        /// Without fromId, the newest message of each of the user's chats; with it, the whole chat
        /// with fromId, oldest first.
        /// </summary>
        public override Task<ObservableCollection<Message>> GetMessagesAsync(string userId, string fromId = "")
        {
            var mine = messages.Where(x => x.FromId == userId || x.ToId == userId);
            if (string.IsNullOrEmpty(fromId))
                mine = mine.GroupBy(x => x.FromId == userId ? x.ToId : x.FromId).Select(x => x.Last());
            else
                mine = mine.Where(x => x.FromId == fromId || x.ToId == fromId);

            return Task.FromResult(new ObservableCollection<Message>(mine.Select(Copy)));
        }

        public override Task SetMessagesReaded(string fromId, string userId)
        {
            unread.RemoveWhere(x => x.FromId == fromId && x.ToId == userId);
            return Task.CompletedTask;
        }
    }
}
