using Xamarin.Forms.Xaml;

namespace GooDocsOrganizer.Views.Cells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserCell : BaseCell
    {
        /// <summary>
        /// Binds Name, Email and Photo of whatever person the row holds.
        /// </summary>
        public UserCell()
        {
            InitializeComponent();
        }
    }
}
