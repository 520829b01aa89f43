/*
 * Displays a user profile's drive image, picture, name and email; logging out re-fetches the
 * profile by the shown email, logs that user out and pops navigation back to the root page.
 */
using System;
using GooDocsOrganizer.Model;
using GooDocsOrganizer.Repositories;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GooDocsOrganizer.Views.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileView : ContentView
    {
        public ProfileView (UserProfile profile)
        {
            InitializeComponent ();
            drive.Source = profile.Token.DriveImage;
            image.Source = profile.Picture;
            name.Text = profile.Name;
            email.Text = profile.Email;

        }
        private void LogoutClicked(object s, EventArgs e)
        {
            // Keyed on the email label's text set in the constructor, not on the profile object
            // the constructor received.
            var profile = ProfilesRepository.GetUserProfile(email.Text);
            App.accountManager.LogoutUser(profile);
            App.navigation.PopToRootAsync();
        }
    }
}
