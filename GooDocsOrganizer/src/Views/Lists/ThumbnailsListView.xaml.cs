/*
 * Displays drive files as a thumbnail collection driven by the DocumentsListViewModel in its
 * binding context. A selection is cleared at once; files then open a context menu, while folders
 * go through a tap-timing check that either opens them or shows their menu. Sort headers call the
 * view model's sort methods and turn their arrow image to match the new direction.
 */
using GooDocsOrganizer.Model;
using GooDocsOrganizer.ViewModel;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GooDocsOrganizer.Views.Lists
{
    public partial class ThumbnailsListView : BaseListView
    {
        /// <summary>
        /// Holds the most recently constructed instance; each constructor call overwrites it.
        /// </summary>
        public static ThumbnailsListView shared;
        /// <summary>
        /// Together with the next flag, tracks a pending first tap on a folder so that a second tap
        /// within the delay is told apart from a single tap.
        /// </summary>
        private bool isFolderSelected;
        private bool needShowContextMenu;
        public ThumbnailsListView()
        {
            InitializeComponent();
            MainLayoutView = MainLayout;
            shared = this;
            ThumbList.Scrolled += ThumbList_Scrolled;
            
        }

        private void ThumbList_Scrolled(object sender, ItemsViewScrolledEventArgs e)
        {
            // The first visible index is recorded unless the last visible index passes 50, in
            // which case that one is used.
            visibleItemIndex = e.FirstVisibleItemIndex;
            if (e.LastVisibleItemIndex > 50)
                visibleItemIndex = e.LastVisibleItemIndex;
        }

        protected override void ScrollList()
        {
           
            base.ScrollList();
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
          
        }
        public CollectionView list => ThumbList;
        
        private void SelectFile(CollectionView sender, DriveFile model)
        {
            App.MainLayout.Children.Add(new Dialogs.ContextMenuDialog(model));
            sender.SelectedItem = false;
        }
        /// <summary>
        /// Profile folders open at once. For others, a first tap sets isFolderSelected and waits
        /// 500 ms. A second tap in that window, say at 200 ms, clears both flags and opens the
        /// folder, so when the first call resumes no menu appears. With no second tap, the menu is
        /// shown.
        /// </summary>
        private async Task SelectFolder(CollectionView sender, DriveFile model)
        {
            DocumentsListViewModel vm = BindingContext as DocumentsListViewModel;
            if (model.IsProfileFolder)
            {
                vm.MoveToFolder(model.Id);
                sender.SelectedItem = null;
                return;
            }
            needShowContextMenu = true;
            if (isFolderSelected)
            {
                isFolderSelected = false;
                needShowContextMenu = false;
                vm.MoveToFolder(model.Id);
            }
            else
            {
                isFolderSelected = true;
                await Task.Delay(500);
                isFolderSelected = false;
                if (needShowContextMenu)
                {
                    needShowContextMenu = false;
                    App.MainLayout.Children.Add(new Dialogs.ContextMenuDialog(model));
                }
            }
        }
        private async void ItemSelected(object sender, SelectionChangedEventArgs e)
        {
            if (e.CurrentSelection.Count == 0)
            {
                (sender as CollectionView).SelectedItem = null;
                return; 
            }
            var item = e.CurrentSelection[0] as DriveFile;
            (sender as CollectionView).SelectedItem = null;
            if (item.IsFolder)
            {
                await SelectFolder(sender as CollectionView, item);
            }
            else
            {
                App.MainLayout.Children.Add(new Dialogs.ContextMenuDialog(item));
            }
        }
        protected void SortByName_tapped(object sender, EventArgs e)
        {
            DocumentsListViewModel vm = BindingContext as DocumentsListViewModel;
            vm.SortByName();
            // Rotation 0 marks ascending order and 180 descending, the same mapping the other two
            // sort handlers use.
            if(vm.IsSortByNameAscending)
            {
                SortByNameImage.Rotation = 0;
            }
            else
            {
                SortByNameImage.Rotation = 180;
            }
        }
        protected void SortByProfile_tapped(object sender, EventArgs e)
        {
            DocumentsListViewModel vm = BindingContext as DocumentsListViewModel;
            vm.SortByProfile();
            if (vm.IsSortByProfileAscending)
            {
                SortByProfileImage.Rotation = 0;
            }
            else
            {
                SortByProfileImage.Rotation = 180;
            }
        }
        private void SortByType_tapped(object sender, EventArgs e)
        {
            DocumentsListViewModel vm = BindingContext as DocumentsListViewModel;
            vm.SortByType();
            if (vm.IsSortByTypeAscending)
            {
                SortByTypeImage.Rotation = 0;
            }
            else
            {
                SortByTypeImage.Rotation = 180;
            }
        }

    }
}
