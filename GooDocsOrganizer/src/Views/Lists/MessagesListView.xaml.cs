/*
 * Shows a list of chats and opens a chat page for the tapped item.
 */
using GooDocsOrganizer.Views.Pages;
using GooDocsOrganizer.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GooDocsOrganizer.Views.Lists
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessagesListView : BaseListView
    {
        public MessagesListView()
        {
            InitializeComponent();
            // The view model is given the list control itself, not only its data.
            var vm = new MessagesListViewModel(MessagesList);
            BindingContext = vm;
            MessagesList.ItemsSource = vm.chats;
        }
        void MessagesList_ItemTapped(object s, ItemTappedEventArgs e)
        {
            var chat = e.Item as ChatViewModel;
            // Clears the new-message flag before the chat page is pushed onto the app-wide
            // navigation stack.
            chat.IsNewMessage = false;
            App.navigation.PushAsync(new ChatPage(chat));
        }
    }
}
