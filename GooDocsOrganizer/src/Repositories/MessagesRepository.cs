/*
 * Looks up conversation records in the shared messages collection and treats a pair of ids as one
 * conversation in either direction. GetMessage finds the first record that joins the two ids, and
 * SetMessage puts a new record in the place of that one. GetChatId builds a key that does not
 * depend on argument order, and ContainsChatId compares that key with the key of every stored
 * record. The collection starts null and must be assigned before any method runs.
 */
using System.Linq;
using GooDocsOrganizer.Model;
using System.Collections.ObjectModel;

namespace GooDocsOrganizer.Repositories
{
    public class MessagesRepository
    {
        public static ObservableCollection<Message> messages;
        public static Message GetMessage(string fromId, string toId)
        {
            if (fromId == null || toId == null) return null;

            foreach(Message message in messages)
            {
                // Matching both directions means a lookup for (a, b) also finds a record stored as
                // from b to a.
                if((message.FromId.Equals(fromId) && message.ToId.Equals(toId)) || (message.FromId.Equals(toId) && message.ToId.Equals(fromId)))
                {
                    return message;
                }
            }
            return null;
        }
        public static void SetMessage(Message m)
        {
            // The new record keeps the index of the old one. If the pair has no record, IndexOf
            // gets null and returns -1, so the indexer throws.
            messages[messages.IndexOf(GetMessage(m.FromId, m.ToId))] = m;
        }
        public static string GetChatId(string from, string to)
        {
            // The two whole ids, ordered so both directions agree: "b1" and "a2" give "a2_b1".
            return string.CompareOrdinal(from, to) < 0 ? from + "_" + to : to + "_" + from;
        }
        public static bool ContainsChatId(string from, string to)
        {
            string id = GetChatId(from, to);
            foreach (Message message in messages)
            {
                // Since GetChatId ignores order, this matches the same pairs that GetMessage would
                // find.
                if(GetChatId(message.FromId, message.ToId).Equals(id))
                {
                    return true;
                }
            }
            return false;
        }
        public static bool ContainsFromId(string fromId)
        {
            foreach (Message message in messages)
            {
                // Equals on strings is ordinal here, so ids differing only in case do not match.
                if (message.FromId.Equals(fromId))
                {
                    return true;
                }
            }
            return false;
        }
        public static bool ContainsToId(string toId)
        {
            foreach (Message message in messages)
            {
                if (message.ToId.Equals(toId))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
