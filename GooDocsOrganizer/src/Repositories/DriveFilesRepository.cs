/*
 * Holds one process-wide list of Drive files and answers lookups over it. It can find a file by
 * id, or build filtered lists of the files owned by the current account, the files explicitly
 * trashed, or the files whose Parent equals a given folder id. Each filter fills a new list, so
 * adding to or removing from a result leaves FilesList unchanged.
 */
using System.Collections.Generic;
using GooDocsOrganizer.Model;

namespace GooDocsOrganizer.Repositories
{
    public class DriveFilesRepository
    {
        public static List<DriveFile> FilesList = new List<DriveFile>();
        public static DriveFile GetFileById(string Id)
        {
            // Returns the first file whose Id matches, or null when none does.
            return FilesList.Find(x => x.Id.Equals(Id));
        }
        public static List<DriveFile> GetOwnDocs()
        {
            List<DriveFile> docs = new List<DriveFile>();
            foreach(DriveFile doc in FilesList)
            {
                if (doc.OwnedByMe)
                {
                    docs.Add(doc);
                }
            }
            return docs;
        }
        public static List<DriveFile> GetTrashedFiles()
        {
            List<DriveFile> list = new List<DriveFile>();
            foreach (DriveFile file in FilesList)
            {
                if (file.ExplicitlyTrashed)
                {
                    list.Add(file);
                }
            }
            return list;
        }
        public static List<DriveFile> GetFilesInFolder(string folderId = "")
        {
            List<DriveFile> list = new List<DriveFile>();
            foreach (DriveFile file in FilesList)
            {
                // With the default empty folderId, only files whose Parent is exactly the empty
                // string match, and a null Parent does not.
                if (file.Parent == folderId)
                {
                    list.Add(file);
                }
            }
            return list;
        }
    }
}
