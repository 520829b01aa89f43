/*
 * Backs a folder browser over the cached Drive files. The top level lists one pseudo-folder per
 * signed-in profile, and navigating pushes folder ids onto a stack whose top is the current
 * folder. Reload picks between listing the current folder directly and taking the FilterController
 * result. Every FilesList assignment regroups entries with folders first and raises notifications
 * for the list, the sort indicators and the path. The sort methods record the active sort in
 * SortDialog's static fields, which the text and image properties read back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using GooDocsOrganizer.Controllers;
using GooDocsOrganizer.Model;
using GooDocsOrganizer.Repositories;
using GooDocsOrganizer.Views.Dialogs;
using Xamarin.Forms;

namespace GooDocsOrganizer.ViewModel
{
	public class DocumentsListViewModel : BaseViewModel
	{
		public ICommand MoveBackCommand { get; private set; }

		public DocumentsListViewModel()
		{
			MoveBackCommand = new Command(MoveOutFolder);

			// With profiles present the view opens at the account level; otherwise Reload decides
			// what to show.
			if (ProfilesRepository.profiles.Count > 0)
				ShowAccountsAsFolders();
			else
				Reload();


		}

		public bool isLoaded = false;
		#region FilterController
		public FilterController filterController = new FilterController();
		#endregion

		#region navigation
		/// <summary>
		/// Holds folder ids with the current folder on top; a profile folder's id is its email, as
		/// set in createProfileFolder.
		/// </summary>
		Stack pathStack = new Stack();

		string currentFolderId
		{
			get
			{
				if (pathStack.Count > 0)
				{
					return pathStack.Peek().ToString();
				}
				// An empty id means the top level, where accounts are shown instead of files.
				return "";
			}
		}

		public string CurrentPath
		{
			get
			{
				string path = "";
				// Stack.ToArray yields the top first, so the reverse puts the root first: pushing
				// "A" then "B" gives ["B","A"], then ["A","B"], then "/NameA/NameB". Ids with no
				// cached file, such as profile emails, appear as the raw id.
				List<string> folderNames = pathStack.ToArray().OfType<string>().ToList();
				folderNames.Reverse();
				foreach (string path_item in folderNames)
				{
					DriveFile file = DriveFilesRepository.GetFileById(path_item);
					if (file != null)
					{
						path += "/" + file.Name;
					}
					else
					{
						path += "/" + path_item;
					}
				}
				return path;
			}
		}
		#endregion


		protected List<DriveFile> _filesList;
		public List<DriveFile> FilesList
		{
			get
			{
				return this._filesList;
			}
			set
			{
				// A fresh list is built each time, so the getter never returns the caller's list,
				// and null results in an empty list.
				this._filesList = new List<DriveFile>();
				if (value == null)
				{
					OnPropertyChanged("FilesList");
					UpdateModel();
					return;
				}
				List<DriveFile> folders = new List<DriveFile>();
				List<DriveFile> files = new List<DriveFile>();
				foreach (var file in value)
				{
					if (file.IsFolder)
					{
						folders.Add(file);
					}
					else
					{
						files.Add(file);
					}
				}
				// Folders come first and files after, each keeping the relative order they had in
				// value.
				this._filesList.AddRange(folders);
				this._filesList.AddRange(files);

				OnPropertyChanged("FilesList");
				UpdateModel();
			}
		}

		public string SortByText
		{
			get
			{
				// The TYPE, TITLE and PROFILE sorts display the modified-time label; any other
				// type shows its own name, e.g. VIEW_DATE gives "By view date".
				if (SortDialog.sortType != SortType.TYPE && SortDialog.sortType != SortType.TITLE && SortDialog.sortType != SortType.PROFILE)
					return "By " + SortDialog.sortType.ToString().ToLower().Replace("_", " ");
				else
					return "By " + SortType.MODIFIED_TIME.ToString().ToLower().Replace("_", " ");
			}
		}

		public void Reload()
		{
			// Only the unfiltered state ("Anyone" owner and every filter checked) lists the
			// folder's contents directly; any other state goes through Filter.
			if (FilterController.currentOwnerFilter == "Anyone" && FilterController.IsAllChecked)
			{

				if (string.IsNullOrEmpty(currentFolderId))
				{
					ShowAccountsAsFolders();
				}
				else
				{
					List<DriveFile> filter = new List<DriveFile>();
					foreach (var f in DriveFilesRepository.GetFilesInFolder(currentFolderId))
					{
						// Trashed entries are hidden from folder listings.
						if (!f.ExplicitlyTrashed)
							filter.Add(f);
					}
					this.FilesList = filter;
				}
			}
			else
			{
				Filter();
			}
		}

		public void MoveToFolder(string folderId)
		{
			pathStack.Push(folderId);
			Reload();
		}

		public void MoveOutFolder()
		{
			// The pop is guarded so that moving back at the top level leaves the stack empty and
			// shows accounts.
			if (pathStack.Count > 0)
				pathStack.Pop();
			if (string.IsNullOrEmpty(currentFolderId))
			{
				ShowAccountsAsFolders();
				return;
			}
			Reload();
		}

		public void ShowAccountsAsFolders()
		{
			List<DriveFile> currentFilesList = new List<DriveFile>();

			foreach (var i in ProfilesRepository.profiles)
			{
				DriveFile folder = createProfileFolder(i);
				currentFilesList.Add(folder);
			}
			this.FilesList = currentFilesList;

		}

		DriveFile createProfileFolder(UserProfile profile)
		{
			return new DriveFile()
			{
				Id = profile.Email,
				MimeType = "folder",
				Name = profile.Email,
				MimeImage = profile.Picture,
				UserProfile = profile,
				IsProfileFolder = true
			};
		}

		/// <summary>
		/// The sort indicators and the path are computed properties, so they are re-announced
		/// whenever the list changes.
		/// </summary>
		public void UpdateModel()
		{
			OnPropertyChanged("SortByText");
			OnPropertyChanged("SortByTypeImage");
			OnPropertyChanged("SortByNameImage");
			OnPropertyChanged("AnotherSortImage");
			OnPropertyChanged("AnotherSortRotation");
			OnPropertyChanged("SortByProfileImage");
			OnPropertyChanged("CurrentPath");
		}

		public void Search(SearchParams searchParams)
		{
			List<DriveFile> searchList = new List<DriveFile>();
			// With no search text, the whole repository list goes straight to
			// FilterController.Filter, and the name match and trash check below are skipped.
			if (string.IsNullOrEmpty(searchParams.searchString))
			{
				searchList = FilterController.Filter(DriveFilesRepository.FilesList, searchParams);
				this.FilesList = searchList;
				return;
			}

			foreach (DriveFile f in DriveFilesRepository.FilesList)
			{
				// string.Contains is ordinal, so the name match is case-sensitive.
				if (!f.ExplicitlyTrashed && f.Name.Contains(searchParams.searchString))
				{
					searchList.Add(f);
				}
			}

			searchList = FilterController.Filter(searchList, searchParams);
			this.FilesList = searchList;
		}

		#region Sort

		public string SortByNameImage
		{
			get
			{
				if (SortDialog.sortType == SortType.TITLE)
					return "sort.png";
				else
					return "no_sort.png";
			}
		}

		public string AnotherSortImage
		{
			get
			{
				if (SortDialog.sortType == SortType.TITLE || SortDialog.sortType == SortType.PROFILE)
					return "no_sort.png";
				else
					return "sort.png";
			}
		}

		public string SortByProfileImage
		{
			get
			{
				if (SortDialog.sortType == SortType.PROFILE)
					return "sort.png";
				else
					return "no_sort.png";
			}
		}

		public string SortByTypeImage
		{
			get
			{
				if (SortDialog.sortType == SortType.TYPE)
					return "sort.png";
				else
					return "no_sort.png";
			}
		}

		public int AnotherSortRotation
		{
			get
			{
				// Rotation is 180 only for the date sorts in descending order; every other case
				// shows the arrow unrotated.
				if (SortDialog.sortType == SortType.TITLE || SortDialog.sortType == SortType.PROFILE || SortDialog.sortType == SortType.TYPE)
					return 0;
				else if (SortDialog.order == SortOrder.ASC)
					return 0;
				else
					return 180;
			}
		}

		public void SortByName()
		{
			// This is the same list instance held in _filesList, so it is sorted in place.
			List<DriveFile> list = FilesList;
			list.Sort((x, y) => x.Name.CompareTo(y.Name));
			SortDialog.sortType = SortType.TITLE;
			// The flag starts false, so the first call sorts ascending and each later call flips
			// the direction.
			IsSortByNameAscending = !IsSortByNameAscending;
			if (!IsSortByNameAscending)
				list.Reverse();

			// because subscribing and ordering method performs some problems
			// there is solution to trick this mechanism
			FilesList = null;
			// The setter groups folders before files again, so the name order holds within folders
			// and within files, not across them.
			FilesList = list;
			UpdateModel();
		}

		public void SortByProfile()
		{
			List<DriveFile> list = FilesList;
			// Every entry needs a UserProfile with a Name for this comparison.
			list.Sort((x, y) => x.UserProfile.Name.CompareTo(y.UserProfile.Name));
			SortDialog.sortType = SortType.PROFILE;
			IsSortByProfileAscending = !IsSortByProfileAscending;
			if (!IsSortByProfileAscending)
				list.Reverse();

			// because subscribing and ordering method performs some problems
			// there is solution to trick this mechanism
			FilesList = null;
			FilesList = list;
			UpdateModel();
		}

		public void SortByType()
		{
			List<DriveFile> list = FilesList;
			// Type order is the order of the MimeImage strings.
			list.Sort((x, y) => x.MimeImage.CompareTo(y.MimeImage));
			SortDialog.sortType = SortType.TYPE;
			IsSortByTypeAscending = !IsSortByTypeAscending;
			if (!IsSortByTypeAscending)
				list.Reverse();

			// because subscribing and ordering method performs some problems
			// there is solution to trick this mechanism
			FilesList = null;
			FilesList = list;
			UpdateModel();
		}

		public bool IsSortByTypeAscending { get; set; }
		public bool IsSortByNameAscending { get; set; }
		public bool IsSortByProfileAscending { get; set; }

		#endregion
		public void Filter()
		{
			// Assigning null first makes the view see an empty list before the filtered one.
			FilesList = null;
			FilesList = filterController.Filter();
		}

	}
}
