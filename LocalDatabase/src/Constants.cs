/*
 * Supplies the SQLite file name, open flags and path. The first time DatabasePath is read and the
 * migration setting is absent, every file in the local app-data folder whose full path contains
 * the database file name is deleted, and the setting is recorded. Later reads only build the path.
 */
using System;
using System.IO;
using Plugin.Settings;
using SQLite;

namespace LocalDatabase
{
	public static class Constants
	{
		public const string DatabaseFilename = "SymeNoData.db3";
		public const string Migration = "migration1";

		public const SQLiteOpenFlags DatabaseFlags =
			// open the database in read/write mode
			SQLiteOpenFlags.ReadWrite |
			// create the database if it doesn't exist
			SQLiteOpenFlags.Create |
			// enable multi-threaded database access
			SQLiteOpenFlags.SharedCache;

		public static string DatabasePath
		{
			get
			{
				var basePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
				if (!CrossSettings.Current.Contains(Migration))
				{
					DirectoryInfo dir = new DirectoryInfo(basePath);
					foreach (var f in dir.GetFiles())
					{
						// Contains also matches companion files, such as a name ending in
						// "-journal", so they are deleted along with the database.
						if (f.FullName.Contains(Constants.DatabaseFilename))
						{
							f.Delete();
						}
					}

					// Storing the key makes the deletion run once per settings store; without it,
					// every read of DatabasePath would wipe the database.
					CrossSettings.Current.AddOrUpdateValue(Migration, true);

				}
				return Path.Combine(basePath, DatabaseFilename);
			}
		}
	}
}
