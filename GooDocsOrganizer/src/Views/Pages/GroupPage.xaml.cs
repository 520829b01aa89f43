/*
 * Shows one group's title, files and users, and lets the user rename or delete the group and add
 * or remove its members. Each change is sent to App.pelnozaService first and only then mirrored in
 * GroupsRpository and the view model's lists, so the screen and the cached groups agree without a
 * reload. The Group passed in is edited in place: its Title changes on rename, and that same
 * object is taken out of GroupsRpository.groups when the group is deleted. Renaming and adding
 * open dialogs inside MainLayout, while removals ask for confirmation through an alert first.
 */
using System;
using GooDocsOrganizer.Model;
using GooDocsOrganizer.Repositories;
using GooDocsOrganizer.ViewModel;
using GooDocsOrganizer.Views.Dialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GooDocsOrganizer.Views.Pages
{
    /// <summary>
    /// A group's files and people: add and remove both, rename or remove the group. A row tapped
    /// is offered for removal from the group.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GroupPage : BackGesturePage
    {
        readonly Group group;
        readonly GroupViewModel vm;

        public GroupPage(Group group)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);

            this.group = group;
            vm = new GroupViewModel(group);
            TitleLabel.Text = group.Title;
            // The view model's lists are fields, which bindings do not reach.
            FilesList.ItemsSource = vm.FilesList;
            UsersList.ItemsSource = vm.UsersList;
            BindingContext = vm;
        }

        void Rename_Clicked(object sender, EventArgs e)
        {
            var dialog = new FieldDialog("Rename group", "Enter group name", group.Title);
            // The title is changed here only after RenameGroup completes; if that call throws, the
            // awaited handler stops before either the Group or the label is touched.
            dialog.OnOk += async name =>
            {
                await App.pelnozaService.RenameGroup(group.Id, name);
                group.Title = name;
                TitleLabel.Text = name;
            };
            MainLayout.Children.Add(dialog);
        }

        async void RemoveGroup_Clicked(object sender, EventArgs e)
        {
            if (!await DisplayAlert("Remove group?", group.Title, "Remove", "Cancel"))
                return;

            await App.pelnozaService.RemoveGroupAsync(group.Id);
            // The repository removes this same Group instance, so its list of groups no longer
            // shows it once the page pops back.
            GroupsRpository.groups.Remove(group);
            await App.navigation.PopAsync();
        }

        void AddFile_Clicked(object sender, EventArgs e)
        {
            // The dialog gets the same view model whose lists are the ItemsSource of FilesList and
            // UsersList.
            MainLayout.Children.Add(new AddFileToGroupDialog(vm));
        }

        void AddUser_Clicked(object sender, EventArgs e)
        {
            MainLayout.Children.Add(new AddUserToGroupDialog(vm));
        }

        async void FilesList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var file = e.Item as DriveFile;
            if (!await DisplayAlert("Remove from group?", file.Name, "Remove", "Cancel"))
                return;

            // A file is removed with an empty email and a user with an empty file id, so each
            // DeleteFromGroup call names only one member.
            await App.pelnozaService.DeleteFromGroup(group.Id, "", file.Id);
            GroupsRpository.RemoveFileFromGroup(group.Id, file.Id);
            // This is the same list that was set as FilesList's ItemsSource in the constructor, so
            // the row is removed from it directly.
            vm.FilesList.Remove(file);
        }

        async void UsersList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var user = e.Item as DriveUser;
            if (!await DisplayAlert("Remove from group?", user.Name, "Remove", "Cancel"))
                return;

            await App.pelnozaService.DeleteFromGroup(group.Id, user.Email, "");
            GroupsRpository.RemoveUserFromGroup(group.Id, user.Email);
            vm.UsersList.Remove(user);
        }
    }
}
