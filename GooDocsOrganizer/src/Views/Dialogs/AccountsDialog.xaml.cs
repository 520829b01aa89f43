/*
 * Lists each stored profile as a ProfileView and lets the user add a Google or Microsoft account.
 * Both add handlers replace App.networkService before pushing a new LoginPage. Because of that
 * order, the service that was just chosen is already in place when the login page is created.
 */
using GooDocsOrganizer.Repositories;
using GooDocsOrganizer.Services;
using GooDocsOrganizer.Views.Cells;
using GooDocsOrganizer.Views.Controls;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GooDocsOrganizer.Views.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountsDialog : BaseDialog
    {
        public AccountsDialog()
        {
            animation = new NoAnimation();
            InitializeComponent();

            foreach (var profile in ProfilesRepository.profiles)
            {
                profiles.Children.Add(new ProfileView(profile));
            }
            // Sets the swipe gesture inherited from BaseDialog to respond to upward swipes.
            swipeGesture.Direction = SwipeDirection.Up;
        }


        private async void AddGoogleAccount_Clicked(object s, EventArgs e)
        {
            App.networkService = new GoogleLoginService();

            Pages.LoginPage page = new Pages.LoginPage();
            await App.navigation.PushAsync(page);
        }

        private async void AddMicrosoftAccount_Clicked(object s, EventArgs e)
        {
            App.networkService = new MicrosoftLoginService();

            Pages.LoginPage page = new Pages.LoginPage();
            await App.navigation.PushAsync(page);
        }


    }
}
