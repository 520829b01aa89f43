/*
 * Base view for cells: tapping the context control opens a menu dialog for the bound file over the
 * app's main layout.
 */
using System;
using GooDocsOrganizer.Model;
using GooDocsOrganizer.Views.Dialogs;
using Xamarin.Forms;

namespace GooDocsOrganizer.Views.Cells
{
    public class BaseCell : ContentView
    {
        protected virtual void Context_Clicked(object sender, EventArgs e)
        {
            // When BindingContext is not a DriveFile, this yields null and the dialog receives
            // null.
            var tappedItem = BindingContext as DriveFile;
            App.MainLayout.Children.Add(new ContextMenuDialog(tappedItem));
        }
    }
}
