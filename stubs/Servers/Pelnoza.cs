// Stand-in for the app maker's Pelnoza service: its REST calls (user ids, groups and their items, the
// people of a user's files, token, messages, unread count, read marks) and its chat socket, on
// https/wss at localhost:8090 with a self-signed certificate made at start and written as PEM to
// PELNOZA_CERT_FILE (default /tmp/goodocs-servers/pelnoza-cert.pem). State in memory, seeded from
// the "pelnoza" section of data.json.
using System.Collections.Concurrent;
using System.Net;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Servers;

public static class Pelnoza
{
    public class PUser { public string Id { get; set; } public string Email { get; set; } public string Token { get; set; } public string Visited { get; set; } public List<string> People { get; set; } = new(); }
    public class PGroup { public string Id { get; set; } public string Title { get; set; } public string UserId { get; set; } public List<string> Docs { get; set; } = new(); public List<string> Users { get; set; } = new(); public DateTime CreatedDate { get; set; } }
    public class PMessage { public string Id { get; set; } public string FromId { get; set; } public string ToId { get; set; } public string Text { get; set; } public string Date { get; set; } public bool Read { get; set; } }
    public class PState { public List<PUser> Users { get; set; } = new(); public List<PGroup> Groups { get; set; } = new(); public List<PMessage> Messages { get; set; } = new(); }
    /// <summary>The body of every call; each call reads the fields it needs.</summary>
    public class Body { public string Email { get; set; } public string Title { get; set; } public string User { get; set; } public string File { get; set; } public string Token { get; set; } public string FromId { get; set; } public string ToId { get; set; } public string Text { get; set; } public List<string> People { get; set; } = new(); }

    static PState s = new();
    static readonly ConcurrentDictionary<WebSocket, string> sockets = new();

    static string Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
    static string NewId() => Guid.NewGuid().ToString("N")[..12];
    static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    static IResult Locked(Func<IResult> f) { lock (s) return f(); }
    static IResult WithUser(string id, Func<PUser, IResult> f) => Locked(() => s.Users.Find(x => x.Id == id) is { } u ? f(u) : Results.NotFound());
    static IResult WithGroup(string id, Action<PGroup> f) => Locked(() => { var g = s.Groups.Find(x => x.Id == id); if (g == null) return Results.NotFound(); f(g); return Results.Ok(); });

    /// <summary>
    /// Starts the service on its own listener, seeded from data's "pelnoza" section.
    /// </summary>
    public static async Task StartAsync(JsonNode data)
    {
        s = data?["pelnoza"]?.Deserialize<PState>(JsonSerializerOptions.Web) ?? new PState();
        var certFile = Environment.GetEnvironmentVariable("PELNOZA_CERT_FILE") ?? "/tmp/goodocs-servers/pelnoza-cert.pem";
        var cert = MakeCertificate(certFile);

        var builder = WebApplication.CreateBuilder();
        builder.Configuration.Sources.Clear();
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.WebHost.ConfigureKestrel(k => k.ListenLocalhost(8090, l => l.UseHttps(cert)));
        var app = builder.Build();
        app.UseWebSockets();
        app.Use(async (ctx, next) => { if (ctx.WebSockets.IsWebSocketRequest) await Chat(await ctx.WebSockets.AcceptWebSocketAsync()); else await next(); });
        Map(app);
        await app.StartAsync();
        Console.WriteLine("pelnoza: https://localhost:8090, certificate " + certFile);
    }

    static X509Certificate2 MakeCertificate(string file)
    {
        var request = new CertificateRequest("CN=localhost", ECDsa.Create(ECCurve.NamedCurves.nistP256), HashAlgorithmName.SHA256);
        var names = new SubjectAlternativeNameBuilder();
        names.AddDnsName("localhost");
        names.AddIpAddress(IPAddress.Loopback);
        request.CertificateExtensions.Add(names.Build());
        var cert = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
        File.WriteAllText(file, cert.ExportCertificatePem());
        return cert;
    }

