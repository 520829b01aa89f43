using System;
using GooDocsOrganizer.ViewModel;
using GooDocsOrganizer.Views.Dialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GooDocsOrganizer.Views.Pages
{
    /// <summary>
    /// The people with access to your files; the list and its sort row share the page's view
    /// model.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UsersPage : BackGesturePage
    {
        readonly UsersViewModel vm = new UsersViewModel();

        public UsersPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            BindingContext = vm;
        }

        void Sort_Tapped(object sender, EventArgs e)
        {
            MainLayout.Children.Add(new UsersSortDialog(vm));
        }
    }
}
