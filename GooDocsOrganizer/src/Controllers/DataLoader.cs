/*
 * Gathers Drive files for every stored profile into one list, publishes it to DriveFilesRepository
 * and saves it to the local database. It then loads groups and messages through App.pelnozaService
 * and sends a "reg" stats event. LoadData is the full load and moves App.ProgressBar to 0.95 and
 * then 0.98. LoadNewData fetches only the files changed since a given time and returns them
 * without storing them. Each failure shows an alert and pops navigation back to the root page.
 */
using System;
using System.Threading.Tasks;
using GooDocsOrganizer.Model;
using GooDocsOrganizer.Repositories;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GooDocsOrganizer.Converters.DatabaseConverters;
using Newtonsoft.Json;
using GooDocsOrganizer.DependencyServices;
using Xamarin.Essentials;
using System.Net.WebSockets;
using System.Net.Http;

using Xamarin.Forms;
using GooDocsOrganizer.Views.Pages;

namespace GooDocsOrganizer.Controllers
{
    public class DataLoader
    {
        /// <summary>
        /// Accumulator shared by GetFiles and LoadData. LoadData resets it before each run, so
        /// files from an earlier load are not carried over.
        /// </summary>
        private List<DriveFile> files = new List<DriveFile>();

        private async Task<List<DriveFile>> GetNewFiles(UserProfile profile, DateTime lastTime)
        {
            // The "o" format gives round-trip ISO 8601 text for the time.
            return await profile.Token.service.GetDriveModifiedFiles(lastTime.ToString("o"), profile);
        }

        private async Task GetFiles(UserProfile profile)
        {
            var filesList = await profile.Token.service.GetDriveFiles(profile);
            files.AddRange(filesList);
        }

        public async Task GetPelnozaData()
        {
            List<Model.Group> groups;

            try
            {
                 groups = await App.pelnozaService.GetGroupsAsync(ProfilesRepository.LastProfile.Email);
            }
            catch(Exception ex)
            {
                await App.navigation.CurrentPage.DisplayAlert("Alert", "Can't load groups", "OK");
                await App.navigation.PopToRootAsync();
                return;
            }
       
            // Replaced only after a successful fetch; when the fetch fails, the earlier groups
            // stay.
            GroupsRpository.groups = new ObservableCollection<Model.Group>(groups);


            // These three calls run only after groups have loaded, and in this order. An exception
            // from any of them is not caught here and reaches LoadData's caller.
            await App.pelnozaService.SendUsersToServer();
            await App.pelnozaService.GetMessages();
            await App.pelnozaService.SaveToken();
        }

        public async Task LoadData()
        {
            files = new List<DriveFile>();

            // One failing profile stops the whole load, so FilesList and the database are left as
            // they were.
            foreach (var profile in ProfilesRepository.profiles)
            {
                try
                {
                    await GetFiles(profile);
                }
                catch (Exception ex)
                {
                    await App.navigation.CurrentPage.DisplayAlert("Alert", "Can't load files", "OK");
                    await App.navigation.PopToRootAsync();
                    return;
                }
            }

            DriveFilesRepository.FilesList = files;

            try
            {
                await App.filesManager.SaveFilesToDatabase();
                App.ProgressBar.Progress = 0.95f;
            }
            catch (Exception ex)
            {
                await App.navigation.CurrentPage.DisplayAlert("Alert", "Can't save files to local cashe", "OK");
                await App.navigation.PopToRootAsync();
                return;
            }

            // If groups fail to load, GetPelnozaData alerts and returns normally, so the steps
            // after this still run.
            App.filesManager.GetUsers();

            await GetPelnozaData();

            App.ProgressBar.Progress = 0.98f;

            // Built from the last profile only. DriveType is sent as its enum name, e.g. "GOOGLE".
            var jsonInfo = new JsonData()
            {
                email = ProfilesRepository.LastProfile.Email,
                driveType = ProfilesRepository.LastProfile.Token.DriveType.ToString(),
                name = ProfilesRepository.LastProfile.Name,
                pelnozaId = App.pelnozaService.UserId
            };

            var json = JsonConvert.SerializeObject(jsonInfo);
            App.appStats.Send("reg", json);
        }

        /// <summary>
        /// The lower-case property names become the JSON keys exactly as written, e.g.
        /// {"email":...,"driveType":"MS",...}.
        /// </summary>
        class JsonData
        { 
            public string email { get; set; }
            public string driveType { get; set; }
            public string name { get; set; }
            public string pelnozaId { get; set; }
        }

        /// <summary>
        /// Uses its own local list, not the files field. When a profile fails, it shows an alert
        /// and pops to root, but the loop goes on, so the result holds the files from the other
        /// profiles.
        /// </summary>
        public async Task<List<DriveFile>> LoadNewData(DateTime lastTime)
        {
            var files = new List<DriveFile>();
     
            foreach (var profile in ProfilesRepository.profiles)
            {
                try
                {
                    files.AddRange(await GetNewFiles(profile, lastTime));
                }
                catch (Exception ex)
                {
                    await App.navigation.CurrentPage.DisplayAlert("Alert", "Can't load new files", "OK");
                    await App.navigation.PopToRootAsync();
                }
            }

            return files; 
        }

 
    }
}
