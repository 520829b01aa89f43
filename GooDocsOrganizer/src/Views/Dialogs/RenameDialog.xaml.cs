/*
 * Bottom-sliding dialog with a single text entry, used to rename a DriveFile or, through
 * subclasses, to enter a name for something else. Confirming with non-empty text runs BaseDialog's
 * OK handling and then the virtual OnOk. By default OnOk updates the file's name locally and then
 * through its drive service.
 */
using System;
using System.Threading.Tasks;
using GooDocsOrganizer.Services;
using Xamarin.Forms;

namespace GooDocsOrganizer.Views.Dialogs
{
    public partial class RenameDialog : BaseDialog
    {
        GooDocsOrganizer.Model.DriveFile driveFile;

        protected string FileName => entry.Text;

        protected string Caption
        {
            set
            {
                caption.Text = value;
                button.Text = value;
            }
        }

        public RenameDialog()
        {
            animation = new TranslateYAnimation();
            InitializeComponent();

            DialogView = Dialog;


            // The short delay on the main thread lets the dialog appear before the entry takes
            // focus.
            Device.BeginInvokeOnMainThread(async () => {
                await Task.Delay(50);
                entry.Focus();
            });

        }

        public RenameDialog(GooDocsOrganizer.Model.DriveFile driveFile)
        {
            animation = new TranslateYAnimation();
            InitializeComponent();

            DialogView = Dialog;

            this.driveFile = driveFile;

            entry.Text = driveFile.Name;

            Device.BeginInvokeOnMainThread(async () => {
                await Task.Delay(50);
                entry.Focus();
            });
        }

        /// <summary>
        /// The local model is renamed and UpdateModel is called before the remote rename is
        /// awaited, so the new name shows right away.
        /// </summary>
        protected  virtual async void OnOk()
        {
            driveFile.Name = entry.Text;
            driveFile.UpdateModel();

            await driveFile.driveService.RenameFile(driveFile.Id, entry.Text);

        }

        protected async override void OkButton_Clicked(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(entry.Text))
                return;

            base.OkButton_Clicked(sender, e);
            OnOk();
        } 
    }
}
