/*
 * Turns a group's stored document and user ids into observable lists by resolving each id through
 * the repositories. Ids unknown locally are dropped. The count properties are re-announced
 * whenever either collection changes.
 */
using System;
using System.Collections.ObjectModel;
using GooDocsOrganizer.Model;
using GooDocsOrganizer.Repositories;

namespace GooDocsOrganizer.ViewModel
{
	public class GroupViewModel : BaseViewModel
	{
		public Group group;
		public ObservableCollection<DriveFile> FilesList;
		public ObservableCollection<DriveUser> UsersList;

        public GroupViewModel(Group group)
        {
            this.group = group;
			FilesList = new ObservableCollection<DriveFile>();
            // The handler is attached before the list is filled, so each Add raises a DocsCount
            // notification.
            FilesList.CollectionChanged += FilesList_CollectionChanged;
			foreach (string docId in group.Docs)
			{
				DriveFile file = DriveFilesRepository.GetFileById(docId);
				// Unresolved ids are skipped, so DocsCount can be lower than group.Docs.Count.
				if (file != null)
				{
					FilesList.Add(file);
				}
			}
			UsersList = new ObservableCollection<DriveUser>();
            UsersList.CollectionChanged += UsersList_CollectionChanged;
			foreach (string userId in group.Users)
			{
				DriveUser user = UsersRepository.GetUser(userId);
				// Same rule for users: ids UsersRepository cannot resolve are left out of
				// UsersList and UsersCount.
				if(user != null)
				{
					UsersList.Add(user);
				}
			}
        }

        void UsersList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("UsersCount");
        }

        void FilesList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("DocsCount");
        }

		public int DocsCount { get { return FilesList.Count; } }
		public int UsersCount { get { return UsersList.Count; } }
		public String Title { get{ return group.Title; } }

    }
}
