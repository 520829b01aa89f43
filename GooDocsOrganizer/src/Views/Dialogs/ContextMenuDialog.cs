/*
 * Presents a per-file action menu bound to a DriveFile. Its actions are view, edit, rename, access
 * settings, trash and history. Each action either opens another dialog, navigates, or launches an
 * external URL. The dialog's choice depends on the file's DriveType. Child dialogs are stacked
 * into the same parent Grid, except history, which goes to the app's main layout.
 */
using GooDocsOrganizer.Model;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GooDocsOrganizer.Views.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContextMenuDialog : BaseDialog
    {
        DriveFile file;
        /// <summary>
        /// swipeGesture is not replaced here, so the base class default (down) is used.
        /// </summary>
        public ContextMenuDialog(DriveFile file)
        {
            animation = new TranslateYAnimation();
            InitializeComponent();
            DialogView = Dialog;

            this.file = file;
            BindingContext = file;
            if (file.isPublic)
            {
                accessLabel.Text = "Access: public";
            }
            else
            {
                // For example, SharedCount 3 gives "Access: 3 users", while 1 or 0 gives "Access:
                // 1 user" or "Access: 0 user".
                accessLabel.Text = "Access: " + file.SharedCount.ToString() + " user";
                if (file.SharedCount > 1) accessLabel.Text += "s";
            }
        }

        void ChangeAccess_Clicked(object sender, EventArgs e)
        {
            // Added to the same Grid, the new dialog layers on top while this menu stays open
            // underneath.
            var dialog = new AccessSettingsDialog(file);
            (Parent as Grid).Children.Add(dialog);
        }

        async void View_Clicked(object s, EventArgs e)
        {
            // Google files open in the in-app viewer page; any other drive type opens the OneDrive
            // web editor for the file Id.
            if(file.DriveType == DriveType.GOOGLE)
            {
                await App.navigation.PushAsync(new Pages.ItemViewPage(file.Id));
            }
            else
            {
                await Xamarin.Essentials.Launcher.TryOpenAsync("https://onedrive.live.com/edit.aspx?resid=" + file.Id);
            }
        }

        async void Edit_Clicked(object s, EventArgs e)
        {
            if(file.DriveType == DriveType.GOOGLE)
            {
                string docId = file.Id;
                // Every Google mime type except spreadsheets uses the Docs path.
                string urlPart = "docs.google.com/document/d/" + docId + "/edit";
                string uri = "googledocs://" + urlPart;
                if(file.MimeType == "application/vnd.google-apps.spreadsheet")
                {
                    urlPart = "docs.google.com/spreadsheets/d/" + docId + "/edit";
                    uri = "googlesheets://" + urlPart;
                }

                // The app URL scheme is tried first. If it cannot be opened, the same path is
                // retried over https in the browser.
                if (await Launcher.TryOpenAsync(uri) == false)
                {
                    uri = "https://" + urlPart;
                    await Launcher.TryOpenAsync(uri);
                }
            }
            else
            {
                await Xamarin.Essentials.Launcher.TryOpenAsync("https://onedrive.live.com/edit.aspx?resid=" + file.Id);
            }
        }

        void Rename_Clicked(object s, EventArgs e)
        {
            (Parent as Grid).Children.Add(new RenameDialog(file));
        }

        async void Delete_Clicked(object s, EventArgs e)
        {
            // On confirmation the file is trashed remotely, marked trashed locally, and the
            // documents list is reloaded. The menu closes whether or not the user confirmed.
            if (await App.navigation.CurrentPage.DisplayAlert("Move file to thrash?", "Do you realy whant move this file to thrash?", "Ok", "Cancel"))
            {
                await file.driveService.MoveFileToTrash(file.Id);
                file.ExplicitlyTrashed = true;

                var vm = ViewModelsHolder.Get<ViewModel.DocumentsListViewModel>();
                vm.Reload();
            }
            Close();
        }

        void History_Clicked(object s, EventArgs e)
        {
            // Unlike the other actions, this one attaches to App.MainLayout instead of this
            // dialog's parent.
            App.MainLayout.Children.Add(new FileHistoryDialog(file));
        }
    }
}
