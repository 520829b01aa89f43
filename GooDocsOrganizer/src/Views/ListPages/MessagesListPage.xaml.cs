/*
 * Code-behind for a XAML content view; it only loads its markup and holds no logic.
 */
using GooDocsOrganizer.Views.Lists;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace GooDocsOrganizer.Views.ListPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MessagesListPage : ContentView
	{
		public MessagesListPage ()
		{
			InitializeComponent ();
        }
	}
}
