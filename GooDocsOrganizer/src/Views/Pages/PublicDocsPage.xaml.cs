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
        public PublicDocsPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
