using System;
using GooDocsOrganizer.Model;
using GooDocsOrganizer.Repositories;

namespace GooDocsOrganizer.ViewModel
{
    /// <summary>
    /// A chat with a person: who they are and the last message between the two, as it was when
    /// the chat list was built.
    /// </summary>
    public class ChatViewModel : BaseViewModel
    {
        public DriveUser User { get; }
        readonly Message lastMessage;
        bool isNewMessage;

        public ChatViewModel(DriveUser user)
        {
            User = user;
            lastMessage = MessagesRepository.messages == null ? null : MessagesRepository.GetMessage(App.pelnozaService.UserId, user.GoDocsId);
            // Whether it was read is not known here, so a last message from them counts as new.
            isNewMessage = lastMessage != null && lastMessage.FromId == user.GoDocsId;
        }

        public string Name => User.Name;
        public string Photo => User.Photo;
        public string LastMessage => lastMessage?.Text;

        /// <summary>
        /// When the last message was sent, local time; DateTime.MinValue without one, so such
        /// chats sort last.
        /// </summary>
        public DateTime Time
        {
            get
            {
                if (lastMessage == null || !long.TryParse(lastMessage.Date, out long seconds))
                    return DateTime.MinValue;
                return DateTimeOffset.FromUnixTimeSeconds(seconds).LocalDateTime;
            }
        }

        public bool IsNewMessage
        {
            get { return isNewMessage; }
            set
            {
                isNewMessage = value;
                OnPropertyChanged("IsNewMessage");
            }
        }
    }
}
