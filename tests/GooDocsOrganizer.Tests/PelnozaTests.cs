/*
 * Runs the phone signed in with a Google account and checks what it shows and what the Pelnoza
 * service on its own https port holds afterwards: the user record with its people and token,
 * groups with their documents and members, and messages. Server state is read with Servers.Send on
 * full https addresses, which Send passes through unchanged. One test drives a second phone at the
 * same time to receive a message. The last test stops the shared servers and must restart them.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using Xunit;

namespace GooDocsOrganizer.Tests
{
    /// <summary>
    /// Groups, people and messages of a signed-in Google account on the Pelnoza stand-in.
    /// </summary>
    [Collection("servers")]
    public class PelnozaTests : IDisposable
    {
        const string Pelnoza = "https://localhost:8090";
        /// <summary>
        /// The user id used in the service's user and message paths.
        /// </summary>
        const string Anna = "a3f91c07d2e4";
        readonly Servers servers;
        readonly Phone phone;

        public PelnozaTests(Servers servers)
        {
            this.servers = servers;
            phone = servers.NewPhone();
        }

        public void Dispose() => phone.Dispose();

        /// <summary>
        /// Queues the Google account, then prepends the login and close taps to the given lines in
        /// one run.
        /// </summary>
        string SignIn(string email, params string[] lines)
        {
            servers.SignInAs(google: email);
            return phone.Run(new[] { "tap Login With Google", "tap Close" }.Concat(lines).ToArray());
        }

        /// <summary>
        /// Returns the first group of the account with that exact title, or null when none matches.
        /// </summary>
        System.Text.Json.Nodes.JsonNode Group(string title) =>
            servers.Send(HttpMethod.Get, Pelnoza + "/groups?email=anna.berg@example.com").AsArray().FirstOrDefault(g => (string)g["title"] == title);

        [Fact]
        public void SignInLoadsGroupsAndMessagesAndSendsPeopleAndToken()
        {
            var output = SignIn("anna.berg@example.com", "tap users.png", "screen", "tap messages.png", "screen");
            var screens = output.Split("page: ").Skip(1).ToArray();
            Assert.Contains("Team", screens[0]);
            Assert.Contains("Roster is updated", screens[1]);
            var user = servers.Send(HttpMethod.Get, Pelnoza + "/users/" + Anna).ToJsonString();
            Assert.Contains("dan.moss@example.com", user);
            // Spaces are removed so the match holds however the JSON is spaced.
            Assert.Matches("\"token\":\"ya29\\.", user.Replace(" ", ""));
        }

        [Fact]
        public void GroupsChangeOnTheServerAndMembersGetReadAccess()
        {
            // After the Trip group is renamed, later lookups must use the new title.
            SignIn("anna.berg@example.com", "tap users.png", "tap +", "tap Create new group", "type Enter group name Trip", "tap Create new group",
                "tap Trip", "tap Add file", "tap Jingle.mp3", "tap Close", "tap Add user", "tap Carla Diaz", "tap Close",
                "tap Rename", "type Trip Trip 2025", "tap Rename group", "back", "tap menu.png", "tap Family Space");
            var trip = Group("Trip 2025");
            Assert.Equal(new[] { "aJingle" }, trip["docs"].AsArray().Select(d => (string)d));
            Assert.Equal(new[] { "carla.diaz@example.com" }, trip["users"].AsArray().Select(d => (string)d));
            // Adding the member to a group that holds the file gives that member a reader
            // permission on the file in Drive.
            Assert.Contains(servers.DriveFile("anna.berg@example.com", "Jingle.mp3")["permissions"].AsArray(),
                p => (string)p["emailAddress"] == "carla.diaz@example.com" && (string)p["role"] == "reader");
            Assert.NotNull(Group("Family Space"));

            // This second run restarts the phone. The first screen still lists the group, and the
            // second screen follows removing its only file and member.
            var output = phone.Run("tap users.png", "screen", "tap Trip 2025", "tap Jingle.mp3", "tap Remove", "tap Carla Diaz", "tap Remove", "screen",
                "tap Remove group", "tap Remove");
            Assert.Contains("Trip 2025", output.Split("page: ")[1]);
            Assert.Contains("label: 0 documents", output.Split("page: ")[2]);
            // Removing the group deletes it on the server.
            Assert.Null(Group("Trip 2025"));
        }

        [Fact]
        public void MessagesAreSentReadAndReachTheRecipientsOpenChat()
        {
            // A second phone with its own data folder, given by hand the same environment that
            // NewPhone sets.
            var recipient = new Phone();
            recipient.Environment["GOODOCS_SERVICES"] = Servers.Address;
            recipient.Environment["SSL_CERT_FILE"] = servers.CertFile;
            // Queued before the recipient logs in. The sign-in below queues a different account,
            // so the recipient must be past login first.
            servers.SignInAs(google: "ben.ode@example.com");
            var ben = recipient.Open("tap Login With Google", "tap Close", "tap messages.png", "tap Anna Berg", "screen");
            // Polls every 100 ms for up to 60 s until the chat page is printed; on timeout the
            // test goes on.
            for (var waited = 0; !recipient.Printed(ben).Contains("page: ChatPage") && waited < 60000; waited += 100)
                Thread.Sleep(100);

            var output = SignIn("anna.berg@example.com", "tap messages.png", "screen", "tap Dan Moss", "back",
                "tap Ben Ode", "type Message Hello Ben", "tap Send", "screen");
            var screens = output.Split("page: ").Skip(1).ToArray();
            var chats = DemoTests.Rows(screens[0].Replace("  row: ", "  row: x | "));
            Assert.Contains("Ben Ode", chats);
            Assert.DoesNotContain("Anna Berg", chats);
            Assert.DoesNotContain("Nora Lind", chats);
            // Opening one chat lowers the unread badge, from 2 in the first badge line to 1 in the
            // last.
            var badges = output.Split('\n').Where(l => l.StartsWith("badge ")).ToArray();
            Assert.Equal("badge 2", badges.First());
            Assert.Equal("badge 1", badges.Last());
            Assert.Contains("label: Hello Ben", screens[1]);
            // The sent message is also stored on the service.
            Assert.Contains(servers.Send(HttpMethod.Get, Pelnoza + "/messages/" + Anna + "?from=b81e5a3c60f2").AsArray(), m => (string)m["text"] == "Hello Ben");

            // Gives the message a second to reach the recipient's open chat before that phone
            // prints its last screen and quits.
            Thread.Sleep(1000);
            var received = recipient.Finish(ben, "screen");
            recipient.Dispose();
            Assert.Contains("label: Hello Ben", DemoTests.Last(received));
        }

        [Fact]
        public void WithThePelnozaServiceStoppedGroupsCannotLoad()
        {
            // The shared servers stop while these run alone.
            servers.Dispose();
            // The finally block restarts the shared servers even when the assertion fails, because
            // later tests in the collection use them.
            try
            {
                // With Pelnoza off, Start waits only for the port and not for a certificate file.
                // The using stops these servers before the finally runs, which frees the fixed
                // port.
                using var alone = new Servers("--PELNOZA=off --GOOGLE_ACCOUNT=carla.diaz@example.com");
                var output = phone.Run("tap Login With Google");
                // The phone from the constructor still points at the same address, so its login
                // reaches the servers started here.
                Assert.Contains("alert: Alert\n  Can't load groups", output);
            }
            finally
            {
                servers.Restart();
            }
        }
    }
}
