/*
 * Shows a file's activity history as a stack of HistoryCell rows, each built from an
 * ActivityViewModel. The rows are filled synchronously in the constructor from ActivityRepository
 * by the file's Id. Swiping down closes the dialog through BaseDialog.
 */
using Google.Apis.DriveActivity.v2.Data;
using GooDocsOrganizer.Model;
using GooDocsOrganizer.Repositories;
using GooDocsOrganizer.ViewModel;
using GooDocsOrganizer.Views.Cells;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GooDocsOrganizer.Views.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FileHistoryDialog : BaseDialog
    {
        DriveFile driveFile;
        /// <summary>
        /// With no file given, nothing is loaded and the stack stays empty.
        /// </summary>
        public FileHistoryDialog()
        {
            animation = new TranslateYAnimation();
            InitializeComponent();
            DialogView = Dialog;
            // Swiping Down closes this dialog.
            swipeGesture.Direction = SwipeDirection.Down;
        }
        public FileHistoryDialog(DriveFile driveFile)
        {
            animation = new TranslateYAnimation();
            InitializeComponent();
            DialogView = Dialog;
            this.driveFile = driveFile;
            // This changes the direction on the instance that BaseDialog created.
            swipeGesture.Direction = SwipeDirection.Down;

            GetFileActivities();
        }

        /// <summary>
        /// Rows are appended in the order the repository returns them. This happens before the
        /// dialog is first laid out and animated in.
        /// </summary>
        private void GetFileActivities()
        {
            var activities = ActivityRepository.GetFileActivities(driveFile.Id);
            foreach(var item in activities)
            {
                var cell = new HistoryCell(new ActivityViewModel(item));
                activitiesStack.Children.Add(cell);
            }
        }
    }
}
