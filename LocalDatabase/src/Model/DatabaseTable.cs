/*
 * Defines the row types that the table controllers store. Each derives from DatabaseTable to share
 * an auto-incremented integer primary key, which SaveAsync reads to choose between insert and
 * update. sqlite-net maps each class to a table named after it and each public property to a
 * column. DriveFile, Permission and User carry the FileId string that Select filters on.
 */
using SQLite;

namespace LocalDatabase.Model
{
    public class DatabaseTable
    {
        /// <summary>
        /// The ID is 0 on new objects and is assigned on insert, so a positive value means the row
        /// is already stored.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
    }

    public class DriveFile : DatabaseTable
    {
        public string FileId { get; set; }
        public int ProfileId { get; set; }
        public string Name { get; set; }
        public string MimeType { get; set; }
        /// <summary>
        /// These DateTime properties are written as ticks because of the flag passed when the
        /// connection is created.
        /// </summary>
        public System.DateTime CreatedTime { get; set; }
        public System.DateTime ModifiedTime { get; set; }
        public System.DateTime ViewedByMeTime { get; set; }
        public System.DateTime ModifiedByMeTime { get; set; }
        public bool OwnedByMe { get; set; }
        public string Parent { get; set; }
        public bool ExplicitlyTrashed { get; set; }
    }

    public class Permission : DatabaseTable
    {
        public string PermissionId { get; set; }
        public string FileId { get; set; }
        public string Role { get; set; }
        public string Type { get; set; }
        public string Kind { get; set; }
        public string DisplayName { get; set; }
        public string EmailAddress { get; set; }
        public bool Deleted { get; set; }
        public string PhotoLink { get; set; }

    }
	
    public class Profile : DatabaseTable
    {
        public string Name { get; set; }
        public string Email { get; set; }
        public string Picture { get; set; }
		public string RefreshToken { get; set; }
        /// <summary>
        /// The service the profile signed in with (GooDocsOrganizer.Model.DriveType as a number).
        /// </summary>
        public int DriveType { get; set; }
    }
    public class User : DatabaseTable
    {
        public string FileId { get; set; }
        public string DisplayName { get; set; }
        public string PhotoLink { get; set; }
        public string EmailAddress { get; set; }
    }
    public class AppSettings : DatabaseTable
    {
        public bool ReportShowed { get; set; }
    }
}
