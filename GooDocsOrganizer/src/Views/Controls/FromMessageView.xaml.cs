/*
 * Xamarin.Forms content view whose XAML is loaded at construction and can take a Message as its
 * binding source.
 */
using GooDocsOrganizer.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GooDocsOrganizer.Views.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FromMessageView : ContentView
	{
		public FromMessageView ()
		{
			InitializeComponent ();
		}
		public FromMessageView (Message message) {
			InitializeComponent ();
			// Bindings declared in the XAML now read their values from this message.
			BindingContext = message;
		}
	}
}
