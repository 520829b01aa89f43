/*
 * Shows and edits who can access a Drive file. The constructor adds an AccessView row for each
 * non-owner permission and fills a searchable list of known users who do not yet hold the file.
 * The invite handlers read the chosen role from a button's text and invite either every selected
 * user or, when nothing is selected, the address typed in the search box. Each permission returned
 * by PermissionController is appended to MainStack, so the dialog grows as access is granted.
 */
using GooDocsOrganizer.Model;
using GooDocsOrganizer.Repositories;
using GooDocsOrganizer.Services;
using GooDocsOrganizer.Views.Cells;
using GooDocsOrganizer.Views.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;


namespace GooDocsOrganizer.Views.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccessSettingsDialog : BaseDialog
    {
        DriveFile file;

        public string SharableLink = "https://docs.google.com/document/d/DOCUMENT_ID/edit?usp=sharing";

        /// <summary>
        /// Wrapped copies of repository users who do not yet hold the file, kept sorted by Name;
        /// the search handler always filters from this full set.
        /// </summary>
        private List<User> users = new List<User>();

        public AccessSettingsDialog()
        {
            animation = new TranslateYAnimation();
            InitializeComponent();
            DialogView = Dialog;
        }
        public AccessSettingsDialog(DriveFile file)
        {
            animation = new TranslateYAnimation();
            InitializeComponent();
            DialogView = Dialog;
            swipeGesture = null;
            this.file = file;
            this.BindingContext = file;

            if (file.Permissions != null)
            {
                foreach (Permission permission in file.Permissions)
                {
                    // Owner entries are skipped, so only the other permissions get rows; a
                    // permission of type "anyone" is relabelled so its row reads "anyone".
                    if (permission.Role != "owner")
                    {
                        if (permission.Type == "anyone")
                        {
                            permission.DisplayName = "anyone";
                        }
                        MainStack.Children.Add(new AccessView(permission));
                    }
                }
            }

            foreach (var u in UsersRepository.UsersList)
            {
                // Users whose AllDocs already contains this file are left out of the invite list.
                if (!u.AllDocs.Contains(file))
                {
                    users.Add(new User(u));
                }
                
            }

            users.Sort((x, y) => x.Name.CompareTo(y.Name));

            UsersList.ItemsSource = users;

            // Sized at 50 units per row; for example, 4 users request a height of 200.
            UsersList.HeightRequest = 50 * users.Count;

            SearchEntry.TextChanged += SearchEntry_TextChanged;
        }
           
        private async void GetSharedLink(object s, EventArgs e)
        {
            Permission permission = await PermissionController.GetSharedLink(file);
            MainStack.Children.Add(new AccessView(permission));
            // Hidden once the link permission row is added, so the button cannot be pressed again
            // in this dialog.
            SharedLinkButton.IsVisible = false;
        }

        private void Invite_Clicked(object s, EventArgs e)
        {
            SelectUserDialog view = new SelectUserDialog(file);
            // The chosen email becomes the text of the first button in InviteStack.
            view.onClose += (string email) =>
            {
                (InviteStack.Children[0] as Button).Text = email;
            };
            
            App.MainLayout.Children.Add(view);
        }

        private async void InviteAccess_Clicked(object s, EventArgs e)
        {
            // Only "Cancel" leaves the button unchanged; any role chosen here becomes the button's
            // text, which SendInvite_Clicked later reads as the role.
            string res = await  App.navigation.CurrentPage.DisplayActionSheet("Access type:", "Cancel", null, "writer", "commenter", "reader");
            if(res != "Cancel")
            {
                (s as Button).Text = res;
            }
        }
        private async Task InviteUser(string email, string role)
        {
            Permission permission = await PermissionController.InviteUser(email, file, role);
            MainStack.Children.Add(new AccessView(permission));
        }

        private async void SendInvite_Clicked(object s, EventArgs e)
        {
            // The role is whatever text the second InviteStack button shows, as set by
            // InviteAccess_Clicked.
            string role = (InviteStack.Children[1] as Button).Text;
            
            if (UsersList.SelectedItems.Count > 0)
            {
                // Invites are awaited one after another, and each one adds its own AccessView row.
                foreach (User user in UsersList.SelectedItems)
                {
                    await InviteUser(user.Email, role);
                }
            }
            else
            {
                // With no selection, the search text is sent only when it contains "@".
                if (!String.IsNullOrEmpty(SearchEntry.Text) && SearchEntry.Text.Contains("@"))
                {
                    await InviteUser(SearchEntry.Text, role);

                }
            }
        }


        private void SearchEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (String.IsNullOrEmpty(SearchEntry.Text))
            {
                this.users.Sort((x, y) => x.Name.CompareTo(y.Name));
                // Setting the source to null before reassigning it makes the list rebind even
                // though the same list instance is given back.
                UsersList.ItemsSource = null;
                UsersList.ItemsSource = users;

            }
            else
            {
                var result = new List<User>();

                foreach (var item in users)
                {
                    // Matching ignores case and checks both email and name; for example, "ann"
                    // matches the Name "Joanna".
                    if (item.Email.ToLower().Contains(e.NewTextValue.ToLower()) || item.Name.ToLower().Contains(e.NewTextValue.ToLower()))
                    {
                        result.Add(item);
                    }
                }

                result.Sort((x, y) => x.Name.CompareTo(y.Name));

                // The selection is cleared because previously chosen users may not be in the
                // filtered result.
                UsersList.SelectedItems.Clear();
                UsersList.ItemsSource = null;
                UsersList.ItemsSource = result;
            }
        }

        /// <summary>
        /// Read-only view of a DriveUser for list binding, plus an IsToggle flag that starts false.
        /// </summary>
        private class User
        {
            private DriveUser user;
            public User(DriveUser user)
            {
                this.user = user;
            }

            public string Name { get { return user.Name; } }
            public string Photo { get { return user.Photo; } }
            public string Email { get { return user.Email; } }
            public bool IsToggle { get; set; } = false;
        }
    }
}
