// Stand-in for Microsoft's services: the identity platform's sign-in (login.microsoftonline.com),
// Microsoft Graph's me and OneDrive drive items (graph.microsoft.com) and the OneDrive web page
// (onedrive.live.com), on the drive items of data.json.
using System.Net;
using System.Text.Json.Nodes;

namespace Servers;

public static class MicrosoftServer
{
    class Item { public string Id, Name, Owner, Parent, Shared; public bool Folder, Deleted; public DateTime Created, Modified; public List<JsonObject> Perms = new(); }

    const string Me = "/graph.microsoft.com/v1.0/me", Web = "https://onedrive.live.com/edit.aspx?resid=", Office = "application/vnd.openxmlformats-officedocument.";
    static readonly Dictionary<string, string> Types = new()
    {
        [".docx"] = Office + "wordprocessingml.document", [".xlsx"] = Office + "spreadsheetml.sheet", [".pptx"] = Office + "presentationml.presentation",
        [".pdf"] = "application/pdf", [".jpg"] = "image/jpeg",
    };

    public static void Map(WebApplication app, State state)
    {
        var items = state.MicrosoftAccounts.Select(e => new Item { Id = Root(state, e), Owner = e, Folder = true, Created = DateTime.UtcNow, Modified = DateTime.UtcNow }).ToList();
        foreach (var n in state.Data["microsoft"]["items"].AsArray())
            items.Add(new Item
            {
                Id = (string)n["id"], Name = (string)n["name"], Owner = (string)n["owner"], Parent = (string)n["parent"] ?? Root(state, (string)n["owner"]),
                Folder = (bool?)n["folder"] ?? false, Shared = (string)n["shared"], Created = State.ParseTime((string)n["created"]),
                Modified = State.ParseTime((string)(n["modified"] ?? n["created"])),
            });

        IResult Error(int status, string code = "itemNotFound", string message = "Item not found") => Results.Json(new { error = new { code, message } }, statusCode: status);
        Item Find(string id, string email) => items.FirstOrDefault(i => i.Owner == email && !i.Deleted && (i.Id == id || id == "root" && i.Parent == null));
        IResult Auth(HttpRequest req, Func<string, IResult> body)
        {
            var email = state.Account("microsoft", req);
            if (email == null)
                return Error(401, "InvalidAuthenticationToken", "Access token is empty or invalid.");
            lock (state) return body(email);
        }
        // An item of the account that is not its root.
        IResult OnItem(HttpRequest req, string id, Func<Item, string, IResult> body) =>
            Auth(req, email => Find(id, email) is Item i && i.Parent != null ? body(i, email) : Error(404));
        JsonObject ItemJson(Item i)
        {
            var o = new JsonObject
            {
                ["id"] = i.Id, ["name"] = i.Name ?? "root", ["webUrl"] = Web + i.Id,
                ["createdDateTime"] = State.Time(i.Created), ["lastModifiedDateTime"] = State.Time(i.Modified),
                [i.Parent == null ? "root" : "parentReference"] = i.Parent == null ? new JsonObject() : new JsonObject { ["driveType"] = "personal", ["id"] = i.Parent },
                [i.Folder ? "folder" : "file"] = i.Folder ? new JsonObject() : new JsonObject { ["mimeType"] = Types.GetValueOrDefault(Path.GetExtension(i.Name).ToLowerInvariant(), "application/octet-stream") },
            };
            var scope = i.Perms.Any(p => p["link"] != null) ? "anonymous" : i.Perms.Count > 0 ? "users" : i.Shared;
            if (scope != null)
                o["shared"] = new JsonObject { ["scope"] = scope };
            if (i.Deleted)
                o["deleted"] = new JsonObject { ["state"] = "deleted" };
            return o;
        }
        // Creates a file or folder; a name already there fails, or with conflictBehavior "rename" gets a number.
        IResult Create(HttpRequest req, string id, JsonObject body) => Auth(req, email =>
        {
            var parent = Find(id, email);
            string name = (string)body["name"], given = name;
            if (parent == null || !parent.Folder)
                return Error(404);
            if (string.IsNullOrEmpty(name) || body["file"] == null && body["folder"] == null)
                return Error(400, "invalidRequest", "A name and a file or folder facet are required.");
            bool Taken(string n) => items.Any(i => i.Parent == parent.Id && !i.Deleted && string.Equals(i.Name, n, StringComparison.OrdinalIgnoreCase));
            // Any conflictBehavior other than rename fails on a taken name, so replace also gives
            // 409 here, while Graph replaces the existing item.
            if (Taken(name) && (string)body["@microsoft.graph.conflictBehavior"] != "rename")
                return Error(409, "nameAlreadyExists", "The specified item name already exists.");
            for (var k = 1; Taken(name); k++)
                name = Path.GetFileNameWithoutExtension(given) + " " + k + Path.GetExtension(given);
            var item = new Item { Id = state.PersonId(email) + "!" + State.NewId(8), Name = name, Owner = email, Parent = parent.Id, Folder = body["folder"] != null, Created = DateTime.UtcNow, Modified = DateTime.UtcNow };
            items.Add(item);
            return Results.Json(ItemJson(item), statusCode: 201);
        });

        app.MapGet("/login.microsoftonline.com/{tenant}/oauth2/v2.0/authorize", (HttpRequest req) => state.Authorize("microsoft", req));
        app.MapPost("/login.microsoftonline.com/{tenant}/oauth2/v2.0/token", (HttpRequest req) => state.Token("microsoft", req));
        app.MapGet(Me, (HttpRequest req) => Auth(req, email =>
        {
            var name = state.Name(email);
            return Results.Json(new
            {
                id = state.PersonId(email), displayName = name, givenName = name.Split(' ')[0], surname = name.Substring(name.IndexOf(' ') + 1),
                mail = email, userPrincipalName = email, preferredLanguage = "en-US",
            });
        }));
        app.MapGet(Me + "/drive/root", (HttpRequest req) => Auth(req, email => Results.Json(ItemJson(Find("root", email)))));
        app.MapPost(Me + "/drive/root/children", (HttpRequest req, JsonObject body) => Create(req, "root", body));
        app.MapPost(Me + "/drive/items/{id}/children", (HttpRequest req, string id, JsonObject body) => Create(req, id, body));

        // Delta: without a token every item of the drive; with a token (a time, as Graph allows) the items changed
        // after it, deleted ones carrying the deleted facet.
        app.MapGet(Me + "/drive/root/delta", (HttpRequest req, string token) => Auth(req, email =>
        {
            DateTime? since = DateTime.TryParse(token, null, System.Globalization.DateTimeStyles.AdjustToUniversal, out var t) ? t : null;
            var list = items.Where(i => i.Owner == email && (since == null ? !i.Deleted : i.Modified > since));
            // Every change comes back in one response that ends in a deltaLink and never has an
            // @odata.nextLink; Graph pages large results.
            return Results.Json(new JsonObject
            {
                ["value"] = new JsonArray(list.Select(i => (JsonNode)ItemJson(i)).ToArray()),
                ["@odata.deltaLink"] = $"{req.Scheme}://{req.Host}{Me}/drive/root/delta?token={Uri.EscapeDataString(State.Time(DateTime.UtcNow))}",
            });
        }));

        app.MapMethods(Me + "/drive/items/{id}", new[] { "PATCH" }, (HttpRequest req, string id, JsonObject body) => OnItem(req, id, (i, email) =>
        {
            // Only name is read, so moves through parentReference do nothing, and a body without a
            // name fails with 409, while Graph accepts updates that leave the name out.
            var name = (string)body["name"];
            if (string.IsNullOrEmpty(name) || items.Any(x => x != i && x.Parent == i.Parent && !x.Deleted && string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase)))
                return Error(409, "nameAlreadyExists", "The specified item name already exists.");
            i.Name = name;
            i.Modified = DateTime.UtcNow;
            return Results.Json(ItemJson(i));
        }));

