/*
 * Side menu dialog that slides in horizontally, lists the stored profiles, and sends each tapped
 * entry to a page or another dialog. Most handlers call Close() first, then push a page onto
 * App.navigation or add a dialog to App.MainLayout. The Family Space entry looks the group up by
 * name; if it is missing, the entry creates it through App.pelnozaService and adds it to
 * GroupsRpository.groups before opening it. The two add-account entries replace App.networkService
 * with a Google or Microsoft login service before pushing the login page.
 */
using System;
using System.Threading.Tasks;
using GooDocsOrganizer.Model;
using GooDocsOrganizer.Repositories;
using GooDocsOrganizer.ViewModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GooDocsOrganizer.Views.Dialogs
{
    public partial class MenuDialog : BaseDialog
    {
        MenuViewModel vm = new MenuViewModel();
        public MenuDialog()
        {
            animation = new TranslateXAnimation();
            InitializeComponent();

            DialogView = Dialog;

            swipeGesture.Direction = SwipeDirection.Left;

            BindingContext = vm;

            appNameLabel.Text = App.appName;
            // Profile views are created once, from the repository contents at construction time.
            foreach (var p in ProfilesRepository.profiles)
                profiles.Children.Add(new Controls.ProfileView(p));
        }

        void AddUserTapped(object s, EventArgs e)
        {
            AddButtons.IsVisible = !AddButtons.IsVisible;
            AddButton.BackgroundColor = AddButtons.IsVisible ? Color.FromHex("#EBEBEB") : Color.White;

            // The last child of AddButton turns 180 degrees while the add options are shown and
            // returns to 0 when they are hidden.
            AddButton.Children[AddButton.Children.Count - 1].Rotation = AddButtons.IsVisible ? 180 : 0;
        }

        void ShareReport_Tapped(object s, EventArgs e)
        {
            Close();
            App.MainLayout.Children.Add(new Views.Dialogs.ReportDialog());
        }


        void ShowUsers_Tapped(object s, EventArgs e)
        {
            Close();
            App.navigation.PushAsync(new Views.Pages.UsersPage());
        }
        async void FamilySpace_Tapped(object s, EventArgs e)
        {
            Close();
            var family = GroupsRpository.getGroupByName("Family Space");
            if (family == null)
                family = await CreateFamilyGroup();
            await App.navigation.PushAsync(new Views.Pages.GroupPage(family));
        }

        void ShowTrash_Tapped(object s, EventArgs e)
        {
            Close();
            App.MainLayout.Children.Add(new Dialogs.ThrashDialog());
        }

        async void AddGoogleAccount(object s, EventArgs e)
        {
            Close();
            App.networkService = new GooDocsOrganizer.Services.GoogleLoginService();

            var login = new Views.Pages.LoginPage();
            await App.navigation.PushAsync(login);
        }

        async void AddMicrosoftAccount(object s, EventArgs e)
        {
            Close();
            App.networkService = new GooDocsOrganizer.Services.MicrosoftLoginService();

            var login = new Views.Pages.LoginPage();
            await App.navigation.PushAsync(login);
        }

        /// <summary>
        /// The menu stays open here; once the stored data is cleared, vm.Update refreshes the bound
        /// values.
        /// </summary>
        async void ClearCashe_Tapped(object s, EventArgs e)
        {
            await App.filesManager.ClearAllData();
            vm.Update();
        }

        async Task<Group> CreateFamilyGroup()
        {
            var familyName = "Family Space";
            var googleId = await App.pelnozaService.CreateGroup(familyName);

            var theGroup = new Group();
            theGroup.Id = googleId;
            theGroup.Title = familyName;
            theGroup.CreatedDate = DateTime.Now;

            // The group is built locally from the returned id and added to GroupsRpository.groups,
            // rather than reloaded from the service.
            GroupsRpository.groups.Add(theGroup);

            return theGroup;
        }
    }

}
