using System;
using System.Linq;
using GooDocsOrganizer.Model;
using GooDocsOrganizer.ViewModel;
using GooDocsOrganizer.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GooDocsOrganizer.Views.Pages
{
    /// <summary>
    /// The conversation with one person: my messages on the right, theirs on the left.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatPage : BackGesturePage
    {
        /// <summary>
        /// The chat on screen, which the chat client refreshes when a message comes; null while
        /// none is shown.
        /// </summary>
        public static ChatPage Instance;

        readonly DriveUser otherUser;

        public ChatPage(ChatViewModel vm)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);

            otherUser = vm.User;
            BindingContext = vm;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Instance = this;
            UpdateMessagesAsync();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (Instance == this)
                Instance = null;
        }

        /// <summary>
        /// Reloads the conversation and marks it read. The chat client calls this from its socket
        /// thread, so the work is posted to the main thread.
        /// </summary>
        public void UpdateMessagesAsync()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                var messages = await App.pelnozaService.GetMessagesAsync(otherUser.GoDocsId);

                MessagesStack.Children.Clear();
                foreach (var message in messages.OrderBy(m => long.TryParse(m.Date, out long seconds) ? seconds : 0))
                    ShowMessage(message);

                App.pelnozaService.SetMessagesRead(otherUser.GoDocsId);
            });
        }

        void ShowMessage(Message message)
        {
            if (message.FromId == App.pelnozaService.UserId)
                MessagesStack.Children.Add(new ToMessageView(message));
            else
                MessagesStack.Children.Add(new FromMessageView(message));
            MessagesScroll.ScrollToAsync(MessagesStack, ScrollToPosition.End, false);
        }

        /// <summary>
        /// The message is shown as sent at once; the service's copy comes with the next reload.
        /// </summary>
        void Send_Clicked(object sender, EventArgs e)
        {
            string text = MessageEntry.Text;
            if (string.IsNullOrEmpty(text))
                return;

            App.pelnozaService.SendMessage(text, otherUser.GoDocsId);
            MessageEntry.Text = "";
            ShowMessage(new Message()
            {
                FromId = App.pelnozaService.UserId,
                ToId = otherUser.GoDocsId,
                Text = text,
                Date = DateTimeOffset.Now.ToUnixTimeSeconds().ToString()
            });
        }
    }
}
