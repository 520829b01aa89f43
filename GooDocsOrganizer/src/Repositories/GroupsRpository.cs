/*
 * Keeps the shared collection of groups and edits each group's lists of document ids and user ids,
 * finding the group by its id. Add stamps each new group with the e-mail of the last profile in
 * ProfilesRepository, so at least one profile must be loaded first. Lookups scan the groups in
 * order and return the first match or null. The add and remove helpers do nothing when the group
 * id is unknown. The groups field starts null and must be assigned before any method other than
 * GetFileGroups is called.
 */
using System.Collections.Generic;
using System.Linq;
using GooDocsOrganizer.Model;
using System.Collections.ObjectModel;

namespace GooDocsOrganizer.Repositories
{
    public class GroupsRpository
    {
        public static ObservableCollection<Group> groups;
        public static void Add(string id, string name)
        {
            // Being an ObservableCollection, the add raises a change notification to anything
            // bound to groups.
            groups.Add(new Group
            {
                Id = id,
                Title = name,
                userId = ProfilesRepository.LastProfile.Email
            });
        }
        /// <summary>
        /// Titles are compared exactly and case-sensitively, and with duplicate titles the earliest
        /// group is returned.
        /// </summary>
        public static Group getGroupByName(string groupName)
        {
            foreach(Group group in groups)
            {
                if(group.Title == groupName)
                {
                    return group;
                }
            }
            return null;
        }
        public static Group getGroup(string groupId)
        {
            foreach (Group group in groups)
            {
                if (group.Id == groupId)
                {
                    return group;
                }
            }
            return null;
        }
        public static void AddFileToGroup(string groupId, string fileId)
        {
            Group group = getGroup(groupId);
            if(group != null)
            {
                // The Contains check keeps each file id at most once per group.
                if (!group.Docs.Contains(fileId))
                {
                    group.Docs.Add(fileId);
                }
            }
        }
        public static void AddUserToGroup(string groupId, string userId)
        {
            Group group = getGroup(groupId);
            if (group != null)
            {
                // The same guard keeps a user id from being listed twice in one group.
                if (!group.Users.Contains(userId))
                {
                    group.Users.Add(userId);
                }
            }
        }
        public static void RemoveFileFromGroup(string groupId, string fileId)
        {
            Group group = getGroup(groupId);
            if (group != null)
            {
                if (group.Docs.Contains(fileId))
                {
                    group.Docs.Remove(fileId);
                }
            }
        }
        public static void RemoveUserFromGroup(string groupId, string userId)
        {
            Group group = getGroup(groupId);
            if (group != null)
            {
                if (group.Users.Contains(userId))
                {
                    group.Users.Remove(userId);
                }
            }
        }
        public static List<Group> GetFileGroups(string fileId)
        {
            // The null-conditional returns null instead of throwing when groups is unset, and an
            // empty list when no group holds the file.
            return groups?.Where(x => x.Docs.Contains(fileId))?.ToList();
        }
        public static List<Group> GetUserGroups(string userId)
        {
            // There is no null guard before Where here, so groups must already be assigned.
            return groups.Where(x => x.Users.Contains(userId))?.ToList();
        }
    }
}
