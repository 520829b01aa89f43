/*
 * Shows the drive files that are not yet in a group and lets the user add one by tapping it. The
 * constructor builds the list by filtering the repository's files against the group's document
 * ids. A tap moves the file out of this list and into the group and its view model, tells the
 * remote service, and then invites each group member to it as reader.
 */
using GooDocsOrganizer.Model;
using GooDocsOrganizer.Repositories;
using GooDocsOrganizer.ViewModel;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GooDocsOrganizer.Views.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddFileToGroupDialog : BaseDialog
    {
        Group group;
        GroupViewModel vm;
        /// <summary>
        /// Backs the list. Tapped files are removed from it, so the same file cannot be added twice
        /// from one open dialog.
        /// </summary>
        ObservableCollection<DriveFile> files = new ObservableCollection<DriveFile>();

        #region ctors
        /// <summary>
        /// Only builds the XAML. DialogView stays null, so BaseDialog never wires the swipe or
        /// plays the show animation for this instance.
        /// </summary>
        public AddFileToGroupDialog()
        {
            InitializeComponent();
        }
        public AddFileToGroupDialog(GroupViewModel vm)
        {
            animation = new TranslateYAnimation();
            InitializeComponent();
            DialogView = Dialog;
            swipeGesture = new SwipeGestureRecognizer() { Direction = SwipeDirection.Down };
            group = vm.group;
            this.vm = vm;

            // A file is offered only if its Id is absent from group.Docs.
            foreach(var item in DriveFilesRepository.FilesList)
            {
                if (!group.Docs.Contains(item.Id))
                {
                    files.Add(item);
                }
            }

            DocsList.ItemsSource = files;
        }
        #endregion

        async void DocsList_ItemTapped(object s, ItemTappedEventArgs e)
        {
            var doc = e.Item as DriveFile;
            // Local state is updated before any await, so the tapped row disappears at once.
            files.Remove(doc);
            group.Docs.Add(doc.Id);
            vm.FilesList.Add(doc);
            await App.pelnozaService.ToGroup(group.Id, "", doc.Id);

            // Members are handled one after another, and each invite is awaited before the next
            // starts.
            foreach (var email in group.Users)
            {
                var user = UsersRepository.GetUser(email);
                await ShareFileToUser(doc, user, "reader");
            }
        }

        /// <summary>
        /// Invites only when file.CanEdit is true. It returns without inviting as soon as any entry
        /// in user.AllDocs has the same Id.
        /// </summary>
        async System.Threading.Tasks.Task ShareFileToUser(DriveFile file, DriveUser user, string role = "reader")
        {
            if (file.CanEdit)
            {
                foreach (var docId in user.AllDocs)
                {
                    if (docId.Id == file.Id) return;
                }
                await PermissionController.InviteUser(user.Email, file, role);
            }
        }
    }
}
