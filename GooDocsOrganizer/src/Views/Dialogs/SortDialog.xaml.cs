using System;
using System.Collections.Generic;
using System.Linq;
using GooDocsOrganizer.Model;
using GooDocsOrganizer.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GooDocsOrganizer.Views.Dialogs
{
    /// <summary>
    /// Picks the date the documents are sorted by and the direction; both are static, so every
    /// list and the filter use the last choice.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SortDialog : BaseDialog
    {
        public static SortType sortType = SortType.MODIFIED_TIME;
        public static SortOrder order;

        DocumentsListViewModel vm;

        /// <summary>
        /// Without a view model the live documents list one is re-sorted on OK.
        /// </summary>
        public SortDialog(DocumentsListViewModel vm = null)
        {
            animation = new TranslateYAnimation();
            InitializeComponent();
            DialogView = Dialog;
            swipeGesture.Direction = SwipeDirection.Down;

            this.vm = vm ?? ViewModelsHolder.Get<DocumentsListViewModel>();

            rbViewDate.IsChecked = sortType == SortType.VIEW_DATE;
            rbMyChangesDate.IsChecked = sortType == SortType.MY_CHANGES_DATE;
            rbModifiedTime.IsChecked = !rbViewDate.IsChecked && !rbMyChangesDate.IsChecked;
            rbAsc.IsChecked = order == SortOrder.ASC;
            rbDesc.IsChecked = order == SortOrder.DESC;
        }

        /// <summary>
        /// Dates sort by the one the list shows (the chosen date, else the modified time); title,
        /// profile and type by their text. DESC reverses the result.
        /// </summary>
        public static List<DriveFile> Sort(List<DriveFile> list)
        {
            List<DriveFile> sorted;
            switch (sortType)
            {
                case SortType.TITLE: sorted = list.OrderBy(x => x.Name).ToList(); break;
                case SortType.PROFILE: sorted = list.OrderBy(x => x.UserProfile?.Name).ToList(); break;
                case SortType.TYPE: sorted = list.OrderBy(x => x.MimeImage).ToList(); break;
                default: sorted = list.OrderBy(x => x.PresentedTime).ToList(); break;
            }
            if (order == SortOrder.DESC)
                sorted.Reverse();
            return sorted;
        }

        protected override void OkButton_Clicked(object sender, EventArgs e)
        {
            base.OkButton_Clicked(sender, e);

            if (rbViewDate.IsChecked)
                sortType = SortType.VIEW_DATE;
            else if (rbMyChangesDate.IsChecked)
                sortType = SortType.MY_CHANGES_DATE;
            else
                sortType = SortType.MODIFIED_TIME;
            order = rbDesc.IsChecked ? SortOrder.DESC : SortOrder.ASC;

            if (vm?.FilesList != null)
                vm.FilesList = Sort(vm.FilesList);
        }
    }
}
