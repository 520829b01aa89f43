// Stand-in for the online services the app calls: Google (sign-in, Drive v3, Drive Activity v2) and
// Microsoft (sign-in, Graph for OneDrive). Each address arrives as /REALHOST/path; state is in memory,
// seeded from data.json. Start: dotnet run --project stubs/Servers [--urls URL]
// [--GOOGLE_ACCOUNT=EMAIL] [--MICROSOFT_ACCOUNT=EMAIL] [--PELNOZA=off] (or the same names as environment variables).
using System.Text.Json;
using System.Text.Json.Nodes;
using Servers;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"]))
    builder.WebHost.UseUrls("http://127.0.0.1:5080");
builder.Logging.SetMinimumLevel(LogLevel.Warning);

var data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")), null,
    new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip });
var state = new State(data, builder.Configuration["GOOGLE_ACCOUNT"], builder.Configuration["MICROSOFT_ACCOUNT"]);

var app = builder.Build();
GoogleServer.Map(app, state);
MicrosoftServer.Map(app, state);

// Which account each sign-in stand-in signs in: POST /admin/account?google=EMAIL&microsoft=EMAIL
app.MapPost("/admin/account", (string google, string microsoft) =>
{
    lock (state)
    {
        if (google != null && !state.GoogleAccounts.Contains(google) || microsoft != null && !state.MicrosoftAccounts.Contains(microsoft))
            return Results.NotFound();
        state.Current["google"] = google ?? state.Current["google"];
        state.Current["microsoft"] = microsoft ?? state.Current["microsoft"];
        return Results.Json(state.Current);
    }
});
// --PELNOZA=off leaves the Pelnoza service stopped.
if (builder.Configuration["PELNOZA"] != "off")
    await Pelnoza.StartAsync(data);
app.Run();
