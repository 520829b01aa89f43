/*
 * Compiled-XAML cell that loads its layout and, when given an activity view model, binds to it.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GooDocsOrganizer.Views.Cells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HistoryCell : BaseCell
    {
        /// <summary>
        /// Leaves BindingContext unset, so it is inherited or assigned by the hosting view.
        /// </summary>
        public HistoryCell()
        {
            InitializeComponent();
        }

        public HistoryCell(GooDocsOrganizer.ViewModel.ActivityViewModel vm)
        {
            InitializeComponent();
            BindingContext = vm;
            
        }
    }
}
