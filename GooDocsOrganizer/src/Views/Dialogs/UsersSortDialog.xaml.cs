/*
 * Lets the user pick the users list's sort key and direction. The choice is kept in static fields:
 * each new dialog sets its radio buttons from them, and OK writes them back and re-sorts the view
 * model's list. ChangeOrder flips only the direction and does not sort again.
 */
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
    /// Picks how the users list is sorted; the choice is static, so it outlives the dialog.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UsersSortDialog : BaseDialog
    {
        public enum SortType { NAME, EMAIL, DOCS_COUNT }
        public enum OrderType { ASCENDING, DESCENDING }

        public static SortType sortType = SortType.NAME;
        public static OrderType order = OrderType.ASCENDING;

        UsersViewModel vm;

        public UsersSortDialog(UsersViewModel vm)
        {
            animation = new TranslateYAnimation();
            InitializeComponent();
            DialogView = Dialog;
            swipeGesture.Direction = SwipeDirection.Down;

            this.vm = vm;

            // Each radio mirrors a static field, so exactly one key and one direction start
            // checked.
            rbName.IsChecked = sortType == SortType.NAME;
            rbEmail.IsChecked = sortType == SortType.EMAIL;
            rbDocsCount.IsChecked = sortType == SortType.DOCS_COUNT;
            rbAsc.IsChecked = order == OrderType.ASCENDING;
            rbDesc.IsChecked = order == OrderType.DESCENDING;
        }

        /// <summary>
        /// Flips the order and gives the list back to front, in a new list.
        /// </summary>
        public static List<DriveUser> ChangeOrder(List<DriveUser> list)
        {
            // Assumes the list is already in order: [A,B,C] ascending comes back as [C,B,A] with
            // order DESCENDING. The copy leaves the caller's list as it was.
            order = order == OrderType.ASCENDING ? OrderType.DESCENDING : OrderType.ASCENDING;
            List<DriveUser> reversed = new List<DriveUser>(list);
            reversed.Reverse();
            return reversed;
        }

        /// <summary>
        /// Descending reverses the ascending result; document counts 2,5,3 sort to 2,3,5 and then
        /// become 5,3,2.
        /// </summary>
        static List<DriveUser> Sort(List<DriveUser> list)
        {
            List<DriveUser> sorted;
            switch (sortType)
            {
                case SortType.EMAIL: sorted = list.OrderBy(x => x.Email).ToList(); break;
                case SortType.DOCS_COUNT: sorted = list.OrderBy(x => x.AllDocs.Count).ToList(); break;
                default: sorted = list.OrderBy(x => x.Name).ToList(); break;
            }
            if (order == OrderType.DESCENDING)
                sorted.Reverse();
            return sorted;
        }

        protected override void OkButton_Clicked(object sender, EventArgs e)
        {
            base.OkButton_Clicked(sender, e);

            // Name is the fallback whenever neither email nor document count is checked.
            if (rbEmail.IsChecked)
                sortType = SortType.EMAIL;
            else if (rbDocsCount.IsChecked)
                sortType = SortType.DOCS_COUNT;
            else
                sortType = SortType.NAME;
            order = rbDesc.IsChecked ? OrderType.DESCENDING : OrderType.ASCENDING;

            // Without a view model or list, the choice is still stored for the next sort.
            if (vm?.UsersList == null)
                return;
            vm.UsersList = Sort(vm.UsersList);
        }
    }
}
