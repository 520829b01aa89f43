using System.Collections.Generic;

namespace GooDocsOrganizer.Model
{
    /// <summary>
    /// A person with access to your files; GoDocsId is their id on the Pelnoza service.
    /// </summary>
    public class DriveUser
    {
        public string GoDocsId { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Photo { get; set; }
        public List<DriveFile> AllDocs { get; set; } = new List<DriveFile>();
    }
}
