using System;
using GooDocsOrganizer.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GooDocsOrganizer.Views.Controls
{
    /// <summary>
    /// One row of a file's access list: who, with which role, and a button taking the access away.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccessView : ContentView
    {
        Permission permission;

        public AccessView(Permission permission)
        {
            InitializeComponent();
            this.permission = permission;
            BindingContext = permission;
        }

        /// <summary>
        /// The row leaves its layout once the drive has removed the permission.
        /// </summary>
        private async void Remove_Clicked(object s, EventArgs e)
        {
            await PermissionController.DeletePermission(permission, true);
            (Parent as Layout<View>)?.Children.Remove(this);
        }
    }
}
