// Stand-in for Google.Apis.DriveActivity.v2 (not served here): the Data classes the app reads,
// deserialised from the Drive Activity API's JSON.
using System;
using System.Collections.Generic;

namespace Google.Apis.DriveActivity.v2.Data
{
    /// <summary>
    /// One activity: what was done, by whom, to which items, at a time or over a time range.
    /// </summary>
    public class DriveActivity
    {
        public ActionDetail PrimaryActionDetail { get; set; }
        public IList<Actor> Actors { get; set; }
        public IList<Target> Targets { get; set; }
        public DateTime? Timestamp { get; set; }
        public TimeRange TimeRange { get; set; }
    }

    /// <summary>
    /// Exactly one member is set, to the detail of that kind of action.
    /// </summary>
    public class ActionDetail
    {
        public object Create { get; set; }
        public object Edit { get; set; }
        public object Move { get; set; }
        public object Rename { get; set; }
        public object Delete { get; set; }
        public object Restore { get; set; }
        public object PermissionChange { get; set; }
        public object Comment { get; set; }
    }

    public class Actor
    {
        public User User { get; set; }
    }

    public class User
    {
        public KnownUser KnownUser { get; set; }
    }

    /// <summary>
    /// PersonName is "people/ID", the account's id.
    /// </summary>
    public class KnownUser
    {
        public string PersonName { get; set; }
        public bool? IsCurrentUser { get; set; }
    }

    public class Target
    {
        public DriveItem DriveItem { get; set; }
    }

    /// <summary>
    /// Name is "items/ID", the file's id.
    /// </summary>
    public class DriveItem
    {
        public string Name { get; set; }
        public string Title { get; set; }
        public string MimeType { get; set; }
    }

    public class TimeRange
    {
        public DateTime? StartTime { get; set; }
        public DateTime? EndTime { get; set; }
    }
}
