// Stand-in for Google's services: the OAuth sign-in (accounts.google.com, oauth2.googleapis.com),
// userinfo and Drive v3 (www.googleapis.com), Drive Activity v2 (driveactivity.googleapis.com) and the
// file preview page (drive.google.com), on the files and activities of data.json.
using System.IO.Compression;
using System.Net;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace Servers;

public static class GoogleServer
{
    class File { public string Id, Name, Mime, Owner, ModifiedBy, Html; public List<string> Parents; public bool Trashed; public DateTime Created, Modified; public List<Perm> Perms = new(); public JsonObject Sheets; }
    class Perm { public string Id, Type, Role, Email; }
    class Act { public string FileId, Actor; public DateTime Time; public JsonNode Detail; }

    const string Apps = "application/vnd.google-apps.", Drive = "/www.googleapis.com/drive/v3/files";
    static readonly Dictionary<string, string> ActRoles = new() { ["owner"] = "OWNER", ["writer"] = "EDITOR", ["commenter"] = "COMMENTER", ["reader"] = "VIEWER" };

    public static void Map(WebApplication app, State state)
    {
        var files = new List<File>();
        var acts = new List<Act>();
        foreach (var n in state.Data["google"]["files"].AsArray())
        {
            var f = new File
            {
                Id = (string)n["id"], Name = (string)n["name"], Owner = (string)n["owner"], Html = (string)n["html"], Sheets = n["sheets"]?.AsObject(),
                Mime = ((string)n["mime"]).Contains('/') ? (string)n["mime"] : Apps + n["mime"], Trashed = (bool?)n["trashed"] ?? false,
                Parents = n["parents"]?.AsArray().Select(p => (string)p).ToList() ?? new List<string> { Root(state, (string)n["owner"]) },
                Created = State.ParseTime((string)n["created"]), Modified = State.ParseTime((string)(n["modified"] ?? n["created"])),
            };
            f.ModifiedBy = (string)n["modifiedBy"] ?? f.Owner;
            AddPerm(state, f, "user", "owner", f.Owner);
            foreach (var s in n["share"]?.AsObject() ?? new JsonObject())
                AddPerm(state, f, s.Key == "anyone" ? "anyone" : "user", (string)s.Value, s.Key == "anyone" ? null : s.Key);
            files.Add(f);
        }
        foreach (var n in state.Data["google"]["activities"].AsArray())
            acts.Add(new Act { FileId = (string)n["file"], Actor = (string)n["actor"], Time = State.ParseTime((string)n["time"]), Detail = n["detail"].DeepClone() });

        IResult Error(int code, string message = "The user does not have sufficient permissions for this file.") => Results.Json(new { error = new { code, message } }, statusCode: code);
        bool Sees(File f, string email) => f.Perms.Any(p => p.Email == email) && (!f.Trashed || f.Owner == email);
        File Find(string id, string email) => files.FirstOrDefault(f => f.Id == id && Sees(f, email));
        string RoleOf(File f, string email) => f.Perms.FirstOrDefault(p => p.Email == email)?.Role;
        void Record(File f, string actor, JsonObject detail) => acts.Add(new Act { FileId = f.Id, Actor = actor, Time = DateTime.UtcNow, Detail = detail });
        IResult Auth(HttpRequest req, Func<string, IResult> body)
        {
            var email = state.Account("google", req);
            if (email == null)
                return Error(401, "Request had invalid authentication credentials.");
            lock (state) return body(email);
        }
        JsonObject Person(string email, string me) =>
            new() { ["knownUser"] = new JsonObject { ["personName"] = "people/" + (state.PersonId(email) ?? email), ["isCurrentUser"] = email == me } };
        JsonObject PermJson(HttpRequest req, Perm p) => new()
        {
            ["kind"] = "drive#permission", ["id"] = p.Id, ["type"] = p.Type, ["role"] = p.Role, ["emailAddress"] = p.Email,
            ["displayName"] = state.Name(p.Email), ["photoLink"] = state.Photo(req, p.Email),
        };
        JsonObject FileJson(HttpRequest req, File f, string me)
        {
            // viewedByMeTime is always the modified time in this stub, while Drive records when
            // the account last opened the file.
            var o = new JsonObject
            {
                ["kind"] = "drive#file", ["id"] = f.Id, ["name"] = f.Name, ["mimeType"] = f.Mime,
                ["parents"] = new JsonArray(f.Parents.Where(p => p == Root(state, me) || Find(p, me) != null).Select(p => (JsonNode)p).ToArray()),
                ["trashed"] = f.Trashed, ["explicitlyTrashed"] = f.Trashed, ["ownedByMe"] = f.Owner == me,
                ["createdTime"] = State.Time(f.Created), ["modifiedTime"] = State.Time(f.Modified), ["viewedByMeTime"] = State.Time(f.Modified),
                ["owners"] = new JsonArray(new JsonObject
                {
                    ["kind"] = "drive#user", ["displayName"] = state.Name(f.Owner), ["emailAddress"] = f.Owner,
                    ["photoLink"] = state.Photo(req, f.Owner), ["me"] = f.Owner == me,
                }),
                ["permissions"] = new JsonArray(f.Perms.Select(p => (JsonNode)PermJson(req, p)).ToArray()),
            };
            if (f.ModifiedBy == me)
                o["modifiedByMeTime"] = State.Time(f.Modified);
            return o;
        }

        app.MapGet("/accounts.google.com/o/oauth2/v2/auth", (HttpRequest req) => state.Authorize("google", req));
        app.MapPost("/oauth2.googleapis.com/token", (HttpRequest req) => state.Token("google", req));
        app.MapGet("/www.googleapis.com/oauth2/v2/userinfo", (HttpRequest req) => Auth(req, email =>
        {
            var name = state.Name(email);
            return Results.Json(new
            {
                id = state.PersonId(email), email, verified_email = true, name, given_name = name.Split(' ')[0],
                family_name = name.Substring(name.IndexOf(' ') + 1), picture = state.Photo(req, email), locale = "en",
            });
        }));

        // files.list: q understands `modifiedTime OP 'TIME'`, `mimeType = 'TYPE'` and `trashed = BOOL` joined by `and`.
        app.MapGet(Drive, (HttpRequest req, string q) => Auth(req, email =>
        {
            var list = files.Where(f => Sees(f, email));
            // Only modifiedTime, mimeType and trashed terms count here, and every match is ANDed
            // even across or; name, parents and other terms are dropped silently, while Drive
            // applies them and rejects a query it cannot parse.
            foreach (Match m in Regex.Matches(q ?? "", @"(modifiedTime|mimeType|trashed)\s*(>=|<=|!=|=|>|<)\s*'?([^' ]*)"))
            {
                string op = m.Groups[2].Value, value = m.Groups[3].Value;
                if (m.Groups[1].Value == "trashed")
                    list = list.Where(f => (f.Trashed == (value == "true")) == (op == "="));
                else if (m.Groups[1].Value == "mimeType")
                    list = list.Where(f => (f.Mime == value) == (op == "="));
                else
                    list = list.Where(f => f.Modified.CompareTo(State.ParseTime(value)) is var c && op switch { ">" => c > 0, ">=" => c >= 0, "<" => c < 0, "<=" => c <= 0, "=" => c == 0, _ => c != 0 });
            }
            // The whole list comes back in one page of full file objects, whatever pageSize,
            // pageToken or fields say; Drive v3 pages the list and, without fields, returns only a
            // few basic properties.
            return Results.Json(new JsonObject { ["kind"] = "drive#fileList", ["files"] = new JsonArray(list.OrderByDescending(f => f.Modified).Select(f => (JsonNode)FileJson(req, f, email)).ToArray()) });
        }));

        app.MapPost(Drive, (HttpRequest req, JsonObject body) => Auth(req, email =>
        {
            var parent = (string)body["parents"]?[0];
            if (!string.IsNullOrEmpty(parent) && parent != "root" && Find(parent, email) == null)
                return Error(404, "File not found: " + parent);
            var f = new File
            {
                Id = "1" + State.NewId(32), Name = (string)body["name"] ?? "Untitled", Mime = (string)body["mimeType"] ?? "application/octet-stream",
                Owner = email, ModifiedBy = email, Created = DateTime.UtcNow, Modified = DateTime.UtcNow, Html = "",
                Parents = new List<string> { string.IsNullOrEmpty(parent) || parent == "root" ? Root(state, email) : parent },
            };
            if (f.Mime == Apps + "spreadsheet")
                f.Sheets = new JsonObject { ["Sheet1"] = new JsonArray() };
            AddPerm(state, f, "user", "owner", email);
            files.Add(f);
            Record(f, email, new JsonObject { ["create"] = new JsonObject { ["new"] = new JsonObject() } });
            return Results.Json(FileJson(req, f, email));
        }));

        app.MapMethods(Drive + "/{id}", new[] { "PATCH" }, (HttpRequest req, string id, JsonObject body) => Auth(req, email =>
        {
            var f = Find(id, email);
            if (f == null)
                return Error(404, "File not found: " + id);
            var name = (string)body["name"];
            var trashed = (bool?)body["trashed"];
            if (name != null && RoleOf(f, email) is not ("owner" or "writer") || trashed != null && f.Owner != email)
                return Error(403);
            if (name != null && name != f.Name)
            {
                Record(f, email, new JsonObject { ["rename"] = new JsonObject { ["oldTitle"] = f.Name, ["newTitle"] = name } });
                f.Name = name;
            }
            if (trashed != null && trashed != f.Trashed)
            {
                Record(f, email, trashed.Value ? new JsonObject { ["delete"] = new JsonObject { ["type"] = "TRASH" } }
                                               : new JsonObject { ["restore"] = new JsonObject { ["type"] = "UNTRASH" } });
                f.Trashed = trashed.Value;
            }
            f.Modified = DateTime.UtcNow;
            f.ModifiedBy = email;
            return Results.Json(FileJson(req, f, email));
        }));

        app.MapPost(Drive + "/{id}/permissions", (HttpRequest req, string id, JsonObject body) => Auth(req, email =>
        {
            var f = Find(id, email);
            if (f == null)
                return Error(404, "File not found: " + id);
            string type = (string)body["type"], role = (string)body["role"], address = (string)body["emailAddress"];
            if (RoleOf(f, email) is not ("owner" or "writer"))
                return Error(403);
            // Only user and anyone grants as writer, commenter or reader pass, and no email is
            // sent; Drive also takes group and domain grants and owner transfers, and mails
            // invited users by default.
            if (type is not ("user" or "anyone") || role is not ("writer" or "commenter" or "reader") || type == "user" && string.IsNullOrEmpty(address))
                return Error(400, "Invalid permission");
            var p = AddPerm(state, f, type, role, type == "user" ? address : null);
            var added = new JsonObject { ["role"] = ActRoles[role] };
            if (type == "anyone") added["anyone"] = new JsonObject(); else added["user"] = Person(address, email);
            Record(f, email, new JsonObject { ["permissionChange"] = new JsonObject { ["addedPermissions"] = new JsonArray(added) } });
            return Results.Json(PermJson(req, p));
        }));

        app.MapDelete(Drive + "/{id}/permissions/{pid}", (HttpRequest req, string id, string pid) => Auth(req, email =>
        {
            var f = Find(id, email);
            var p = f?.Perms.FirstOrDefault(x => x.Id == pid);
            if (p == null)
                return Error(404, "Permission not found: " + pid);
            if (p.Role == "owner" || RoleOf(f, email) is not ("owner" or "writer"))
                return Error(403);
            f.Perms.Remove(p);
            var removed = new JsonObject { ["role"] = ActRoles[p.Role] };
            if (p.Type == "anyone") removed["anyone"] = new JsonObject(); else removed["user"] = Person(p.Email, email);
            Record(f, email, new JsonObject { ["permissionChange"] = new JsonObject { ["removedPermissions"] = new JsonArray(removed) } });
            return Results.NoContent();
        }));

        // Export: a document as text/html; a spreadsheet as application/zip (one HTML a sheet, then resources/sheet.css).
        app.MapGet(Drive + "/{id}/export", (HttpRequest req, string id, string mimeType) => Auth(req, email =>
        {
            var f = Find(id, email);
            if (f == null)
                return Error(404, "File not found: " + id);
            // Only a document as text/html and a spreadsheet as application/zip can be exported;
            // Drive also exports formats such as PDF, plain text and Office files, which fail with
            // 400 here.
            if (f.Mime == Apps + "document" && mimeType == "text/html")
                return Results.Content($"<html><head><meta charset=\"utf-8\"><title>{WebUtility.HtmlEncode(f.Name)}</title></head><body>{f.Html}</body></html>", "text/html");
            if (f.Mime != Apps + "spreadsheet" || mimeType != "application/zip")
                return Error(400, "Export to " + mimeType + " is not supported for " + f.Mime);
            var zip = new MemoryStream();
            using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            {
                foreach (var sheet in f.Sheets)
                {
                    var rows = string.Concat(sheet.Value.AsArray().Select(r => "<tr>" + string.Concat(r.AsArray().Select(c => "<td class=\"s0\">" + WebUtility.HtmlEncode(c?.ToString()) + "</td>")) + "</tr>"));
                    using var w = new StreamWriter(archive.CreateEntry(sheet.Key + ".html").Open());
                    w.Write("<html><head><meta charset=\"utf-8\"><link type=\"text/css\" rel=\"stylesheet\" href=\"resources/sheet.css\"></head><body><table class=\"waffle\">" + rows + "</table></body></html>");
                }
                using var css = new StreamWriter(archive.CreateEntry("resources/sheet.css").Open());
                css.Write(".waffle{border-collapse:collapse}.waffle td{border:1px solid #ccc;padding:2px 4px}.s0{font-family:Arial;font-size:10pt}");
            }
            return Results.File(zip.ToArray(), "application/zip");
        }));

        // Drive Activity v2: the activities of every file the account can see; newest first.
        app.MapPost("/driveactivity.googleapis.com/v2/activity:query", (HttpRequest req) => Auth(req, email =>
        {
            // The request body is never read, so filters, item names and paging have no effect,
            // and no activity carries an actions list; Drive Activity v2 honours these and returns
            // actions.
            var list = acts.Select(a => (a, f: Find(a.FileId, email)))
                .Where(x => x.f != null)
                .OrderByDescending(x => x.a.Time).ToList();
            var o = new JsonObject();
            if (list.Count > 0)
                o["activities"] = new JsonArray(list.Select(x => (JsonNode)new JsonObject
                {
                    ["primaryActionDetail"] = x.a.Detail.DeepClone(),
                    ["actors"] = new JsonArray(new JsonObject { ["user"] = Person(x.a.Actor, email) }),
                    ["targets"] = new JsonArray(new JsonObject { ["driveItem"] = new JsonObject { ["name"] = "items/" + x.f.Id, ["title"] = x.f.Name, ["mimeType"] = x.f.Mime } }),
                    ["timestamp"] = State.Time(x.a.Time),
                }).ToArray());
            return Results.Json(o);
        }));

        // Any file is served by id here, with no account, trashed or not, while Drive shows a
        // preview only to those the file is shared with.
        app.MapGet("/drive.google.com/file/d/{id}/preview", (string id) =>
        {
            lock (state)
                return files.FirstOrDefault(f => f.Id == id) is File f
                    ? Results.Content($"<html><body><h1>{WebUtility.HtmlEncode(f.Name)}</h1><p>{f.Mime}</p></body></html>", "text/html")
                    : Results.NotFound();
        });
    }

    /// <summary>The id of an account's My Drive folder, which the files list does not hold.</summary>
    static string Root(State state, string email) => "0A" + state.PersonId(email) + "PVA";

    static Perm AddPerm(State state, File f, string type, string role, string email)
    {
        var p = f.Perms.FirstOrDefault(x => x.Type == type && x.Email == email);
        if (p == null)
            f.Perms.Add(p = new Perm { Type = type, Email = email, Id = type == "anyone" ? "anyoneWithLink" : state.PersonId(email) ?? State.NewId(20) });
        p.Role = role;
        return p;
    }
}
