/*
 * Shows one Drive file as the view's binding context, toggles its checkbox on tap, opens a context
 * menu dialog for the file, and can remove the file's public link.
 */
using System;
using GooDocsOrganizer.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GooDocsOrganizer.Views.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PublicDocView : ContentView
    {
        DriveFile driveFile;

        public bool IsChecked
        {
            get { return check.IsChecked; }
            set { check.IsChecked = value; }
        }
        public PublicDocView ()
        {
            InitializeComponent ();
        }

        public PublicDocView(DriveFile file)
        {
            InitializeComponent();
            driveFile = file;
            BindingContext = driveFile;
        }

        private void Item_Tapped(object s, EventArgs e)
        {
            IsChecked = !IsChecked;
        }

        private void View_Clicked(object s, EventArgs e)
        {
            // The dialog is shown by adding it as a child of the app's main layout.
            App.MainLayout.Children.Add(new Dialogs.ContextMenuDialog(driveFile));
        }

        /// <summary>
        /// Does nothing unless the view is checked and the file has a permission of type "anyone".
        /// </summary>
        public async System.Threading.Tasks.Task RemovePublicLink()
        {
            if (!IsChecked)
                return;
            if (driveFile.Permissions == null)
                return;

            Permission p = null;
            // If several permissions have type "anyone", the last one in the list is the one
            // deleted.
            foreach (var per in driveFile.Permissions)
                if (per.Type == "anyone")
                    p = per;
            if (p == null)
                return;

            await PermissionController.DeletePermission(p, false);
        }
    }
}
