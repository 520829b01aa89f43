/*
 * Computes the report's statistics for the most recent profile by scanning
 * DriveFilesRepository.FilesList on every property read; nothing is cached. Derived figures such
 * as SharedCount call the other properties, so one read can scan the list more than once.
 */
using System.Collections.Generic;
using GooDocsOrganizer.Model;
using GooDocsOrganizer.Repositories;

namespace GooDocsOrganizer.ViewModel
{
	public class ReportViewModel : BaseViewModel
	{
		string userName;
		string userEmail;

		public ReportViewModel()
		{
			// ProfilesRepository.LastProfile must be set before this view model is created.
			UserName = ProfilesRepository.LastProfile.Name;
			UserEmail = ProfilesRepository.LastProfile.Email;
		}

		public void UpdateModel()
		{
			OnPropertyChanged("UserName");
			OnPropertyChanged("UserEmail");
		}

		public string UserImage
		{
			get
			{
				return ProfilesRepository.LastProfile.Picture;
			}
		}

		public string UserName
		{
			get { return userName; }
			set 
			{ 
				userName = value;
				OnPropertyChanged("UserName");
			}
		}

		public string UserEmail
		{
			get { return userEmail; }
			set
			{
				userEmail = value;
				OnPropertyChanged("UserEmail");
			}
		}

		public int DocsCount
		{
			get
			{
				return DriveFilesRepository.FilesList.Count;
			}
		}

		public int OwnDocs
		{
			get
			{
				List<DriveFile> ownFileList = new List<DriveFile>();
				foreach (DriveFile file in DriveFilesRepository.FilesList)
				{
					if (file.OwnedByMe)
						ownFileList.Add(file);
				}
				return ownFileList.Count;
			}
		}

		public int SharedToMeDocs
		{
			get
			{
				// Files not owned are counted as shared to me: 10 files with 6 owned gives 4.
				return DocsCount - OwnDocs;
			}
		}

		public int PrivateCount
		{
			get 
			{ 
				List<DriveFile> ownFileList = new List<DriveFile>();
				foreach (DriveFile file in DriveFilesRepository.FilesList)
				{
					// An owned file counts as private when its SharedCount is 0 or 1.
					if (file.OwnedByMe && file.SharedCount <= 1)
						ownFileList.Add(file);
				}
				return ownFileList.Count;
			}
		}

		public int SharedCount
		{
			get
			{
				// With 6 owned and 2 private, 4 are reported as shared.
				return OwnDocs - PrivateCount;
			}
		}

		public int HasPublicLink
		{
			get 
			{ 
				List<DriveFile> publicFileList = new List<DriveFile>();
				foreach (DriveFile file in DriveFilesRepository.FilesList)
				{
					// Only owned files are checked for a public link.
					if (file.OwnedByMe && file.hasPublicLink())
						publicFileList.Add(file);
				}
				return publicFileList.Count;
			}
		}

		public bool needShowWarning
		{
			get {
				// Each read rescans the file list through HasPublicLink.
				return HasPublicLink > 0;
			}
		}

		public int WriteCount
		{
			get
			{
				List<DriveFile> declaredFileList = new List<DriveFile>();
				foreach (DriveFile file in DriveFilesRepository.FilesList)
				{
					// The role counts cover every file, owned or not; the result is the match
					// count, 0 when nothing matches.
					if (file.Role == Role.WRITE)
						declaredFileList.Add(file);
				}
				if (declaredFileList.Count > 0)
					return declaredFileList.Count;
				return 0;
			}
		}

		public int CommentCount
		{
			get
			{
				List<DriveFile> declaredFileList = new List<DriveFile>();
				foreach (DriveFile file in DriveFilesRepository.FilesList)
				{
					if (file.Role == Role.COMMENT)
						declaredFileList.Add(file);
				}
				if (declaredFileList.Count > 0)
					return declaredFileList.Count;
				return 0;
			}
		}

		public int ReadCount
		{
			get
			{
				List<DriveFile> declaredFileList = new List<DriveFile>();
				foreach (DriveFile file in DriveFilesRepository.FilesList)
				{
					if (file.Role == Role.READ)
						declaredFileList.Add(file);
				}
				if (declaredFileList.Count > 0)
					return declaredFileList.Count;
				return 0;
			}
		}

		public int UsersCount
		{
			get
			{
				// Counts the users that UsersRepository.GetUsersWithMyDocsAccess returns.
				return UsersRepository.GetUsersWithMyDocsAccess().Count;
			}
		}

	}
}
