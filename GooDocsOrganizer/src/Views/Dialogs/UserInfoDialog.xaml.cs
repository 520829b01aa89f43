using GooDocsOrganizer.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GooDocsOrganizer.Views.Dialogs
{
    /// <summary>
    /// A person with access to your files: name, email, photo and the documents they can open.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserInfoDialog : BaseDialog
    {
        public UserInfoDialog(DriveUser user)
        {
            animation = new TranslateYAnimation();
            InitializeComponent();
            DialogView = Dialog;
            swipeGesture.Direction = SwipeDirection.Down;

            BindingContext = user;
        }
    }
}
