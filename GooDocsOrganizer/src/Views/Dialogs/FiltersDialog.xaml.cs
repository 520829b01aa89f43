/*
 * Lets the user edit the filter settings held in static fields of FilterController, then refreshes
 * the documents list. The constructor copies the current owner filter and the per-type flags into
 * the radio buttons and checkboxes. The owner radio handler writes its choice back at once. The
 * type flags are copied back only when OK is pressed, after which the supplied view model reloads.
 * Toggling the all-types checkbox sets all nine type boxes to its own state.
 */
using GooDocsOrganizer.Controllers;
using GooDocsOrganizer.ViewModel;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GooDocsOrganizer.Views.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FiltersDialog : BaseDialog
    {
        /// <summary>
        /// View model whose Reload is called after OK, so the list reflects the new flags.
        /// </summary>
        DocumentsListViewModel vm;

        public FiltersDialog (DocumentsListViewModel vm)
        {
            animation = new TranslateYAnimation();

            InitializeComponent();
            // Dialog is the element named in the XAML, so this assignment must follow
            // InitializeComponent.
            DialogView = Dialog;

            this.vm = vm;

            // The stored text must match one of these three labels; any other value leaves every
            // owner radio unchecked.
            switch (FilterController.currentOwnerFilter)
            {
                case "Anyone":
                    rbAnyone.IsChecked = true;
                    break;
                case "Me":
                    rbMe.IsChecked = true;
                    break;
                case "Not me":
                    rbNotMe.IsChecked = true;
                    break;
            }

            // Example: if only "pdf" is false, the loop stops there and the all-types box starts
            // unchecked while the other eight boxes are checked.
            allDocTypesCheck.IsChecked = true;
            foreach (KeyValuePair<string, bool> pair in FilterController.typeCheck)
            {
                if (!pair.Value)
                {
                    allDocTypesCheck.IsChecked = false;
                    break;
                }
            }
            
            // Each of these nine keys must already exist in typeCheck, or the indexer lookup
            // fails.
            docCheck.IsChecked = FilterController.typeCheck["doc"];
            tableCheck.IsChecked = FilterController.typeCheck["sheet"];
            presentCheck.IsChecked = FilterController.typeCheck["ppt"];
            videoCheck.IsChecked = FilterController.typeCheck["video"];
            musicCheck.IsChecked = FilterController.typeCheck["audio"];
            photoCheck.IsChecked = FilterController.typeCheck["photo"];
            pdfCheck.IsChecked = FilterController.typeCheck["pdf"];
            archiveCheck.IsChecked = FilterController.typeCheck["archive"];
            unknownCheck.IsChecked = FilterController.typeCheck["other"];
        }

        string GetRadioLabel(RadioButton radioButton)
        {
            // Expects the radio button to sit in a Grid whose second child is a Label, and uses
            // that label's text as the filter value.
            return (((radioButton.Parent as Grid).Children[1] as Label).Text);
        }

        void OnOwnerCheckChanged(object sender, CheckedChangedEventArgs e)
        {
            RadioButton radioButton = sender as RadioButton;
            string content = GetRadioLabel(radioButton);
            // Checking one radio unchecks another, which also raises this handler; the guard keeps
            // only the newly selected label.
            if (radioButton.IsChecked)
            {
                FilterController.currentOwnerFilter = content;
            }
        }

        void OnDoctypeAllCheckChanged(object sender, CheckedChangedEventArgs e)
        {
            bool check = (sender as CheckBox).IsChecked;
            if (check)
            {
                docCheck.IsChecked = true;
                tableCheck.IsChecked = true;
                presentCheck.IsChecked = true;
                videoCheck.IsChecked = true;
                musicCheck.IsChecked = true;
                photoCheck.IsChecked = true;
                pdfCheck.IsChecked = true;
                archiveCheck.IsChecked = true;
                unknownCheck.IsChecked = true;
            }
            else
            {
                docCheck.IsChecked = false;
                tableCheck.IsChecked = false;
                presentCheck.IsChecked = false;
                videoCheck.IsChecked = false;
                musicCheck.IsChecked = false;
                photoCheck.IsChecked = false;
                pdfCheck.IsChecked = false;
                archiveCheck.IsChecked = false;
                unknownCheck.IsChecked = false;
            }
        }

        protected override void OkButton_Clicked(object sender, EventArgs e)
        {
            base.OkButton_Clicked(sender, e);

            // The flags are written back with the same key-to-box pairing that the constructor
            // used to read them.
            FilterController.typeCheck["doc"] = docCheck.IsChecked;
            FilterController.typeCheck["sheet"] = tableCheck.IsChecked;
            FilterController.typeCheck["ppt"] = presentCheck.IsChecked;
            FilterController.typeCheck["video"] = videoCheck.IsChecked;
            FilterController.typeCheck["audio"] = musicCheck.IsChecked;
            FilterController.typeCheck["photo"] = photoCheck.IsChecked;
            FilterController.typeCheck["pdf"] = pdfCheck.IsChecked;
            FilterController.typeCheck["archive"] = archiveCheck.IsChecked;
            FilterController.typeCheck["other"] = unknownCheck.IsChecked;

            vm.Reload();
        }
    }
}
