/*
 * Code-behind for a BaseCell-derived cell whose layout is defined in XAML.
 */
using Xamarin.Forms;

namespace GooDocsOrganizer.Views.Cells
{
  public partial class GroupCell : BaseCell
  {
    /// <summary>
    /// InitializeComponent builds the XAML-defined controls; omitting it leaves them unset.
    /// </summary>
    public GroupCell() => InitializeComponent();
  }
}
