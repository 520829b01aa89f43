/*
 * Keeps the in-memory profile list in ProfilesRepository in step with the Profile table of the
 * local database. Logging in refreshes an access token from the refresh token, fetches the user's
 * profile, turns away an email the repository already holds, then saves the profile before adding
 * it to the list. Logging out removes the profile from the list and the database.
 * GetProfilesFromDatabase rebuilds the whole list from the stored rows.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GooDocsOrganizer.Converters.DatabaseConverters;
using GooDocsOrganizer.Repositories;
using LocalDatabase;
using LocalDatabase.Controllers.TableControllers;
using LocalDatabase.Model;
using Xamarin.Forms;

namespace GooDocsOrganizer
{
    public class AccountManager 
    {
        #region DbControllers

        private DatabaseTableController<Profile> profilesTableController;
        /// <summary>
        /// Fetches the table controller from App.Database on first access and reuses it afterwards.
        /// </summary>
        private DatabaseTableController<Profile> ProfilesTableController
        {
            get
            {
                if (profilesTableController == null)
                {
                    profilesTableController = App.Database.GetTableController<Profile>();
                }

                return profilesTableController;
            }
        }

        #endregion

        public async Task LoginUser(string refreshToken)
        {
            var token = await Model.AccessToken.RefreshTokenAsync(refreshToken);
            var profile = await App.networkService.GetUserProfileAsync(token);

            // A repeated email shows an alert and returns to the root page without saving or
            // adding anything.
            if (ProfilesRepository.ContainsEmail(profile.Email))
            {
                App.ShowAlert("Already logged in", "This user already logged in app.");
                await App.navigation.PopToRootAsync();
                return;
            }
            
            // Saving comes first so that SaveToDatabase sets DBId before the profile joins the
            // list.
            await SaveToDatabase(profile);
            ProfilesRepository.profiles.Add(profile);
        }

        public async Task LogoutUser(Model.UserProfile profile)
        {
            ProfilesRepository.profiles.Remove(profile);
            DeleteFromDatabase(profile);
        }
        
        #region Data

        public async Task GetProfilesFromDatabase()
        {
            var dbProfiles = await App.Database.GetTableController<Profile>().GetAsync();
            // Replaces the list instead of appending to it, so calling this again does not
            // duplicate profiles.
            ProfilesRepository.profiles = new List<Model.UserProfile>();
            
            foreach (var dbProfile in dbProfiles)
            {
                var profile = await dbProfile.ToUserProfileAsync();
                ProfilesRepository.profiles.Add(profile);
            }
        }

        private async Task SaveToDatabase(Model.UserProfile profile)
        {
            var dbProfile = profile.ToDatabaseProfile();
            await ProfilesTableController.SaveAsync(dbProfile);
            // Copies dbProfile.ID, read after the save, onto the model's DBId.
            profile.DBId = dbProfile.ID;
        }

        private void DeleteFromDatabase(Model.UserProfile profile)
        {
            // Converts the model back into a database profile to pass to the delete.
            ProfilesTableController.DeleteAsync(profile.ToDatabaseProfile());
        }
        
        #endregion
    }
}
