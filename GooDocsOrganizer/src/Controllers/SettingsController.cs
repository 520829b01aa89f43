/*
 * Holds the single AppSettings row from the local database. It loads the row on first use and
 * writes it back whenever ReportShowed changes. The database calls block until their tasks finish.
 */
using LocalDatabase.Model;

namespace GooDocsOrganizer.Controllers
{
    public class SettingsController
    {

        AppSettings appSettings;

        AppSettings AppSettings
        {
            get
            {
                if (appSettings == null)
                    GetSettings();

                return appSettings;
            }
        }

        public bool ReportShowed
        {
            get
            {
                return AppSettings.ReportShowed;
            }
            set
            {
                AppSettings.ReportShowed = value;
                SaveSettings();
            }
        }


        public void GetSettings()
        {
            // Only the first row is used. When the table is empty, a default row is created and
            // saved so that later reads find it.
            var settings = App.Database.GetTableController<AppSettings>().GetAsync().GetAwaiter().GetResult();
   
            if (settings.Count == 0)
            {
                appSettings = new AppSettings();
                SaveSettings();
                return;
            }

            appSettings = settings[0];
        }

        public void SaveSettings()
        {
            App.Database.GetTableController<AppSettings>().SaveAsync(appSettings).GetAwaiter().GetResult();
        }

    }
}
