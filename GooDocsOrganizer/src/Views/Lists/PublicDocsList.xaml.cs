/*
 * Lists the user's own public drive files as PublicDocView rows and shows their count. A master
 * checkbox sets every row's check state. Remove asks each row to drop its public link, then closes
 * the page; Cancel only closes it.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GooDocsOrganizer.Repositories;
using GooDocsOrganizer.Views.Controls;
using GooDocsOrganizer.Model;

namespace GooDocsOrganizer.Views.Lists
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PublicDocsList : BaseListView
	{
		public PublicDocsList()
		{
			InitializeComponent();

			FilterModel();
		}

		private void FilterModel()
		{
			foreach ( DriveFile df in DriveFilesRepository.FilesList )
			{
				if ( df.isPublic && df.OwnedByMe )
					DocsStack.Children.Add( new PublicDocView( df ) );
			}

			// This is read after filtering, so the count equals the rows just added.
			DocsCountLabel.Text = DocsStack.Children.Count.ToString();
		}

		private void AllCheck_CheckChanged( object s, CheckedChangedEventArgs e )
		{
			foreach ( PublicDocView dv in DocsStack.Children )
				dv.IsChecked = AllCheck.IsChecked;
		}

		private async void RemoveLinks_Clicked( object s, EventArgs e )
		{
			App.appStats.Send( "removepublic", "" );

			// Rows are awaited one at a time, so the page closes only after every row's call
			// finishes.
			foreach ( PublicDocView dv in DocsStack.Children )
				await dv.RemovePublicLink();

			await App.navigation.PopAsync();
		}

		private void Cancel_Clicked( object s, EventArgs e )
		{
			App.navigation.PopAsync();
		}
	}
}
