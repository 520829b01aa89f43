using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GooDocsOrganizer.Views.Pages
{
    /// <summary>
    /// Your documents with a public link, to pick the links to remove.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PublicDocsPage : BackGesturePage
    {
        Grid previousLayout;

        public PublicDocsPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Dialogs opened while this page shows go over it.
            previousLayout = App.MainLayout;
            App.MainLayout = MainLayout;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            App.MainLayout = previousLayout;
        }
    }
}
