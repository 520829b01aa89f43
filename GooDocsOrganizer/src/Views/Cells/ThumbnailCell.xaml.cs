/*
 * Code-behind for a BaseCell cell whose view is declared entirely in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


using FFImageLoading.Forms;
using Sharpnado.Shades;

namespace GooDocsOrganizer.Views.Cells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	
    public partial class ThumbnailCell : BaseCell
	{
        public ThumbnailCell() 
        {
			// Builds the XAML view tree; nothing else is set up here.
			InitializeComponent();
		}
    }
}
