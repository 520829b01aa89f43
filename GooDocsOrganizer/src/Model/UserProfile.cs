namespace GooDocsOrganizer.Model
{
    /// <summary>
    /// A signed-in account: what the sign-in service tells of the user, and its token.
    /// </summary>
    public class UserProfile
    {
        public UserInfo UserInfo { get; set; }
        public AccessToken Token { get; set; }
        public int DBId { get; set; }

        public string Name => UserInfo.name;
        public string Email => UserInfo.email;
        public string Picture => UserInfo.picture;
    }

    /// <summary>
    /// The sign-in service's profile JSON.
    /// </summary>
    public class UserInfo
    {
        public string id { get; set; }
        public string email { get; set; }
        public string name { get; set; }
        public string given_name { get; set; }
        public string family_name { get; set; }
        public string picture { get; set; }
        public string locale { get; set; }
    }
}
