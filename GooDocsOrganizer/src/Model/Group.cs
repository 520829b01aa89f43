using System;
using System.Collections.Generic;

namespace GooDocsOrganizer.Model
{
    /// <summary>
    /// Files (Docs: file ids) and people (Users: emails) gathered under a title.
    /// </summary>
    public class Group
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string userId { get; set; }
        public List<string> Docs { get; set; } = new List<string>();
        public List<string> Users { get; set; } = new List<string>();
        public DateTime CreatedDate { get; set; }

        public int UsersCount => Users.Count;
        public int DocsCount => Docs.Count;
    }
}
