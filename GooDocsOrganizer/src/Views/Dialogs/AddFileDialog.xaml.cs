/*
 * Offers a choice of new file type. Each handler opens a NewFileDialog on the main layout with the
 * matching Google Drive MIME type, document or spreadsheet, and then closes this dialog.
 */
using GooDocsOrganizer.Views.Pages;
using System;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;

namespace GooDocsOrganizer.Views.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddFileDialog : BaseDialog
    {
        public AddFileDialog()
        {
            InitializeComponent();
            animation = new TranslateYAnimation();

            DialogView = Dialog;
        }

        private void AddDoc_Clicked(object s, EventArgs e)
        {
            // The new dialog is added before Close runs, so it is already on the layout when this
            // one closes.
            App.MainLayout.Children.Add(new NewFileDialog("application/vnd.google-apps.document"));
            Close();
        }

        private void AddTable_Clicked(object s, EventArgs e)
        {
            App.MainLayout.Children.Add(new NewFileDialog("application/vnd.google-apps.spreadsheet"));
            Close();
        }
    }
}
