namespace GooDocsOrganizer.Model
{
    /// <summary>
    /// Who can open a file and how, as the Drive API gives it: Type "user" or "anyone", Role
    /// "owner", "writer", "commenter" or "reader".
    /// </summary>
    public class Permission
    {
        public int DBId { get; set; }
        public string Id { get; set; }
        public string FileId { get; set; }
        public string Role { get; set; }
        public string Type { get; set; }
        public string Kind { get; set; }
        public string DisplayName { get; set; }
        public string EmailAddress { get; set; }
        public bool Deleted { get; set; }
        public string PhotoLink { get; set; }
    }
}
