using System;
using System.Linq;
using GooDocsOrganizer.Model;
using GooDocsOrganizer.ViewModel;
using GooDocsOrganizer.Views.Dialogs;
using Xamarin.Forms;

namespace GooDocsOrganizer.Views.Lists
{
    /// <summary>
    /// Common part of the lists: the layout holding the list, the row to scroll back to, and the
    /// handlers the list headers wire in XAML.
    /// </summary>
    public class BaseListView : ContentView
    {
        protected View MainLayoutView;
        protected int visibleItemIndex;

        /// <summary>
        /// Scrolls the first CollectionView of MainLayoutView to visibleItemIndex, unanimated.
        /// </summary>
        protected virtual void ScrollList()
        {
            var list = (MainLayoutView as Layout<View>)?.Children.OfType<ItemsView>().FirstOrDefault();
            list?.ScrollTo(visibleItemIndex, -1, ScrollToPosition.MakeVisible, false);
        }

        /// <summary>
        /// Shows the thumbnails in place of the list, or the list in place of the thumbnails, at
        /// the same row.
        /// </summary>
        protected void SwitchList_Clicked(object sender, EventArgs e)
        {
            BaseListView other = this is DocumentsListView ? (BaseListView)ThumbnailsListView.shared : DocumentsListView.shared;
            IsVisible = false;
            other.IsVisible = true;
            other.visibleItemIndex = visibleItemIndex;
            other.ScrollList();
        }

        protected virtual void Filters_Clicked(object sender, EventArgs e)
        {
            App.MainLayout.Children.Add(new FiltersDialog(BindingContext as DocumentsListViewModel));
        }

        protected virtual void Sort_tapped(object sender, EventArgs e)
        {
            App.MainLayout.Children.Add(new SortDialog(BindingContext as DocumentsListViewModel));
        }

        protected virtual void DocsList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item is DriveFile file)
                App.MainLayout.Children.Add(new ContextMenuDialog(file));
        }
    }
}
