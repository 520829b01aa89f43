using System;
using System.Linq;
using GooDocsOrganizer.Controllers;
using GooDocsOrganizer.Repositories;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GooDocsOrganizer.Views.Pages
{
    /// <summary>
    /// The sign-in page of App.networkService; its redirect brings the code that signs the account
    /// in.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : BackGesturePage
    {
        public LoginPage()
        {
            InitializeComponent();
            Browser.Source = App.networkService.LoginUrl;
        }

        /// <summary>
        /// The redirect is not followed: its code is exchanged for the refresh token, the account
        /// is signed in and every account's files are loaded and cached.
        /// </summary>
        async void Browser_Navigating(object sender, WebNavigatingEventArgs e)
        {
            if (!e.Url.StartsWith(App.networkService.RedirectUrl))
                return;
            e.Cancel = true;

            string code = GetQueryParameter(e.Url, "code");
            if (string.IsNullOrEmpty(code))
            {
                await App.navigation.PopAsync();
                return;
            }

            Progress.IsVisible = true;
            App.ProgressBar = progressBar;

            var refresh = await App.networkService.GetRefreshTokenAsync(code);
            int count = ProfilesRepository.profiles.Count;
            await App.accountManager.LoginUser(refresh);
            // An account already signed in is refused: LoginUser has alerted and gone back.
            if (ProfilesRepository.profiles.Count == count)
                return;

            await new DataLoader().LoadData();

            // The start page opens a new main page from the saved profiles and the cached files
            // when it shows again.
            await App.navigation.PopToRootAsync();
        }

        /// <summary>
        /// The value of name in the address's query, unescaped; null when it has none.
        /// </summary>
        static string GetQueryParameter(string url, string name)
        {
            return new Uri(url).Query.TrimStart('?').Split('&')
                .Select(pair => pair.Split(new[] { '=' }, 2))
                .Where(pair => pair.Length == 2 && pair[0] == name)
                .Select(pair => Uri.UnescapeDataString(pair[1]))
                .FirstOrDefault();
        }
    }
}