    static void Map(WebApplication app)
    {
        // The id of a user by email; an email the service does not know yet is registered.
        app.MapPost("/users", (Body b) => Locked(() =>
        {
            var user = s.Users.Find(x => Same(x.Email, b.Email));
            if (user == null)
                s.Users.Add(user = new PUser { Id = NewId(), Email = b.Email });
            return Results.Ok(new { id = user.Id });
        }));
        // The time of the user's previous visit (unix seconds); this one is recorded.
        app.MapPost("/users/{id}/visit", (string id) => WithUser(id, u => { var time = u.Visited; u.Visited = Now; return Results.Ok(new { time }); }));
        // The people of the user's files: kept, and answered with the ids of those registered (email -> id).
        app.MapPost("/users/{id}/people", (string id, Body b) => WithUser(id, u =>
        {
            u.People = b.People;
            return Results.Ok(b.People.Distinct().Select(e => (e, s.Users.Find(x => e != null && Same(x.Email, e)))).Where(p => p.Item2 != null).ToDictionary(p => p.e, p => p.Item2.Id));
        }));
        // A user as the service holds them (people, token, last visit), for checks; the app does not call it.
        app.MapGet("/users/{id}", (string id) => WithUser(id, u => Results.Ok(u)));
        app.MapPost("/users/{id}/token", (string id, Body b) => WithUser(id, u => { u.Token = b.Token; return Results.Ok(); }));

        // Groups made by the user of that email.
        app.MapGet("/groups", (string email) => Locked(() => Results.Ok(s.Groups.Where(g => Same(g.UserId, email)).ToList())));
        app.MapPost("/groups", (Body b) => Locked(() =>
        {
            var group = new PGroup { Id = NewId(), Title = b.Title, UserId = b.Email, CreatedDate = DateTime.UtcNow };
            s.Groups.Add(group);
            return Results.Ok(new { id = group.Id });
        }));
        app.MapPut("/groups/{id}", (string id, Body b) => WithGroup(id, g => g.Title = b.Title));
        app.MapDelete("/groups/{id}", (string id) => WithGroup(id, g => s.Groups.Remove(g)));
        // A person (email) and/or a file (id) of a group; an empty one is left alone.
        app.MapPost("/groups/{id}/items", (string id, Body b) => WithGroup(id, g =>
        {
            if (!string.IsNullOrEmpty(b.User) && !g.Users.Contains(b.User)) g.Users.Add(b.User);
            if (!string.IsNullOrEmpty(b.File) && !g.Docs.Contains(b.File)) g.Docs.Add(b.File);
        }));
        app.MapDelete("/groups/{id}/items", (string id, string user, string file) => WithGroup(id, g => { g.Users.Remove(user ?? ""); g.Docs.Remove(file ?? ""); }));

        // The user's chats, the newest message of each; with from, the whole chat with that user, oldest first.
        app.MapGet("/messages/{id}", (string id, string from) => Locked(() =>
        {
            var mine = s.Messages.Where(m => m.FromId == id || m.ToId == id).OrderBy(m => long.Parse(m.Date)).ToList();
            return Results.Ok(string.IsNullOrEmpty(from)
                ? mine.GroupBy(m => m.FromId == id ? m.ToId : m.FromId).Select(c => c.Last()).ToList()
                : mine.Where(m => m.FromId == from || m.ToId == from).ToList());
        }));
        app.MapPost("/messages", (Body b) => Locked(() =>
        {
            var message = new PMessage { Id = NewId(), FromId = b.FromId, ToId = b.ToId, Text = b.Text, Date = Now };
            s.Messages.Add(message);
            return Results.Ok(message);
        }));
        app.MapGet("/messages/{id}/unread", (string id) => Locked(() => Results.Ok(s.Messages.Count(m => m.ToId == id && !m.Read))));
        // Marks as read what the user got from fromId.
        app.MapPost("/messages/{id}/read", (string id, Body b) => Locked(() =>
        {
            s.Messages.Where(m => m.ToId == id && m.FromId == b.FromId).ToList().ForEach(m => m.Read = true);
            return Results.Ok();
        }));
    }

    /// <summary>
    /// The chat socket: AUTHORISATION names its user; CHAT_MESSAGE names a recipient, whose sockets
    /// get a CHAT_MESSAGE frame with the sender, the recipient and the newest message between them.
    /// </summary>
    static async Task Chat(WebSocket socket)
    {
        var buffer = new byte[4096];
        try
        {
            while (socket.State == WebSocketState.Open)
            {
                var frame = new MemoryStream();
                WebSocketReceiveResult result;
                do
                {
                    result = await socket.ReceiveAsync(buffer, default);
                    frame.Write(buffer, 0, result.Count);
                }
                while (!result.EndOfMessage);
                if (result.MessageType == WebSocketMessageType.Close)
                    break;

                var json = JsonNode.Parse(frame.ToArray());
                if ((string)json["type"] == "AUTHORISATION")
                    sockets[socket] = (string)json["data"]["pelnozaId"];
                else if ((string)json["type"] == "CHAT_MESSAGE" && sockets.TryGetValue(socket, out var from))
                {
                    var to = (string)json["data"];
                    string text;
                    lock (s) text = s.Messages.LastOrDefault(m => m.FromId == from && m.ToId == to)?.Text;
                    var update = JsonSerializer.SerializeToUtf8Bytes(new { type = "CHAT_MESSAGE", data = new { fromId = from, toId = to, message = text } });
                    foreach (var pair in sockets.Where(p => p.Value == to))
                        try { await pair.Key.SendAsync(update, WebSocketMessageType.Text, true, default); } catch (Exception) { }
                }
            }
        }
        catch (Exception) { }
        finally
        {
            sockets.TryRemove(socket, out _);
        }
    }
}
