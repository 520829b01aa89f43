/*
 * Drives the phone program against the shared local servers with a Microsoft account, and reads
 * the account's OneDrive state back through the Graph delta listing to check what the phone
 * changed. Each test queues its accounts with SignInAs before the phone's login taps. A second Run
 * on the same phone is a restart over the data the first run kept.
 */
using System;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace GooDocsOrganizer.Tests
{
    /// <summary>
    /// A Microsoft account (OneDrive) signed in on the phone against the stand-in servers.
    /// </summary>
    [Collection("servers")]
    public class MicrosoftTests : IDisposable
    {
        readonly Servers servers;
        readonly Phone phone;

        public MicrosoftTests(Servers servers)
        {
            this.servers = servers;
            phone = servers.NewPhone();
        }

        /// <summary>
        /// Deletes the phone's data folder, so the next test's phone starts with no saved accounts.
        /// </summary>
        public void Dispose() => phone.Dispose();

        /// <summary>
        /// Fetches a fresh token, which also queues this Microsoft account for the next sign-in. It
        /// then returns the first delta item with that name that carries no deleted marker, or null
        /// when there is none, so trashed items count as gone.
        /// </summary>
        System.Text.Json.Nodes.JsonNode Item(string name) =>
            servers.Send(HttpMethod.Get, "/graph.microsoft.com/v1.0/me/drive/root/delta", servers.Token("microsoft", "max.fenn@example.org"))["value"].AsArray()
                .FirstOrDefault(i => (string)i["name"] == name && i["deleted"] == null);

        [Fact]
        public void BesideAGoogleAccountBothFoldersShowSortByProfileAndComeBackAfterARestart()
        {
            servers.SignInAs(google: "anna.berg@example.com");
            servers.SignInAs(microsoft: "max.fenn@example.org");
            var output = phone.Run("tap Login With Google", "tap Close", "tap menu.png", "tap Add account", "tap Microsoft", "screen", "tap Profile", "tap Profile", "screen");
            // Splitting on the page marker and skipping the text before the first one leaves one
            // entry per screen command, in order.
            var screens = output.Split("page: ").Skip(1).ToArray();
            Assert.Contains("  row: anna.jpg | gdrive_color.png | anna.berg@example.com\n  row: folder.png | onedrive_color.png | max.fenn@example.org\n", screens[0]);
            // The two Profile taps reorder the rows, so the second screen lists the Microsoft
            // folder before the Google one.
            Assert.Contains("  row: folder.png | onedrive_color.png | max.fenn@example.org\n  row: anna.jpg | gdrive_color.png | anna.berg@example.com\n", screens[1]);

            // There are no login taps here, so both accounts must come back from the data folder
            // the first run left.
            var restart = phone.Run("screen", "tap max.fenn@example.org", "screen", "type Search Talk", "screen");
            Assert.Contains("row: folder.png | onedrive_color.png | max.fenn@example.org", restart);
            Assert.Contains("row: anna.jpg | gdrive_color.png | anna.berg@example.com", restart);
            // Index 0 is the text before the first page, so index 2 is the screen after opening
            // the Microsoft folder.
            Assert.Contains("row: i_ppt.png | onedrive_color.png | Talk.pptx", restart.Split("page: ")[2]);
            // An office presentation's type names both a document and a presentation.
            Assert.Equal(new[] { "Talk.pptx" }, DemoTests.Rows(DemoTests.Last(restart)));
        }

        [Fact]
        public void OneDriveFilesOpenTheirAddressAndChangeTheServer()
        {
            servers.SignInAs(microsoft: "max.fenn@example.org");
            // Read before the run so the id can be compared after the rename.
            var manual = Item("Manual.pdf");
            var output = phone.Run("tap Login With Microsoft", "tap Close", "tap max.fenn@example.org", "tap Manual.pdf", "tap View", "tap Edit",
                "tap Rename", "type Manual.pdf Manual 2.pdf", "tap OK", "tap Cancel",
                "tap Holiday.jpg", "tap Move to trash", "tap Ok", "tap +", "tap New document", "type File name Agenda", "tap New document");

            // View and Edit each print an open line for the same edit address, built from the item
            // id.
            Assert.Contains("open https://onedrive.live.com/edit.aspx?resid=" + manual["id"] + "\nopen https://onedrive.live.com/edit.aspx?resid=" + manual["id"], output);
            // The rename keeps the item's id.
            Assert.Equal((string)manual["id"], (string)Item("Manual 2.pdf")["id"]);
            Assert.Null(Item("Holiday.jpg"));
            // The new document gets a .docx name and a file facet.
            Assert.NotNull(Item("Agenda.docx")["file"]);
        }
    }
}
