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
                        var mdf = new MessagesListViewModel(MessagesList);
                        BindingContext = mdf;
						// This direct assignment replaces the XAML binding to chats.
						MessagesList.ItemsSource = mdf.chats;
        }
        void MessagesList_ItemTapped(object s, ItemTappedEventArgs e)
        {
            var d = e.Item as ChatViewModel;
            // Cleared before the page opens, so the row drops its new-message mark.
            d.IsNewMessage = false;
            App.navigation.PushAsync(new ChatPage(d));
        }
    }
}
