/*
 * Owns one lazily opened SQLite connection that all instances share, and keeps a per-instance list
 * of table controllers, one per model type. InitializeAsync must run before GetTableController; it
 * creates each table and registers its controller. Because the initialized flag is static, only
 * the first instance to initialize gets a filled list. The remaining methods scan the local
 * app-data folder to total file sizes or delete the database files.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System;
using LocalDatabase.Model;
using SQLite;
using LocalDatabase.Controllers.TableControllers;

namespace LocalDatabase.Controllers
{
    public class DatabaseController
    {
        public List<object> tables = new List<object>();

        /// <summary>
        /// The connection opens when Database is first read, and reading DatabasePath at that
        /// moment runs the one-time deletion in Constants first. The true argument makes DateTime
        /// columns stored as ticks.
        /// </summary>
        static readonly Lazy<SQLiteAsyncConnection> lazyInitializer = new Lazy<SQLiteAsyncConnection>(() =>
        {
            var database = new SQLiteAsyncConnection(Constants.DatabasePath, Constants.DatabaseFlags, true);

            return database;
        });

        static SQLiteAsyncConnection Database => lazyInitializer.Value;
        static bool initialized = false;

        public async Task InitializeAsync()
        {
            if (!initialized)
            {
                await InitTableAsync<DriveFile>();
                await InitTableAsync<Permission>();
                await InitTableAsync<User>();
                await InitTableAsync<Profile>();
                await InitTableAsync<AppSettings>();

                initialized = true;
            }
            GetFilesInDocsFolder();

        }
		
        /// <summary>
        /// The controller is added to the list before creation is awaited, so it stays registered
        /// even if table creation throws.
        /// </summary>
        async Task InitTableAsync<T>() where T : DatabaseTable, new()
        {
			var Table = new DatabaseTableController<T>(Database);
			tables.Add(Table);
			await Table.InitTable();
        }

        /// <summary>
        /// This is a linear search for the exact closed generic type, and the first match is
        /// returned. It throws if this instance has not registered T through InitializeAsync.
        /// </summary>
        public DatabaseTableController<T> GetTableController<T>() where T : DatabaseTable, new()
        {
            foreach (var Table in tables)
            {
                if (Table is DatabaseTableController<T>)
                {
                    return (DatabaseTableController<T>)Table;
                }
            }
            throw new ArgumentNullException("Table of type " + typeof(T) + " not exist");
        }

        /// <summary>
        /// Sums the byte lengths of files directly in local app-data, not in subfolders, including
        /// the database file. For example, files of 4096 and 1000 bytes give 5096.
        /// </summary>
        public long GetCasheSize()
        {
            DirectoryInfo dir = new DirectoryInfo(System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
            FileInfo[] files = dir.GetFiles();

            long size = 0;
            foreach (var f in files)
            {
                size += f.Length;
            }
            return size;
        }
        public void GetFilesInDocsFolder()
        {
            DirectoryInfo dir = new DirectoryInfo(System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
            FileInfo[] files = dir.GetFiles();
            foreach (var f in files)
            {

            }
        }

        /// <summary>
        /// Uses the same substring match as the Constants migration. Database still returns the
        /// connection object created earlier.
        /// </summary>
        public void DeleteDBFile()
        {
            DirectoryInfo dir = new DirectoryInfo(System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
            FileInfo[] files = dir.GetFiles();
            foreach (var f in files)
            {
                if (f.FullName.Contains(Constants.DatabaseFilename))
                {
                    f.Delete();
                }
            }
        }
    }
}
