/*
 * Exposes the repository's groups collection itself, not a copy, so changes made there appear here
 * directly.
 */
using System.Collections.ObjectModel;
using GooDocsOrganizer.Model;
using GooDocsOrganizer.Repositories;
using Xamarin.Forms;

namespace GooDocsOrganizer.ViewModel
{
	public class GroupsListViewModel :BaseViewModel
	{
		public ObservableCollection<Group> GroupsList;
		public GroupsListViewModel()
		{
			GroupsList = GroupsRpository.groups;
		}
	}
}
