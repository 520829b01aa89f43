/*
 * Abstract base for the app's server service: it holds the signed-in user id and the shared
 * message, Drive-user and share-user state, and handles messaging here while subclasses supply
 * user id lookup, groups, token and user upload. Messages go out through messagesService, and a
 * copy is kept in the static MessagesRepository so lists update without a reload. The unread count
 * from the server drives the app icon badge. UserId, messagesService and goDocsUsers must be
 * assigned before the methods that read them are called.
 */
using System;
using System.Collections.Generic;
using GooDocsOrganizer.Model;
using System.Threading.Tasks;
using GooDocsOrganizer.DependencyServices;
using GooDocsOrganizer.Repositories;
using Xamarin.Forms;
using System.Linq;
using System.Collections.ObjectModel;

namespace GooDocsOrganizer.Services
{
	public abstract class BasePelnozaService
	{
        public string UserId { get; set; }

        /// <summary>
        /// Used by every messaging method here, so it must be assigned before any of them runs.
        /// </summary>
        public BaseMessagesService messagesService;
        /// <summary>
        /// Searched by GetUser and read by MessagesListViewModel through App.pelnozaService to
        /// build the chat list.
        /// </summary>
        public List<DriveUser> goDocsUsers;
        public List<DriveUser> shareUsersList;
         
        // task to set badge icon near app
        public async Task SetBadgeNumberAsync()
        {
            int unreadMsgCount = await messagesService.GetUnreadedMessagesAsync(UserId);
            DependencyService.Get<INativeFunctions>().SetBadgeNumber(unreadMsgCount);
        }
        
        // send message
        public Message SendMessage(string message, string toId)
        {
            messagesService.SendMessage(UserId, toId, message);
            // The lookup runs after the server call and uses the sender and recipient pair to find
            // the local copy to update.
            Message msg = MessagesRepository.GetMessage(UserId, toId);
            // Keeps one local message per sender and recipient pair, replacing it with the newest
            // message.
            if (msg != null)    // update local messages container
            {
                msg.Text = message;
                msg.FromId = UserId;
                msg.ToId = toId;
                // Dates are stored as Unix seconds in string form, the same format used for new
                // messages below.
                msg.Date = DateTimeOffset.Now.ToUnixTimeSeconds().ToString();
                return msg;
            }

            // add message to messages database
            msg = new Message()
            {
                FromId = UserId,
                ToId = toId,
                Text = message,
                Id = "",
                Date = DateTimeOffset.Now.ToUnixTimeSeconds().ToString()
            };

            // Only messages not yet stored locally get here, so the repository gains at most one
            // entry per call.
            MessagesRepository.messages.Add(msg);
            return msg;
        }

        public async Task<ObservableCollection<Message>> GetMessagesAsync(string from_id = "")
        {
            return await messagesService.GetMessagesAsync(UserId, from_id);
        }

        /// <summary>
        /// Resolves UserId first when it is empty, then replaces the whole
        /// MessagesRepository.messages collection rather than merging into it.
        /// </summary>
        public async Task GetMessages()
        {
            if (string.IsNullOrEmpty(UserId))
            {
                await GetUserIdAsync();
            }
            MessagesRepository.messages = await messagesService.GetMessagesAsync(UserId);
        }

        public DriveUser GetUser(string id)
        {
               // Returns null when no user has a matching GoDocsId.
               return goDocsUsers.Find(x => x.GoDocsId.Equals(id));
        }
        
        public bool ContainsChatId(string user_id)
        {
            return MessagesRepository.ContainsChatId(user_id, UserId);
        }
        
        public string GetChatId(string from, string to)
        {
            // Returns the other party of a message: with UserId "a", both ("a","b") and ("b","a")
            // give "b".
            return from.Equals(UserId) ? to : from;
        }
        
        /// <summary>
        /// Being async void, the caller gets no task, so the badge refresh ends after this method
        /// returns; the badge is re-read only once the server has marked the messages read.
        /// </summary>
        public async void SetMessagesRead(string fromId)
        {
            await messagesService.SetMessagesReaded(fromId, UserId);
            await SetBadgeNumberAsync();
        }

        public abstract Task<string> GetLastVisitedTime();
        public abstract Task<string> GetUserIdAsync(string email = "");

        public abstract Task<List<Group>> GetGroupsAsync(string email = "");
        public abstract Task<string> CreateGroup(string name);

        public abstract Task RenameGroup(string id, string name);

        public abstract Task RemoveGroupAsync(string id);

        public abstract Task ToGroup(string groupId, string userId, string fileId);

        public abstract Task DeleteFromGroup(string groupId, string userId, string fileId);

        public abstract Task SendUsersToServer();
        public abstract Task SaveToken();
	}
}
