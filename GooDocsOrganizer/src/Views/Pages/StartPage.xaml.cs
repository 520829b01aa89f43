/*
 * Sets up the app's start screen and decides where the user goes next. The constructor points the
 * shared `App` fields at this page's progress controls. On appearing, the page initializes the
 * database and restores saved profiles. If any exist, it refreshes the file cache from the network
 * and pushes the main page; otherwise it stays for a login choice. The login buttons choose a
 * login service and push the login page, while the demo button builds a one-profile demo session
 * before the same load and navigation.
 */
using GooDocsOrganizer.Controllers;
using GooDocsOrganizer.Helpers;
using GooDocsOrganizer.Model;
using GooDocsOrganizer.Repositories;
using GooDocsOrganizer.Services;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace GooDocsOrganizer.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StartPage : ContentPage
    {
        public StartPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);

            // These `App` fields are set to this page's controls; `GoToMainPage` later repoints
            // only this page's own fields, not the `App` ones.
            App.MainLayout = MainLayout;
            App.Progress = Progress;
            App.ProgressBar = progressBar;

            AppNameLabel.Text = App.appName;
            AppVerLabel.Text = App.appVer;
            // Reset on every construction; only `DemoClicked` sets it back to true.
            App.isDemo = false;
            BindingContext = this;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // The database must be ready before `LoadTokens` reads profiles from it; `LoadTokens`
            // is async void, so `OnAppearing` does not wait for it to finish.
            await App.Database.InitializeAsync();
            LoadTokens();
        }


        void LoginGoogleClicked(object sender, System.EventArgs e)
        {
            App.appStats.Send("lp_click", "Google Drive");
            // The chosen service is stored on `App` before `Login` pushes the login page.
            App.networkService = new GoogleLoginService();
            Login();
        }

        void LoginMSClicked(object sender, System.EventArgs e)
        {
            App.appStats.Send("lp_click", "Microsoft OneDrive");
            App.networkService = new MicrosoftLoginService();
            Login();
        }

        private async void DemoClicked(object sender, System.EventArgs e)
        {
            App.isDemo = true;

            UserInfo userinfo = JsonConvert.DeserializeObject<UserInfo>(await Functions.LoadTextFromResource("demouser.json"));
            // Replacing the list drops any loaded profiles, so the demo user becomes the only one.
            ProfilesRepository.profiles = new List<UserProfile>();

            UserProfile user = new UserProfile()
            {
                UserInfo = userinfo,
                Token = new AccessToken
                {
                    access_token = "12345",
                    refresh_token = "54321",
                }
            };

            ProfilesRepository.profiles.Add(user);

            // The demo service has to be set before `LoadDataFromNetwork` runs the loader.
            App.pelnozaService = new DemoPelnozaService();
            await LoadDataFromNetwork();

            await GoToMainPage();
        }

        public void Login()
        {
            App.navigation.PushAsync(new LoginPage());
        }

        public async void LoadTokens()
        {
            Progress.IsVisible = true;
            progressBar.Progress = 0;
            await App.accountManager.GetProfilesFromDatabase();
            progressBar.Progress = 0.3f;
            // With no saved profiles, nothing is loaded and the progress view is just hidden,
            // leaving the login buttons.
            if (ProfilesRepository.profiles.Count > 0)
            {
                await GetDataFromLocalDatabase();
                progressBar.Progress = 0.8f;
                // A fresh full load is needed only when nothing is cached; otherwise only the pelnoza
                // data is refreshed.
                if (DriveFilesRepository.FilesList.Count == 0)
                {
                    await LoadDataFromNetwork();
                }
                else
                {
                    DataLoader loader = new DataLoader();
                    await loader.GetPelnozaData();
                    progressBar.Progress = 0.98f;
                }
                await GoToMainPage();
            }
            progressBar.Progress = 100;
            Progress.IsVisible = false;
        }

        private Task LoadDataFromNetwork()
        {
            DataLoader loader = new DataLoader();
            return loader.LoadData();
        }

        private async Task GetDataFromLocalDatabase()
        {
            List<DriveFile> files = await App.filesManager.GetFilesFromDatabase();
            if (files.Count > 0)
            {
                // Sorting ascending and then reversing puts the newest file first, so `files[0]`
                // gives the cutoff date for `LoadNewData`. For example, times 1, 3, 2 sort to 1,
                // 2, 3 and reverse to 3, 2, 1, giving a date of 3.
                files.Sort(delegate (DriveFile x, DriveFile y)
                {
                    return x.ModifiedTime.CompareTo(y.ModifiedTime);
                });
                files.Reverse();

                DriveFile topFile = files[0];
                System.DateTime date = topFile.ModifiedTime;

                DataLoader loader = new DataLoader();
                List<DriveFile> newFiles = await loader.LoadNewData(date);
                if (newFiles.Count > 0)
                {
                    // Each cached file with a matching Id is replaced by its fresh copy. The fresh
                    // copy takes the cached `DBId`, so saving updates the existing row rather than
                    // adding one.
                    for (int i = 0; i < files.Count; i++)
                    {
                        foreach (DriveFile newFile in newFiles)
                        {
                            if (files[i].Id == newFile.Id)
                            {
                                newFile.DBId = files[i].DBId;
                                files[i] = newFile;
                            }
                        }
                    }
                    // Files that the cache does not hold yet come first, being the newest, and get
                    // their rows on save.
                    files.InsertRange(0, newFiles.Where(newFile => !files.Any(file => file.Id == newFile.Id)).ToList());
                }

                // The merged list is placed in the repository before the two `filesManager` calls
                // that follow.
                DriveFilesRepository.FilesList = files;
                App.filesManager.GetUsers();
                await App.filesManager.SaveFilesToDatabase();
            }

        }

        private async Task GoToMainPage()
        {
            MainPage mainPage = new MainPage();
            await App.navigation.PushAsync(mainPage);
            // The start page's progress view is hidden only after the push completes.
            Progress.IsVisible = false;
            // After these assignments, the closing lines of `LoadTokens` act on the main page's
            // progress view instead of this page's.
            MainLayout = mainPage.mainLayout;
            Progress = mainPage.progress;
        }

        async void Show_pp_clicked(object sender, System.EventArgs e)
        {
            // Opens the privacy policy address outside the app.
            await Launcher.OpenAsync("https://policy.example/pp.php");
        }
    }
}
