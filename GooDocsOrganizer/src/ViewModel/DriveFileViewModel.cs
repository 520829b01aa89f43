/*
 * Wraps a DriveFile for a list row and supplies its parent id and the date matching the current
 * SortDialog sort.
 */
using System;
using GooDocsOrganizer.Model;
using GooDocsOrganizer.Views.Dialogs;
using Xamarin.Forms;

namespace GooDocsOrganizer.ViewModel
{
	public class DriveFileViewModel : BaseViewModel
	{
        public DriveFile DriveFile;

		public string Parent
		{
			get
			{
				DriveFile file = this.DriveFile;
				// A file with no parents is placed under its profile's email, which is the id of
				// that profile's pseudo-folder.
				if (file.Parents == null || file.Parents.Count <= 0)
					return file.UserProfile.Email;
				return file.Parents[0];
			}
		}

		public DateTime PresentedTime
		{
			get
			{
				DateTime dateTime = DriveFile.ModifiedTime;
				switch (SortDialog.sortType)
				{
					case SortType.MODIFIED_TIME: dateTime = DriveFile.ModifiedTime; break;
					case SortType.MY_CHANGES_DATE: dateTime = DriveFile.ModifiedByMeTime; break;
					case SortType.VIEW_DATE: dateTime = DriveFile.ViewedByMeTime; break;
					default: dateTime = DriveFile.ModifiedTime; break;
				}
				// Year 1 is the unset DateTime default, so a missing view or my-change date falls
				// back to the modified time.
				if (dateTime.Year == 1)		// default datetime => show modified date
					return DriveFile.ModifiedTime;
				return dateTime;
			}
		}

        public DriveFileViewModel(DriveFile driveFile)
        {
            this.DriveFile = driveFile;
        }
    }
}
