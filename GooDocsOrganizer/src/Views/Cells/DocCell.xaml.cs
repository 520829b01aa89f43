/*
 * Xamarin.Forms cell deriving from BaseCell; its constructor loads the layout from its XAML.
 */
using GooDocsOrganizer.Converters;
using Xamarin.Forms;

namespace GooDocsOrganizer.Views.Cells
{
    public partial class DocCell : BaseCell
    {
        public DocCell()
        {
            InitializeComponent();
        }
    }
}
