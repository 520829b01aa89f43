/*
 * Shows UsersRepository's user list with a name sort that flips direction on each call. The sort
 * text and indicator images are derived from UsersSortDialog's static sort type and order.
 */
using System;
using System.Collections.Generic;
using GooDocsOrganizer.Model;
using GooDocsOrganizer.Repositories;
using GooDocsOrganizer.Views.Dialogs;

namespace GooDocsOrganizer.ViewModel
{
	public class UsersViewModel : BaseViewModel
	{
		protected List<DriveUser> _usersList;

		public UsersViewModel()
		{
			// The repository list itself is assigned, so SortByName reorders
			// UsersRepository.UsersList in place.
			UsersList = UsersRepository.UsersList;
		}

		public List<DriveUser> UsersList
		{
			get { return _usersList; }
			set
			{
				_usersList = value;
				OnPropertyChanged("UsersList");
				UpdateModel();
			}
		}

		public string SortByText
		{
			get
			{
				// The enum name is lower-cased with underscores turned into spaces, e.g. NAME
				// gives "By name".
				return "By " + UsersSortDialog.sortType.ToString().ToLower().Replace("_", " ");
			}
		}

		public void UpdateModel()
		{
			OnPropertyChanged("SortByText");
			OnPropertyChanged("SortByNameImage");
			OnPropertyChanged("AnotherSortImage");
			OnPropertyChanged("AnotherSortRotation");
		}

		#region Sort

		public string SortByNameImage
		{
			get
			{
				if (UsersSortDialog.sortType == UsersSortDialog.SortType.NAME)
					return "sort.png";
				else
					return "no_sort.png";
			}
		}

		public string AnotherSortImage
		{
			get
			{
				// Any sort other than by name lights the second indicator.
				if (UsersSortDialog.sortType != UsersSortDialog.SortType.NAME)
					return "sort.png";
				return "no_sort.png";
			}
		}

		public int AnotherSortRotation
		{
			get
			{
				if (UsersSortDialog.sortType == UsersSortDialog.SortType.NAME)
					return 0;
				else if (UsersSortDialog.order == UsersSortDialog.OrderType.ASCENDING)
					return 0;
				else
					return 180;
			}
		}

		public void SortByName()
		{
			List<DriveUser> list = UsersList;
			list.Sort((x, y) => x.Name.CompareTo(y.Name));
			UsersSortDialog.sortType = UsersSortDialog.SortType.NAME;
			// The flag starts false, so the first call gives ascending order and later calls
			// alternate.
			IsSortByNameAscending = !IsSortByNameAscending;
			if (!IsSortByNameAscending)
				list.Reverse();

			// because subscribing and ordering method performs some problems
			// there is solution to trick this mechanism
			UsersList = null;
			UsersList = list;
			UpdateModel();
		}

		public bool IsSortByNameAscending { get; set; }

		#endregion
	}
}
