using System;
using System.Linq;
using Google.Apis.DriveActivity.v2.Data;
using GooDocsOrganizer.Model;
using GooDocsOrganizer.Repositories;

namespace GooDocsOrganizer.ViewModel
{
	/// <summary>
	/// One drive activity as a history row: who did what to which file, and when.
	/// </summary>
	public class ActivityViewModel : BaseViewModel
	{
		DriveActivity activity;

		public ActivityViewModel(DriveActivity activity)
		{
			this.activity = activity;

			// The actor is "people/ID"; a signed-in account or a permission on the files carries
			// the same id along with the name and photo.
			KnownUser actor = activity.Actors?.FirstOrDefault(x => x.User?.KnownUser != null)?.User.KnownUser;
			string personId = actor?.PersonName?.Replace("people/", "");
			UserProfile profile = ProfilesRepository.profiles.Find(x => x.UserInfo?.id != null && x.UserInfo.id == personId);
			Permission person = DriveFilesRepository.FilesList.SelectMany(x => x.Permissions).FirstOrDefault(x => x.Id != null && x.Id == personId);

			UserName = profile?.Name ?? person?.DisplayName ?? (actor?.IsCurrentUser == true ? "You" : "Someone");
			UserImage = profile?.Picture ?? person?.PhotoLink;
		}

		DriveItem Item => activity.Targets?.FirstOrDefault(x => x.DriveItem != null)?.DriveItem;

		/// <summary>
		/// Local time of the activity, or of the end of its time range.
		/// </summary>
		public DateTime Time => (activity.Timestamp ?? activity.TimeRange?.EndTime ?? default(DateTime)).ToLocalTime();

		public string MimeType => Item?.MimeType ?? "";

		public string DocName => Item?.Title;

		public string MimeImage => new DriveFile() { MimeType = MimeType }.MimeImage;

		public string UserName { get; }

		public string UserImage { get; }

		public string ActivityDescription
		{
			get
			{
				ActionDetail action = activity.PrimaryActionDetail;
				if (action == null) return "changed";
				if (action.Create != null) return "created";
				if (action.Edit != null) return "edited";
				if (action.Rename != null) return "renamed";
				if (action.Move != null) return "moved";
				if (action.Delete != null) return "deleted";
				if (action.Restore != null) return "restored";
				if (action.PermissionChange != null) return "changed access";
				if (action.Comment != null) return "commented";
				return "changed";
			}
		}
	}
}
