/*
 * Shows one Drive file looked up by id. Google Docs and Sheets are downloaded as HTML through the
 * file's drive service and shown in the web view; other types show the service's preview link and
 * hide the tab strip. For spreadsheets, Download builds one tab button per downloaded entry.
 * Dialogs are added to MainLayout, so the back button can close the topmost one first.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;
using GooDocsOrganizer.Model;
using GooDocsOrganizer.Repositories;
using GooDocsOrganizer.Views.Controls;
using GooDocsOrganizer.Views.Dialogs;

namespace GooDocsOrganizer.Views.Pages
{
    public partial class ItemViewPage : BackGesturePage
    {
        public DriveFile driveFile;
        public ItemViewPage(string Id)
        {
            this.InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            // Shares this page's layout through App, the same layout that the share dialog is
            // added to.
            App.MainLayout = MainLayout;
            driveFile = DriveFilesRepository.GetFileById(Id);
            if (driveFile.MimeType == "application/vnd.google-apps.document" || driveFile.MimeType == "application/vnd.google-apps.spreadsheet")
            {
                // Runs without awaiting, so the constructor returns at once; on failure it hides
                // the spinner and alerts.
                Download(driveFile.Id, driveFile.MimeType).SafeFireAndForget(true, ex =>
                {
                    Progress.IsVisible = false;
                    App.ShowAlert("Alert", "Can't load file");
                });
            }
            else
            {
                ((ScrollView)Books.Parent).IsVisible = false;
                WebContent.Source = driveFile.driveService.GetPreviewLink(Id);
            }
            BindingContext = driveFile;
        }

        public async Task Download(string id, string mimeType)
        {
            Progress.IsVisible = true;
            var html = await driveFile.driveService.DownloadTable(driveFile.Id, driveFile.MimeType, "");
            // The first entry's HTML is shown first whatever the file type.
            var main = html.First().Value;
            WebContent.Source = new HtmlWebViewSource { Html = main };
            if (mimeType.IndexOf("document", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                (Books.Parent as ScrollView).IsVisible = false;
                Progress.IsVisible = false;
                return;
            }
            // Removes the first existing child before the sheet buttons are added.
            Books.Children.RemoveAt(0);
            // Skips the last entry: with 3 entries, only the first 2 get buttons.
            for (var i = 0; i < html.Count - 1; i++)
            {
                var button = new BarButton();
                button.button.Text = html.ElementAt(i).Key;
                // Copies i so each handler shows its own entry instead of the loop's final value.
                var index = i;
                button.button.Clicked += (s, e) =>
                {
                    foreach (var it in Books.Children)
                        (it as BarButton).Deactivate();
                    button.Activate();
                    WebContent.Source = new HtmlWebViewSource { Html = html.ElementAt(index).Value };
                };
                Books.Children.Add(button);
                // Runs after every added button, so once the loop ends only the first button is
                // active.
                foreach (var item in Books.Children)
                    (item as BarButton).Deactivate();
                (Books.Children[0] as BarButton).Activate();
            }
            Progress.IsVisible = false;
        }

        private async void Back_Clicked(object sender, EventArgs e)
        {
            await App.navigation.PopAsync();
        }

        private void ShareButton_Clicked(object sender, EventArgs e)
        {
            MainLayout.Children.Add(new AccessSettingsDialog(driveFile));
        }

        private async void EditButton_Clicked(object sender, EventArgs e)
        {
            string id = driveFile.Id;
            string urlPart = $"docs.google.com/document/d/{id}/edit";
            string url = $"googledocs://{urlPart}";
            if (driveFile.MimeType == "application/vnd.google-apps.spreadsheet")
            {
                urlPart = $"docs.google.com/spreadsheets/d/{id}/edit";
                url = $"googlesheets://{urlPart}";
            }
            // Tries the native app scheme first and falls back to the same path over https.
            if (!await Launcher.TryOpenAsync(url))
            {
                url = $"https://{urlPart}";
                await Launcher.TryOpenAsync(url);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // The last child is the topmost view; if it is a dialog, close it and consume the back
            // press.
            var dialog = MainLayout.Children.Last();
            if (dialog is BaseDialog)
            {
                (dialog as BaseDialog).Close();
                return true;
            }
            return base.OnBackButtonPressed();
        }
    }
}
