/*
 * Lists drive users who are not yet members of a group and adds the tapped one. The constructor
 * filters the repository's users against the group's emails. A tap adds the email to the group,
 * moves the user from this list to the view model, and notifies the remote service with an empty
 * document id. It then offers the user every document already in the group as reader.
 */
using GooDocsOrganizer.Model;
using GooDocsOrganizer.Repositories;
using GooDocsOrganizer.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GooDocsOrganizer.Views.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddUserToGroupDialog : BaseDialog
    {
        Group group;
        GroupViewModel vm;
        /// <summary>
        /// Backs the list. Tapped users are removed from it, so a user cannot be added twice from
        /// one open dialog.
        /// </summary>
        ObservableCollection<DriveUser> users = new ObservableCollection<DriveUser>();

        #region ctors
        /// <summary>
        /// Only builds the XAML. DialogView stays null, so no swipe or show animation is set up.
        /// </summary>
        public AddUserToGroupDialog()
        {
            InitializeComponent();
        }
        public AddUserToGroupDialog(GroupViewModel vm)
        {
            animation = new TranslateYAnimation();
            InitializeComponent();
            DialogView = Dialog;
            swipeGesture = new SwipeGestureRecognizer() { Direction = SwipeDirection.Down };

            this.vm = vm;
            group = vm.group;

            // A user is offered only if their Email is not already in group.Users.
            foreach (var item in UsersRepository.UsersList)
            {
                if (!group.Users.Contains(item.Email))
                {
                    users.Add(item);
                }
            }
            UsersList.ItemsSource = users;
        }
        #endregion

        async void UsersList_ItemTapped(object s, ItemTappedEventArgs e)
        {
            DriveUser user = e.Item as DriveUser;
            group.Users.Add(user.Email);
            users.Remove(user);
            vm.UsersList.Add(user);

            // The service call carries the user's email and leaves the document id empty,
            // mirroring the file dialog, which does the reverse.
            await App.pelnozaService.ToGroup(group.Id, user.Email, "");
            // Each group document is looked up by id and shared in turn. Every share is awaited
            // before the next one starts.
            foreach (var id in group.Docs)
            {
                var file = DriveFilesRepository.GetFileById(id);
                await ShareFileToUser(file, user, "reader");
            }
        }

        /// <summary>
        /// Shares only files the current account can edit. It skips the invite if user.AllDocs
        /// already holds an entry with this file's Id.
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
