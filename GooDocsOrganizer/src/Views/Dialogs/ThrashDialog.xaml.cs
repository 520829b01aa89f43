using GooDocsOrganizer.Repositories;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GooDocsOrganizer.Views.Dialogs
{
    /// <summary>
    /// The files moved to the trash, as the repository knows them when the dialog opens.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThrashDialog : BaseDialog
    {
        public ThrashDialog()
        {
            animation = new TranslateYAnimation();
            InitializeComponent();
            DialogView = Dialog;
            swipeGesture.Direction = SwipeDirection.Down;

            var files = DriveFilesRepository.GetTrashedFiles();
            FilesList.ItemsSource = files;
            emptyLabel.IsVisible = files.Count == 0;
        }
    }
}
