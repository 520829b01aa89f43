using System;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace GooDocsOrganizer.Tests
{
    /// <summary>
    /// A Google account signed in on the phone against the stand-in servers.
    /// </summary>
    [Collection("servers")]
    public class GoogleTests : IDisposable
    {
        readonly Servers servers;
        readonly Phone phone;

        public GoogleTests(Servers servers)
        {
            this.servers = servers;
            phone = servers.NewPhone();
        }

        public void Dispose() => phone.Dispose();

        /// <summary>
        /// Signs the account in from the start page, closes the report and opens its folder.
        /// </summary>
        string SignIn(string email, params string[] lines)
        {
            servers.SignInAs(google: email);
            return phone.Run(new[] { "tap Login With Google", "tap Close", "tap " + email }.Concat(lines).ToArray());
        }

        [Fact]
        public void SignInListsTheAccountsFilesAndRefusesItAgain()
        {
            var output = SignIn("anna.berg@example.com", "screen", "tap menu.png", "tap Add account", "tap Google");
            var rows = DemoTests.Rows(output.Split("page: ")[1]);
            Assert.Contains("Contract.pdf", rows);
            Assert.Contains("Meeting minutes", rows);
            Assert.DoesNotContain("Old notes", rows);
            Assert.Contains("alert: Already logged in", output);
        }

        [Fact]
        public void RestartShowsTheCacheAndFetchesWhatChangedOnTheServer()
        {
            SignIn("ben.ode@example.com");
            var file = servers.DriveFile("ben.ode@example.com", "Expenses");
            var ben = servers.Token("google", "ben.ode@example.com");
            servers.Send(new HttpMethod("PATCH"), "/www.googleapis.com/drive/v3/files/" + file["id"], ben, "{\"name\":\"Expenses 2025\"}");
            servers.Send(HttpMethod.Post, "/www.googleapis.com/drive/v3/files", ben, "{\"name\":\"Receipts\"}");

            var screen = DemoTests.Last(phone.Run("tap ben.ode@example.com", "screen"));
            Assert.Contains("Expenses 2025", DemoTests.Rows(screen));
            Assert.Equal("Receipts", DemoTests.Rows(screen)[0]);
            Assert.DoesNotContain("Expenses", DemoTests.Rows(screen));
        }

        [Fact]
        public void RenameTrashAndNewFilesChangeTheServer()
        {
            SignIn("carla.diaz@example.com", "tap +", "tap New document", "type File name Minutes", "tap New document",
                "tap +", "tap New spreadsheet", "type File name Costs", "tap New spreadsheet",
                "tap Travel guide", "tap Rename", "type Travel guide Travel guide 2025", "tap OK", "tap Cancel",
                "tap Costs", "tap Move to trash", "tap Ok");

            Assert.NotNull(servers.DriveFile("carla.diaz@example.com", "Travel guide 2025"));
            Assert.Null(servers.DriveFile("carla.diaz@example.com", "Travel guide"));
            Assert.Equal("application/vnd.google-apps.document", (string)servers.DriveFile("carla.diaz@example.com", "Minutes")["mimeType"]);
            var costs = servers.DriveFile("carla.diaz@example.com", "Costs");
            Assert.Equal("application/vnd.google-apps.spreadsheet", (string)costs["mimeType"]);
            Assert.True(costs["explicitlyTrashed"].GetValue<bool>());
        }

        [Fact]
        public void SharedLinkInvitesAndPublicLinksRemovedChangeThePermissions()
        {
            SignIn("anna.berg@example.com", "tap Jingle.mp3", "tap Change access", "tap Get shared link",
                "type Email or name ann@example.com", "tap reader", "tap commenter", "tap Send invite", "tap Close", "tap Cancel",
                "tap Contract.pdf", "tap Change access", "tap Eve Kim", "tap Send invite");
            var jingle = servers.DriveFile("anna.berg@example.com", "Jingle.mp3")["permissions"].AsArray();
            Assert.Contains(jingle, p => (string)p["type"] == "anyone" && (string)p["role"] == "reader");
            Assert.Contains(jingle, p => (string)p["emailAddress"] == "ann@example.com" && (string)p["role"] == "commenter");
            var contract = servers.DriveFile("anna.berg@example.com", "Contract.pdf")["permissions"].AsArray();
            Assert.Contains(contract, p => (string)p["emailAddress"] == "eve.kim@example.com" && (string)p["role"] == "reader");

            phone.Run("tap menu.png", "tap Share report", "tap Fix", "tap All public documents", "tap Remove public links");
            Assert.DoesNotContain(servers.DriveFiles("anna.berg@example.com"), f => f["ownedByMe"].GetValue<bool>()
                && f["permissions"].AsArray().Any(p => (string)p["type"] == "anyone"));
        }

        [Fact]
        public void ViewShowsTheExportAndEditOpensDocsOrSheets()
        {
            var output = SignIn("anna.berg@example.com", "doubletap Projects", "doubletap 2024", "tap Team plan", "tap View", "screen", "back",
                "tap Edit", "tap Cancel", "tap Budget 2024", "tap View", "tap Sheet2", "screen", "back", "tap Edit");
            var screens = output.Split("page: ").Skip(1).ToArray();
            Assert.Contains("Q2: ship the reader, then the sync.", screens[0]);
            Assert.Contains("web: Month Spent Jan 310", screens[1]);
            Assert.Contains("button: Sheet1\n  button: Sheet2\n", screens[1]);
            Assert.Contains("open https://docs.google.com/document/d/dPlan/edit", output);
            Assert.Contains("open https://docs.google.com/spreadsheets/d/sBudget/edit", output);

            // A file no longer shared with the account cannot be exported.
            var ben = servers.Token("google", "ben.ode@example.com");
            servers.Send(HttpMethod.Delete, "/www.googleapis.com/drive/v3/files/dMinutes/permissions/101", ben);
            output = phone.Run("tap anna.berg@example.com", "tap Meeting minutes", "tap View");
            servers.Send(HttpMethod.Post, "/www.googleapis.com/drive/v3/files/dMinutes/permissions", ben, "{\"type\":\"user\",\"role\":\"writer\",\"emailAddress\":\"anna.berg@example.com\"}");
            Assert.Contains("alert: Alert\n  Can't load file", output);
        }

        [Fact]
        public void HistoryOfAFileAndTheHistoryListWithItsFilter()
        {
            var output = SignIn("anna.berg@example.com", "doubletap Projects", "doubletap 2024", "tap Budget 2024", "tap History", "screen",
                "tap Close", "tap Cancel", "tap History", "screen", "tap Filters", "tap Documents", "tap OK", "screen");
            var screens = output.Split("page: ").Skip(1).ToArray();
            var fileHistory = screens[0].Substring(screens[0].IndexOf("dialog: FileHistoryDialog"));
            Assert.Contains("label: Anna Berg renamed", fileHistory);
            Assert.DoesNotContain("Team plan", fileHistory);
            Assert.Contains("Team plan", screens[1]);
            Assert.Contains("Budget 2024", screens[1]);
            Assert.DoesNotContain("Team plan", screens[2]);
            Assert.Contains("Budget 2024", screens[2]);
            Assert.Contains("Pitch deck", screens[2]);
        }

        [Fact]
        public void LogoutRemovesTheProfileAlsoAcrossARestart()
        {
            SignIn("anna.berg@example.com");
            var output = phone.Run("tap menu.png", "tap exit.png", "screen");
            Assert.Contains("page: StartPage", output);
            Assert.Contains("page: StartPage", phone.Run("screen"));
        }
    }
}
