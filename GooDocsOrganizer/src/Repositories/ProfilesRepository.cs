/*
 * Holds the list of user profiles and looks them up by e-mail or by access token. LastProfile
 * gives the most recently appended profile. All matching uses ordinal string Equals.
 */
using System;
using System.Collections.Generic;
using GooDocsOrganizer.Model;

namespace GooDocsOrganizer.Repositories
{
    public class ProfilesRepository
    {
        public static List<UserProfile> profiles = new List<UserProfile>();
        public static bool ContainsEmail(string Email)
        {
            foreach(UserProfile profile in profiles)
            {
                if (profile.Email.Equals(Email))
                {
                    return true;
                }
            }
            return false;
        }
        public static UserProfile LastProfile
        {
            // This throws on an empty list; with three profiles it returns the one at index 2.
            get => profiles[profiles.Count - 1];
        }
        public static int GetIndex(string Email)
        {
            return profiles.FindIndex(X => X.Email.Equals(Email));
        }
        public static UserProfile GetUserProfile(string Email)
        {
            return profiles.Find(X => X.Email.Equals(Email));
        }
        public static string GetEmail(string Token)
        {
            // Find returns null when no profile holds this access token, and reading Email from
            // that null throws.
            return profiles.Find(X => X.Token.access_token.Equals(Token)).Email;
        }
    }
}
