/*
 * A dialog for filtering the activity history by owner and by document type. Its choices are kept
 * in static fields, so a later instance of the dialog shows the last selection. The argument
 * constructor restores the checkboxes from docTypeCheck. Pressing OK rebuilds view models from
 * ActivityRepository.activities, keeps those whose MIME type matches a ticked type, and assigns
 * the result to the view model's HistoryList.
 */
using GooDocsOrganizer.ViewModel;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GooDocsOrganizer.Views.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivitiesFilterDialog : BaseDialog
    {
        /// <summary>
        /// Static, so the selected owner label outlives the dialog; it changes only when a radio
        /// button becomes checked.
        /// </summary>
        public static string currentOwnerFilter = "Anyone";
        /// <summary>
        /// Order is document, spreadsheet, presentation, matching docCheck, tableCheck and
        /// presentCheck.
        /// </summary>
        public static bool[] docTypeCheck = { true, true, true };
        /// <summary>
        /// Set only by the argument constructor; Filter dereferences it, so OK needs an instance
        /// built that way.
        /// </summary>
        private HistoryViewModel vm;

        public ActivitiesFilterDialog()
        {
            InitializeComponent();
        }
        /// <summary> 
        /// CONSTRUCTOR WITH ARGUMENTS 
        /// </summary> 
        public ActivitiesFilterDialog(HistoryViewModel vm)
        {
            this.animation = new TranslateYAnimation();

            InitializeComponent();

            this.DialogView = Dialog;
            this.vm = vm;

            // Start ticked and clear on the first false entry, so {true, false, true} leaves the
            // all-box unticked.
            allDocTypesCheck.IsChecked = true;
            foreach (var i in docTypeCheck) //if are all checked
                if (!i)
                {
                    allDocTypesCheck.IsChecked = false;
                    break;
                }

            // The three boxes are set after the all-box, so if its change raises
            // OnDoctypeAllCheckChanged, the stored values still win.
            docCheck.IsChecked = docTypeCheck[0];
            tableCheck.IsChecked = docTypeCheck[1];
            presentCheck.IsChecked = docTypeCheck[2];
        }

        /// <summary> 
        /// GET LABEL FROM RADIO BUTTON
        /// </summary> 
        private string GetRadioLabel(RadioButton radioButton)
        {
            //get label from the parent grid's second child
            Label label = ((radioButton.Parent as Grid).Children[1] as Label);
            // Assumes the button sits in a Grid whose second child is a Label; otherwise this
            // throws.
            return label.Text;
        }

        /// <summary> 
        /// RADIO BUTTON: OWNER TYPE
        /// </summary> 
        void OnOwnerCheckChanged(object sender, CheckedChangedEventArgs e)
        {
            RadioButton rbtnSender = (sender as RadioButton);
            string label = GetRadioLabel(rbtnSender);

            // Unchecking also raises this event, so only the newly checked button updates the
            // filter.
            if (rbtnSender.IsChecked)
                currentOwnerFilter = label;
        }

        /// <summary>
        /// Unticking the all-box clears all three types, and FilterByDocType then returns an empty
        /// list.
        /// </summary>
        private void OnDoctypeAllCheckChanged(object sender, CheckedChangedEventArgs e)
        {
            //All the others check boxes must be checked too
            if ((sender as CheckBox).IsChecked)
            {
                docCheck.IsChecked = true;
                tableCheck.IsChecked = true;
                presentCheck.IsChecked = true;
            }
            else
            {
                docCheck.IsChecked = false;
                tableCheck.IsChecked = false;
                presentCheck.IsChecked = false;
            }
        }

        /// <summary> 
        /// FILTER BY DOCUMENT TYPE
        /// </summary> 
        private List<ActivityViewModel> FilterByDocType(List<ActivityViewModel> list)
        {
            // Saving here means the choices persist only when OK runs Filter, not as boxes are
            // toggled.
            docTypeCheck[0] = docCheck.IsChecked;
            docTypeCheck[1] = tableCheck.IsChecked;
            docTypeCheck[2] = presentCheck.IsChecked;

            List<ActivityViewModel> data = new List<ActivityViewModel>();

            // For example, a MIME type containing "spreadsheet" is kept only when tableCheck is
            // ticked; an item matching none of the three words is always dropped.
            foreach (ActivityViewModel item in list)
            {
                // Matches by substring of the MIME type; an item is added once.
                if (item.MimeType.Contains("document") && docCheck.IsChecked)  //document
                    data.Add(item);
                else if (item.MimeType.Contains("spreadsheet") && tableCheck.IsChecked)   //spreadSheet
                    data.Add(item);
                else if (item.MimeType.Contains("presentation") && presentCheck.IsChecked)   //presentation
                    data.Add(item);
            }

            return data;
        }

        /// <summary> 
        /// FILTER
        /// </summary> 
        private void Filter()
        {
            // The list is rebuilt from the full repository each time, so filters never stack on an
            // earlier result.
            List<Google.Apis.DriveActivity.v2.Data.DriveActivity> acts = Repositories.ActivityRepository.activities;

            List<ActivityViewModel> list = new List<ActivityViewModel>();
            foreach (var act in acts)
            {
                list.Add(new ActivityViewModel(act));
            }

            //Filter by document type---------
            list = FilterByDocType(list);

            vm.HistoryList = list;
        }

        /// <summary> 
        /// OK BUTTON
        /// </summary> 
        protected override void OkButton_Clicked(object sender, System.EventArgs e)
        {
            base.OkButton_Clicked(sender, e);

            Filter();
        }
    }
}
