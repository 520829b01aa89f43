using Xamarin.Forms.Xaml;

namespace GooDocsOrganizer.Views.Cells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatCell : BaseCell
    {
        /// <summary>
        /// One chat of the messages list: the person, the last message, its time and a mark while
        /// it is unread.
        /// </summary>
        public ChatCell()
        {
            InitializeComponent();
        }
    }
}
