/*
 * Creates groups: the add button opens a name dialog, and on OK the name goes to the service,
 * whose returned id builds a Group added to the shared repository list.
 */
using GooDocsOrganizer.Model;
using GooDocsOrganizer.Repositories;
using GooDocsOrganizer.Views.Dialogs;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GooDocsOrganizer.Views.ListPages
{
    public partial class GroupsListPage : ContentView
    {
        public GroupsListPage()
        {
            InitializeComponent();
            AddButton.Click += AddGroup_Clicked;
        }

        public void AddGroup_Clicked()
        {
            FieldDialog dialog = new FieldDialog("Create new group", "Enter group name", "");
            // The handler is attached before the dialog is shown, and the group gets its Id only
            // after the awaited service call returns.
            dialog.OnOk += async s =>
            {
                string groupId = await App.pelnozaService.CreateGroup(s);
                Group group = new Group();
                group.Id = groupId;
                group.Title = s;
                group.CreatedDate = DateTime.Now;
                GroupsRpository.groups.Add(group);
            };
            App.MainLayout.Children.Add(dialog);
        }

    }
}
