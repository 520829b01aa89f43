using System;
using System.Linq;
using GooDocsOrganizer.Views.Dialogs;
using Xamarin.Forms;

namespace GooDocsOrganizer.Views.Pages
{
    /// <summary>
    /// A pushed page that a swipe to the right, its back button or the phone's back button pops.
    /// </summary>
    public class BackGesturePage : ContentPage
    {
        readonly SwipeGestureRecognizer backSwipe = new SwipeGestureRecognizer() { Direction = SwipeDirection.Right };
        Grid previousLayout;

        public BackGesturePage()
        {
            backSwipe.Swiped += BackSwipe_Swiped;
        }

        /// <summary>
        /// A page takes no gestures itself, so the swipe goes on its content whenever that is set.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == ContentProperty.PropertyName && Content != null && !Content.GestureRecognizers.Contains(backSwipe))
                Content.GestureRecognizers.Add(backSwipe);
        }

        /// <summary>
        /// Dialogs opened while a page whose content is a Grid shows go over that Grid.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (Content is Grid grid)
            {
                previousLayout = App.MainLayout;
                App.MainLayout = grid;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (previousLayout != null)
                App.MainLayout = previousLayout;
        }

        /// <summary>
        /// A dialog over the page, the last child of its Grid, closes first and the page stays.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (Content is Grid grid && grid.Children.LastOrDefault() is BaseDialog dialog)
            {
                dialog.Close();
                return true;
            }
            return base.OnBackButtonPressed();
        }

        /// <summary>
        /// The swipe does what the back button does: a page that handles the press itself (closing
        /// a dialog) stays open.
        /// </summary>
        private async void BackSwipe_Swiped(object sender, SwipedEventArgs e)
        {
            if (!OnBackButtonPressed())
                await App.navigation.PopAsync();
        }

        protected async void BackButton_Clicked(object sender, EventArgs e)
        {
            await App.navigation.PopAsync();
        }
    }
}
