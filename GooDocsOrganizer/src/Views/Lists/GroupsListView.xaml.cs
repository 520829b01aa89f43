/*
 * Shows the groups held in the repository and opens a page for a group when it is tapped.
 */
using System;
using GooDocsOrganizer.Model;
using GooDocsOrganizer.Repositories;
using GooDocsOrganizer.ViewModel;
using GooDocsOrganizer.Views.Dialogs;
using GooDocsOrganizer.Views.Pages;
using Xamarin.Forms;

namespace GooDocsOrganizer.Views.Lists
{
    public partial class GroupsListView : BaseListView
    {
        public GroupsListView()
        {
            InitializeComponent();
            GroupsList.ItemsSource = GroupsRpository.groups;
        }

        void GroupsList_ItemTapped(System.Object sender, ItemTappedEventArgs e)
        {
            Group group = e.Item as Group;
            // The navigation push is not awaited.
            App.navigation.PushAsync(new GroupPage(group));
        }
    }
}
