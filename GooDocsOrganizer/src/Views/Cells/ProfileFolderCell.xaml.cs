/*
 * Code-behind for a BaseCell list cell; its whole layout comes from the compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GooDocsOrganizer.Helpers;

namespace GooDocsOrganizer.Views.Cells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ProfileFolderCell : BaseCell
	{
		public ProfileFolderCell()
		{
			InitializeComponent();
		}
    }
}
