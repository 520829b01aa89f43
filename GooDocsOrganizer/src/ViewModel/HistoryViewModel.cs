/*
 * Builds the activity history list from ActivityRepository, wrapping each activity and ordering
 * the result newest first.
 */
using System;
using System.Collections.Generic;
using Google.Apis.DriveActivity.v2.Data;
using GooDocsOrganizer.Repositories;

namespace GooDocsOrganizer.ViewModel
{
	public class HistoryViewModel : BaseViewModel
	{
		protected List<ActivityViewModel> _historyList;

		public HistoryViewModel()
		{
			Reload();
		}

		public List<ActivityViewModel> HistoryList
		{
			get { return _historyList; }
			set
			{
				_historyList = value;
				OnPropertyChanged("HistoryList");
				UpdateModel();
			}
		}

		public void Reload()
		{
			// Clearing first sends a notification with an empty list before the rebuilt one
			// arrives.
			HistoryList = null;
			List<ActivityViewModel> list = new List<ActivityViewModel>();
			foreach (DriveActivity activity in ActivityRepository.activities)
			{
				ActivityViewModel viewModel = new ActivityViewModel(activity);
				list.Add(viewModel);
			}
			// Sorting ascending by Time and then reversing gives newest first; List.Sort is not
			// stable, so entries with equal times have no fixed order.
			list.Sort((x, y) => x.Time.CompareTo(y.Time));
			list.Reverse();
			HistoryList = list;
		}

		public void UpdateModel()
		{
			
		}
	}
}
