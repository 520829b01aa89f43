using System;
using System.Linq;
using GooDocsOrganizer.Controllers;
using GooDocsOrganizer.ViewModel;
using GooDocsOrganizer.Views.Controls;
using GooDocsOrganizer.Views.Dialogs;
using GooDocsOrganizer.Views.ListPages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GooDocsOrganizer.Views.Pages
{
    /// <summary>
    /// The files, groups and messages tabs under the menu, accounts and search header; the
    /// history list takes the tab's place when asked for.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// Kept for the page's life, so the open folder survives switching tabs.
        /// </summary>
        readonly DocumentsListPage documentsPage = new DocumentsListPage();

        DocumentsListViewModel FilesViewModel => documentsPage.BindingContext as DocumentsListViewModel;

        public MainPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);

            TabContent.Content = documentsPage;
            Tabs.SelectionChanged += Tabs_SelectionChanged;
            // A file's history is read from the loaded activities.
            Repositories.ActivityRepository.LoadActivitiesAsync();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Dialogs and progress go over this page again once the pages pushed over it are gone.
            App.MainLayout = mainLayout;
            App.Progress = progress;
            App.ProgressBar = progressBar;

            // The group and chat lists are built anew, as the pages over this one may have changed
            // them.
            if (TabContent.Content is GroupsListPage || TabContent.Content is MessagesListPage)
                Tabs.SelectCurrent();

            // ReportDialog sets the flag once it has shown, so the report comes up only once.
            if (!App.appSettings.ReportShowed)
                mainLayout.Children.Add(new ReportDialog());
        }

        /// <summary>
        /// The groups and messages tabs are built anew on each selection, so they show the
        /// repositories as they are now.
        /// </summary>
        void Tabs_SelectionChanged(object sender, TabsMenuEventArgs e)
        {
            switch (e.CurrentIndex)
            {
                case 1: TabContent.Content = new GroupsListPage(); break;
                case 2: TabContent.Content = new MessagesListPage(); break;
                default: TabContent.Content = documentsPage; break;
            }
        }

        void Menu_Clicked(object sender, EventArgs e)
        {
            mainLayout.Children.Add(new MenuDialog());
        }

        void Accounts_Clicked(object sender, EventArgs e)
        {
            mainLayout.Children.Add(new AccountsDialog());
        }

        /// <summary>
        /// Searches the files, so the files tab is brought up; an emptied field shows the open
        /// folder again.
        /// </summary>
        void Search_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Tabs.CurrentIndex != 0)
                Tabs.CurrentIndex = 0;

            if (string.IsNullOrEmpty(e.NewTextValue))
                FilesViewModel.Reload();
            else
                FilesViewModel.Search(new SearchParams { searchString = e.NewTextValue });
        }

        /// <summary>
        /// The activities are loaded before the list is built, since its view model reads them
        /// once, when it is made.
        /// </summary>
        async void History_Clicked(object sender, EventArgs e)
        {
            progress.IsVisible = true;
            await Repositories.ActivityRepository.LoadActivitiesAsync();
            progress.IsVisible = false;
            TabContent.Content = new HistoryListPage();
        }

        protected override bool OnBackButtonPressed()
        {
            // The dialogs are the last children of mainLayout, so the top one closes first.
            if (mainLayout.Children.Last() is BaseDialog dialog)
            {
                dialog.Close();
                return true;
            }
            // The history list gives its place back to the tab.
            if (TabContent.Content is HistoryListPage)
            {
                Tabs.SelectCurrent();
                return true;
            }
            // Then the open folder is left, one level a press.
            if (TabContent.Content == documentsPage && !string.IsNullOrEmpty(FilesViewModel.CurrentPath))
            {
                FilesViewModel.MoveOutFolder();
                return true;
            }
            return base.OnBackButtonPressed();
        }
    }
}
