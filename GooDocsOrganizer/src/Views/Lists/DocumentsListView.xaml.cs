/*
 * Code-behind for the documents list. It remembers the scroll position so the thumbnail list can
 * be brought to the same item, and it tells a single tap on a folder from a double tap: a double
 * tap opens the folder, and a single tap or a tap on a file shows a context menu. It also applies
 * the name, profile and type sorts and turns each sort arrow to match the new direction.
 */
using System;
using System.Threading.Tasks;
using GooDocsOrganizer.Model;
using GooDocsOrganizer.ViewModel;
using GooDocsOrganizer.Views.Cells;
using GooDocsOrganizer.Views.Dialogs;
using Newtonsoft.Json;
using Xamarin.Forms;
namespace GooDocsOrganizer.Views.Lists
{
    public partial class DocumentsListView : BaseListView
    {
        /// <summary>
        /// Set in the constructor, so it holds the most recently built instance.
        /// </summary>
        public static DocumentsListView shared;
        bool isFolderSelected = false;
        bool needShowContextMenu = false;
        public DocumentsListView()
        {
            InitializeComponent();
            MainLayoutView = MainLayout;
            shared = this;
        }
        /// <summary>
        /// Stores the index that ScrollList uses later: normally the first visible item, but the
        /// last one once that passes 50. For example, first 48 and last 55 stores 55.
        /// </summary>
        void DocsList_Scrolled(object sender, ItemsViewScrolledEventArgs e)
        {
            visibleItemIndex = e.FirstVisibleItemIndex;
            if (e.LastVisibleItemIndex > 50)
            {
                visibleItemIndex = e.LastVisibleItemIndex;
            }
        }
        protected override void ScrollList()
        {
            base.ScrollList();
            // Scrolls the thumbnail list to the same index without animation, so both views show
            // the same place.
            ThumbnailsListView.shared.list.ScrollTo(visibleItemIndex, -1, ScrollToPosition.MakeVisible, false);
        }
        private void SelectFile(CollectionView sender, DriveFile model)
        {
            App.MainLayout.Children.Add(new ContextMenuDialog(model));
        }
        /// <summary>
        /// Profile folders open at once. For other folders, the first tap opens a 500 ms window. A
        /// second tap inside it clears needShowContextMenu and opens the folder, so the first call
        /// shows nothing when its delay ends. With no second tap, the context menu appears after
        /// 500 ms.
        /// </summary>
        private async Task SelectFolder(DriveFile model)
        {
            DocumentsListViewModel viewModel = BindingContext as DocumentsListViewModel;
            if (model.IsProfileFolder)
            {
                viewModel.MoveToFolder(model.Id);
                return;
            }
            needShowContextMenu = true;
            if (isFolderSelected)
            {
                isFolderSelected = false;
                needShowContextMenu = false;
                viewModel.MoveToFolder(model.Id);
            }
            else
            {
                isFolderSelected = true;
                await Task.Delay(500);
                isFolderSelected = false;
                if (needShowContextMenu)
                {
                    needShowContextMenu = false;
                    App.MainLayout.Children.Add(new ContextMenuDialog(model));
                }
            }
        }
        async void ItemClicked(System.Object sender, ItemTappedEventArgs e)
        {
            DriveFile driveFile = e.Item as DriveFile;
            if (driveFile.IsFolder)
            {
                await SelectFolder(driveFile);
            }
            else
            {
                App.MainLayout.Children.Add(new ContextMenuDialog(driveFile));
            }
        }
        async void ItemSelected(System.Object sender, SelectionChangedEventArgs e)
        {
            // An empty selection only clears the selection and returns.
            if (e.CurrentSelection.Count == 0)
            {
                (sender as CollectionView).SelectedItem = null;
                return;
            }
            DriveFile driveFile = e.CurrentSelection[0] as DriveFile;
            (sender as CollectionView).SelectedItem = null;
            if (driveFile.IsFolder)
            {
                await SelectFolder(driveFile);
            }
            else
            {
                App.MainLayout.Children.Add(new ContextMenuDialog(driveFile));
            }
        }
        void SortByName_tapped(object sender, EventArgs e)
        {
            DocumentsListViewModel viewModel = BindingContext as DocumentsListViewModel;
            viewModel.SortByName();
            // The flag is read after the sort, so the arrow shows the new order: 0 for ascending
            // and 180 for descending.
            if (viewModel.IsSortByNameAscending)
            {
                SortByNameImage.Rotation = 0;
                return;
            }
            SortByNameImage.Rotation = 180;
        }
        void SortByProfile_tapped(object sender, EventArgs e)
        {
            DocumentsListViewModel viewModel = BindingContext as DocumentsListViewModel;
            viewModel.SortByProfile();
            if (viewModel.IsSortByProfileAscending)
            {
                SortByProfileImage.Rotation = 0;
                return;
            }
            SortByProfileImage.Rotation = 180;
        }
        void SortByType_tapped(object sender, EventArgs e)
        {
            DocumentsListViewModel viewModel = BindingContext as DocumentsListViewModel;
            viewModel.SortByType();
            if (viewModel.IsSortByTypeAscending)
            {
                SortByTypeImage.Rotation = 0;
                return;
            }
            SortByTypeImage.Rotation = 180;
        }
    }
}
