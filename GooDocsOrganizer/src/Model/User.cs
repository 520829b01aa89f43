namespace GooDocsOrganizer.Model
{
    /// <summary>
    /// A file's owner as the Drive API gives it.
    /// </summary>
    public class User
    {
        public int DBId { get; set; }
        public string DisplayName { get; set; }
        public string EmailAddress { get; set; }
        public string FileId { get; set; }
        public string PhotoLink { get; set; }
    }
}