        // Delete moves the item and what it holds to the recycle bin: gone from every listing.
        app.MapDelete(Me + "/drive/items/{id}", (HttpRequest req, string id) => OnItem(req, id, (i, email) =>
        {
            void Bin(Item x)
            {
                x.Deleted = true;
                x.Modified = DateTime.UtcNow;
                items.Where(c => c.Parent == x.Id && !c.Deleted).ToList().ForEach(Bin);
            }
            Bin(i);
            return Results.NoContent();
        }));

        // Sharing: a link anyone can open (createLink), people invited by email (invite), and taking either back.
        app.MapPost(Me + "/drive/items/{id}/createLink", (HttpRequest req, string id, JsonObject body) => OnItem(req, id, (i, email) =>
        {
            string type = (string)body["type"] ?? "view", scope = (string)body["scope"] ?? "anonymous";
            var p = i.Perms.FirstOrDefault(x => (string)x["link"]?["type"] == type && (string)x["link"]?["scope"] == scope);
            if (p == null)
                i.Perms.Add(p = new JsonObject { ["id"] = State.NewId(12), ["roles"] = new JsonArray(type == "edit" ? "write" : "read"), ["link"] = new JsonObject { ["type"] = type, ["scope"] = scope, ["webUrl"] = Web + i.Id } });
            // A link that already exists is still answered with 201 here, while Graph answers 200
            // when it returns an existing link.
            return Results.Json(p, statusCode: 201);
        }));
        app.MapPost(Me + "/drive/items/{id}/invite", (HttpRequest req, string id, JsonObject body) => OnItem(req, id, (i, email) =>
        {
            var added = new JsonArray();
            // sendInvitation, message and requireSignIn are ignored and no mail is sent, unlike
            // Graph's invite.
            foreach (var to in body["recipients"]?.AsArray().Select(r => (string)r["email"]) ?? [])
            {
                i.Perms.RemoveAll(x => (string)x["grantedTo"]?["user"]?["email"] == to);
                var p = new JsonObject { ["id"] = state.PersonId(to) ?? State.NewId(12), ["roles"] = body["roles"]?.DeepClone() ?? new JsonArray("read"), ["grantedTo"] = new JsonObject { ["user"] = new JsonObject { ["email"] = to, ["displayName"] = state.Name(to) } } };
                i.Perms.Add(p);
                added.Add(p.DeepClone());
            }
            return Results.Json(new JsonObject { ["value"] = added });
        }));
        app.MapDelete(Me + "/drive/items/{id}/permissions/{pid}", (HttpRequest req, string id, string pid) => OnItem(req, id, (i, email) =>
            i.Perms.RemoveAll(p => (string)p["id"] == pid) > 0 ? Results.NoContent() : Error(404, "itemNotFound", "Permission not found")));

        // Any item that is not deleted opens by id with no sign-in, unlike OneDrive.
        app.MapGet("/onedrive.live.com/edit.aspx", (string resid) =>
        {
            lock (state)
                return items.FirstOrDefault(i => i.Id == resid && !i.Deleted) is Item i ? Results.Content($"<html><body><h1>{WebUtility.HtmlEncode(i.Name)}</h1></body></html>", "text/html") : Results.NotFound();
        });
    }

    /// <summary>The id of an account's drive root.</summary>
    static string Root(State state, string email) => state.PersonId(email) + "!root";
}
