/*
 * Shows a list of users who do not already have the given file among their documents, sorted by
 * name, with a search box that narrows the list by name or email. Tapping a user passes that
 * user's email to onClose and closes the dialog. The full list is built once in the constructor,
 * and each search rebuilds a filtered copy from it.
 */
using System.Collections.Generic;
using GooDocsOrganizer.Model;
using GooDocsOrganizer.Repositories;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GooDocsOrganizer.Views.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectUserDialog : BaseDialog
    {
        /// <summary>
        /// Receives the tapped user's email; if unset, a tap only closes the dialog.
        /// </summary>
        public System.Action<string> onClose;

        DriveFile file;
        List<User> users = new List<User>();

        /// <summary>
        /// Wraps a DriveUser so the list binds only to Name, Photo and Email.
        /// </summary>
        class User
        {
            DriveUser user;
            public User(DriveUser user)
            {
                this.user = user;
            }
            public string Name { get => user.Name; }
            public string Photo { get => user.Photo; }
            public string Email { get => user.Email; }
        }

        public SelectUserDialog(DriveFile file)
        {
            InitializeComponent();
            DialogView = Dialog;
            swipeGesture.Direction = SwipeDirection.Up;

            this.file = file;

            foreach (var user in UsersRepository.UsersList)
            {
                // Users who already have this file are left out.
                if (!user.AllDocs.Contains(file))
                {
                    users.Add(new User(user));
                }
            }

            users.Sort((User x, User y) => { return x.Name.CompareTo(y.Name); });

            UsersList.ItemsSource = users;
            SearchEntry.TextChanged += SearchEntry_TextChanged;
        }

        private void SearchEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(SearchEntry.Text))
            {
                users.Sort((User x, User y) => { return x.Name.CompareTo(y.Name); });

                // Clearing ItemsSource first makes the list rebind even when the same List
                // instance is assigned again.
                UsersList.ItemsSource = null;
                UsersList.ItemsSource = users;
            }
            else
            {
                List<User> filteredList = new List<User>();

                foreach (var user in users)
                {
                    // Matching is case-sensitive, so "ann" does not match "Ann".
                    if (user.Email.Contains(e.NewTextValue) || user.Name.Contains(e.NewTextValue))
                    {
                        filteredList.Add(user);
                    }
                }

                filteredList.Sort((User x, User y) => { return x.Name.CompareTo(y.Name); });

                UsersList.ItemsSource = null;
                UsersList.ItemsSource = filteredList;
            }
        }

        private void UsersList_ItemTapped(object s, ItemTappedEventArgs e)
        {
            onClose?.Invoke((e.Item as User).Email);

            Close();
        }
    }
}
