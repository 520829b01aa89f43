/*
 * Reuses the rename dialog's text entry to name and create a new Drive file of a given MIME type,
 * then puts that file first in the file list and reloads the documents view model.
 */
using System;
using GooDocsOrganizer.Model;
using GooDocsOrganizer.Repositories;
using GooDocsOrganizer.ViewModel;
using Xamarin.Forms;

namespace GooDocsOrganizer.Views.Dialogs
{
    public class NewFileDialog : RenameDialog
    {
        readonly string mimeType;

        public NewFileDialog(string mimeType)
        {
            this.mimeType = mimeType;
            // Only the Google Docs type gets "New document"; every other type is captioned "New
            // spreadsheet".
            Caption = mimeType == "application/vnd.google-apps.document" ? "New document" : "New spreadsheet";
        }

        protected override async void OnOk()
        {
            if (string.IsNullOrEmpty(FileName))
                return;

            var driveFile = await ProfilesRepository.LastProfile.Token.service.Create(FileName, mimeType, "");
            DriveFilesRepository.FilesList.Insert(0, driveFile);
            ViewModelsHolder.Get<DocumentsListViewModel>().Reload();
        }
    }

}
