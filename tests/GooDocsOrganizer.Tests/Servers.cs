/*
 * Runs the server program as a child process on a fixed loopback port and waits until it listens
 * and has written its certificate file. It is then lent to each test class in the servers
 * collection as one shared fixture. Phones made by NewPhone get the address and the certificate
 * path through environment variables. The remaining calls act as a client of the running servers:
 * SignInAs queues accounts, Token walks the authorization code flow to get an access token, and
 * Send and the Drive helpers read or change server state. Dispose stops the process and deletes
 * the certificate file, and Restart starts it again on the same object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using Xunit;

// The servers' ports are fixed (Pelnoza's by the app), so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GooDocsOrganizer.Tests
{
    /// <summary>
    /// Test classes marked with this collection name share one Servers instance, created before the
    /// first of them and disposed after the last.
    /// </summary>
    [CollectionDefinition("servers")]
    public class ServersCollection : ICollectionFixture<Servers>
    {
    }

    /// <summary>
    /// The stand-in servers on a loopback port, for the phones these tests start, with calls that
    /// read their state as the services' own clients would.
    /// </summary>
    public sealed class Servers : IDisposable
    {
        /// <summary>
        /// Start also passes this port to Listening, so both must change together.
        /// </summary>
        public const string Address = "http://127.0.0.1:5081";
        /// <summary>
        /// A fresh path for each instance; the server is told to write it and phones are told to
        /// trust it.
        /// </summary>
        public readonly string CertFile = Path.Combine(Path.GetTempPath(), "goodocs-test-" + Guid.NewGuid().ToString("N") + ".pem");
        Process process;
        /// <summary>
        /// Redirects are not followed, so Token can read the code from the Location header. Any
        /// server certificate is accepted, so Send can reach the https service.
        /// </summary>
        readonly HttpClient http = new HttpClient(new HttpClientHandler
        {
            AllowAutoRedirect = false,
            ServerCertificateCustomValidationCallback = HttpClientHandler.DangerousAcceptAnyServerCertificateValidator,
        });

        public Servers() : this("") { }

        /// <summary>
        /// Extra arguments go on the server command line, as in the test that switches a service
        /// off.
        /// </summary>
        internal Servers(string arguments)
        {
            Start(arguments);
        }

        /// <summary>
        /// Used after Dispose; the same CertFile path is written again and waited for.
        /// </summary>
        public void Restart() => Start("");

        void Start(string arguments)
        {
            // The test assembly runs from bin/configuration/framework, so the parent folder's name
            // picks the server build of the same configuration.
            var configuration = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)).Parent.Name;
            var start = new ProcessStartInfo("dotnet", Path.Combine(Phone.Root, "stubs", "Servers", "bin", configuration, "net10.0", "Servers.dll") + " --urls " + Address + " " + arguments)
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.Environment["PELNOZA_CERT_FILE"] = CertFile;
            process = Process.Start(start);
            // Both streams are read and thrown away so the redirected pipes never fill and stall
            // the server.
            process.OutputDataReceived += (s, e) => { };
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            // Keeps waiting while the port refuses connections, or while the certificate file is
            // missing unless the arguments switch Pelnoza off. With it off, an open port alone
            // ends the wait.
            for (var waited = 0; !Listening(5081) || !arguments.Contains("PELNOZA=off") && !File.Exists(CertFile); waited += 100)
            {
                // Fails if the server exits early, or after about 60 s of waiting.
                Assert.False(process.HasExited || waited > 60000, "the servers did not start");
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// A completed TCP connect means something is listening; a refused one throws
        /// SocketException.
        /// </summary>
        static bool Listening(int port)
        {
            try
            {
                using var client = new TcpClient("127.0.0.1", port);
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        /// <summary>
        /// Each phone has its own data folder; only the server address and certificate path are
        /// shared.
        /// </summary>
        public Phone NewPhone()
        {
            var phone = new Phone();
            phone.Environment["GOODOCS_SERVICES"] = Address;
            phone.Environment["SSL_CERT_FILE"] = CertFile;
            return phone;
        }

        /// <summary>
        /// Which accounts the sign-in stand-ins sign in next.
        /// </summary>
        public void SignInAs(string google = null, string microsoft = null)
        {
            // Sets one account per call. When google is given, microsoft is ignored, so setting
            // both takes two calls.
            var query = google != null ? "google=" + google : "microsoft=" + microsoft;
            // Blocks on the request and throws unless the server answers with success.
            http.PostAsync(Address + "/admin/account?" + query, null).Result.EnsureSuccessStatusCode();
        }

        /// <summary>
        /// An access token of the account, by the sign-in a client goes through.
        /// </summary>
        public string Token(string service, string email)
        {
            // Queues the account first, so calling Token also changes which account the next phone
            // sign-in for that service gets.
            var google = service == "google";
            SignInAs(google ? email : null, google ? null : email);
            var authorize = google ? "/accounts.google.com/o/oauth2/v2/auth" : "/login.microsoftonline.com/common/oauth2/v2.0/authorize";
            // The authorize answer is a redirect; its Location header is read, not followed.
            var location = http.GetAsync(Address + authorize + "?response_type=code&redirect_uri=test:/back").Result.Headers.Location.ToString();
            // Takes the text after code= up to the next & and then unescapes it; for a Location
            // ending in code=ab%2Fc&state=x the code is ab/c.
            var code = Uri.UnescapeDataString(location.Substring(location.IndexOf("code=") + 5).Split('&')[0]);
            var token = google ? "/oauth2.googleapis.com/token" : "/login.microsoftonline.com/common/oauth2/v2.0/token";
            // Exchanges the code for a token.
            var answer = http.PostAsync(Address + token, new FormUrlEncodedContent(new Dictionary<string, string> { ["grant_type"] = "authorization_code", ["code"] = code })).Result;
            return (string)JsonNode.Parse(answer.Content.ReadAsStringAsync().Result)["access_token"];
        }

        public JsonNode Send(HttpMethod method, string address, string token = null, string json = null)
        {
            // Full https addresses go out as they are; anything else is a path appended to
            // Address.
            var request = new HttpRequestMessage(method, address.StartsWith("https:") ? address : Address + address);
            if (token != null)
                request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
            if (json != null)
                request.Content = new StringContent(json, Encoding.UTF8, "application/json");
            var answer = http.SendAsync(request).Result;
            answer.EnsureSuccessStatusCode();
            var text = answer.Content.ReadAsStringAsync().Result;
            // An empty body gives null instead of a parse error.
            return text.Length == 0 ? null : JsonNode.Parse(text);
        }

        /// <summary>
        /// The account's Drive files, as the Drive API lists them.
        /// </summary>
        public JsonArray DriveFiles(string email) =>
            Send(HttpMethod.Get, "/www.googleapis.com/drive/v3/files", Token("google", email))["files"].AsArray();

        /// <summary>
        /// Returns the first file with that exact name, or null. Each call gets a new token and so
        /// queues the Google account again.
        /// </summary>
        public JsonNode DriveFile(string email, string name)
        {
            foreach (var file in DriveFiles(email))
                if ((string)file["name"] == name)
                    return file;
            return null;
        }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                // Kill(true) stops the whole process tree, and waiting for the exit releases the
                // port before a restart binds it.
                process.Kill(true);
                process.WaitForExit();
            }
            // File.Delete does not throw when the file is missing.
            File.Delete(CertFile);
        }
    }
}
