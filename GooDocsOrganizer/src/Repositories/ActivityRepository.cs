using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Google.Apis.DriveActivity.v2.Data;

namespace GooDocsOrganizer.Repositories
{
    /// <summary>
    /// The activities of every signed-in account's drive.
    /// </summary>
    public class ActivityRepository
    {
        public static List<DriveActivity> activities = new List<DriveActivity>();

        /// <summary>
        /// Replaces the list once every profile has answered; a profile whose drive fails is left
        /// out.
        /// </summary>
        public static async Task LoadActivitiesAsync()
        {
            var list = new List<DriveActivity>();
            foreach (var profile in ProfilesRepository.profiles.ToList())
            {
                try
                {
                    list.AddRange(await profile.Token.service.GetActivities());
                }
                catch (Exception ex)
                {
                    // The other accounts' activities still load.
                }
            }
            activities = list;
        }

        /// <summary>
        /// Activities whose target is the file: its item name is "items/" and the file id.
        /// </summary>
        public static List<DriveActivity> GetFileActivities(string fileId)
        {
            return activities.FindAll(x => x.Targets != null && x.Targets.Any(t => t.DriveItem?.Name == "items/" + fileId));
        }
    }
}
