/*
 * Application entry point that keeps app-wide shared objects in static fields: the layout grid,
 * login, account, file and service objects, settings, stats and a database controller created on
 * first use. The constructor loads the XAML, builds the version string and app name, creates the
 * stats object from them, and then sets a NavigationPage wrapping StartPage as the main page.
 * ShowAlert shows messages on that navigation's current page. Incoming app links are reported
 * through ShowAlert.
 */
using System;
using GooDocsOrganizer.Controllers;
using Plugin.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GooDocsOrganizer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public static Xamarin.Forms.Grid MainLayout = new Xamarin.Forms.Grid();

        public static Services.LoginService networkService = new Services.GoogleLoginService();

        public static AccountManager accountManager = new AccountManager();
        public static FilesManager filesManager = new FilesManager();
        public static Services.BasePelnozaService pelnozaService = new Services.PelnozaService();

        //stats
        public static PelnozaAppStats.PelnozaAppStats appStats;

        //database
        static LocalDatabase.Controllers.DatabaseController database;
        public static LocalDatabase.Controllers.DatabaseController Database
        {
            get
            {
                // The controller is built on first read of Database, and later reads get that same
                // instance.
                if (database == null)
                {
                    database = new LocalDatabase.Controllers.DatabaseController();
                }
                return database;
            }
        }

        //node pages navigation
        public static NavigationPage navigation = new NavigationPage();
        public static SettingsController appSettings = new SettingsController();

        public static string appVer;
        public static string appName;
        public static bool isDemo = false;


        //alert
        public static void ShowAlert(string title, string body)
        {
            // DisplayAlert is queued on the UI thread so callers on background threads can use
            // ShowAlert. It is not awaited, so ShowAlert returns before the user taps OK.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                navigation.CurrentPage.DisplayAlert(title, body, "OK");
            });
        }

        //progress
        public static Grid Progress;
        public static ProgressBar ProgressBar;


        public App()
        {
            InitializeComponent();

            // For example, VersionString "1.2" and BuildString "5" give "v 1.2(5)".
            appVer = "v " + Xamarin.Essentials.AppInfo.VersionString + "(" + Xamarin.Essentials.AppInfo.BuildString + ")";
            appName = Xamarin.Essentials.AppInfo.Name;
            // This runs after appName and appVer are set, giving for example "Android, appInfo:
            // Name v 1.2(5)".
            appStats = new PelnozaAppStats.PelnozaAppStats(Device.RuntimePlatform + ", appInfo: " + appName + " " + appVer);



            // ShowAlert reads navigation.CurrentPage, so alerts appear on this navigation stack
            // from here on.
            navigation = new NavigationPage(new Views.Pages.StartPage());
            MainPage = navigation;
        }

        private void ClearAll()
        {

            // Removes every value stored through Plugin.Settings.
            CrossSettings.Current.Clear();
        }
        private async void LoadData()
        {

        }

        protected override void OnStart()
        {
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }

        protected override void OnAppLinkRequestReceived(Uri uri)
        {
            base.OnAppLinkRequestReceived(uri);
            // The link's full text is used as both the alert title and the alert body.
            ShowAlert(uri.ToString(), uri.ToString());
        }
    }
}
