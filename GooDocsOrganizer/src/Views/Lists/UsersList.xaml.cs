/*
 * Turns taps on the users list into dialogs and sort changes, working through the page's
 * UsersViewModel binding context. Tapping a row or the sort control puts a dialog on
 * App.MainLayout. The order toggle reorders the view model's list through
 * UsersSortDialog.ChangeOrder, and the name toggle leaves sorting to the view model and then flips
 * the arrow image.
 */
using GooDocsOrganizer.Model;
using GooDocsOrganizer.ViewModel;
using System;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static GooDocsOrganizer.Views.Dialogs.UsersSortDialog;

namespace GooDocsOrganizer.Views.Lists
{
    /// <summary>
    /// Xaml/code behind for UsersList
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UsersList : BaseListView
    {

        public UsersList()
        {
            InitializeComponent();

        }

        protected override void DocsList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            DriveUser user = e.Item as DriveUser;
            // The info dialog is added as a child of App.MainLayout, and user is null when the
            // tapped item is not a DriveUser.
            App.MainLayout.Children.Add(new Dialogs.UserInfoDialog(user));

        }

        protected override void Sort_tapped(object sender, EventArgs e)
        {
            UsersViewModel menuVm = this.BindingContext as UsersViewModel;

            App.MainLayout.Children.Add(new Dialogs.UsersSortDialog(menuVm));
        }

        private void ChangeSortOrder_tapped(object s, EventArgs e)
        {
            // When the chosen sort type is NAME, this toggle does nothing, because name order is
            // reversed through SortByName_tapped.
            if (Views.Dialogs.UsersSortDialog.sortType == SortType.NAME) return;

            var menuVm = this.BindingContext as UsersViewModel;

            // The list is kept in aux before the property is cleared, so ChangeOrder still gets
            // the current users.
            var aux = menuVm.UsersList;
            menuVm.UsersList = null; //trick
            menuVm.UsersList = Dialogs.UsersSortDialog.ChangeOrder(aux);
            menuVm.UpdateModel();
            
        }

        private void SortByName_tapped(object sender, EventArgs e)
        {
            var menuVm = this.BindingContext as UsersViewModel;
            menuVm.SortByName();

            // The image is read only after SortByName has run, so 0 shows ascending and 180 shows
            // descending.
            if (menuVm.IsSortByNameAscending)
            {
                this.SortByNameImage.Rotation = 0;
            }
            else
            {
                this.SortByNameImage.Rotation = 180F;
            }
        }
    }
}
