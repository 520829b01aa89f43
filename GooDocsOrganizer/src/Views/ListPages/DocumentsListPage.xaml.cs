/*
 * Hosts the documents list, sharing one DocumentsListViewModel as binding context of the page and
 * both inner lists; the add button overlays an AddFileDialog on the app's main layout.
 */
using GooDocsOrganizer.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GooDocsOrganizer.Views.ListPages
{
    public partial class DocumentsListPage : ContentView
    {
        DocumentsListViewModel vm = new DocumentsListViewModel();
        public DocumentsListPage()
        {
            InitializeComponent();
            ThumbsList.BindingContext = vm;
            DocumentsList.BindingContext = vm;
            BindingContext = vm;
            AddButton.Click += () =>
            {
                App.MainLayout.Children.Add(new Dialogs.AddFileDialog());

            };
        }
    }
}
