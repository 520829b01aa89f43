using System;
using System.Linq;
using Xunit;

namespace GooDocsOrganizer.Tests
{
    /// <summary>
    /// The demo account's jobs, tapped on the phone from the start page's Demo button.
    /// </summary>
    public class DemoTests : IDisposable
    {
        readonly Phone phone = new Phone();

        public void Dispose() => phone.Dispose();

        /// <summary>
        /// Demo, the report closed, the account's folder opened; then the lines; gives all printed.
        /// </summary>
        string Demo(params string[] lines) =>
            phone.Run(new[] { "tap Demo", "tap Close", "tap alex.demo@example.com" }.Concat(lines).ToArray());

        /// <summary>
        /// The last screen printed.
        /// </summary>
        public static string Last(string output) => output.Substring(output.LastIndexOf("page: "));

        /// <summary>
        /// The names of the file rows of a screen, in their order.
        /// </summary>
        public static string[] Rows(string screen) =>
            screen.Split('\n').Where(l => l.StartsWith("  row: ")).Select(l => l.Split(" | ")[2]).ToArray();

        [Fact]
        public void StartPageShowsNameAndVersionAndDemoShowsTheReportOnce()
        {
            var first = phone.Run("screen", "tap Demo", "screen");
            Assert.Contains("page: StartPage\n  imagebutton: appIcon.png\n  label: GooDocsOrganizer\n  label: v 1.0.3(1)", first);
            Assert.Contains("page: MainPage", Last(first));
            Assert.Contains("dialog: ReportDialog", Last(first));
            Assert.Contains("label: With public link: 1", Last(first));

            var again = phone.Run("tap Demo", "screen");
            Assert.Contains("page: MainPage", Last(again));
            Assert.DoesNotContain("ReportDialog", again);
        }

        [Fact]
        public void FolderOpensOnADoubleTapAndBackLeavesIt()
        {
            var output = Demo("tap Projects", "screen", "tap Cancel", "doubletap Projects", "screen", "back", "screen");
            var screens = output.Split("page: ");
            Assert.Contains("dialog: ContextMenuDialog", screens[1]);
            Assert.Contains("label: /alex.demo@example.com/Projects\n", screens[2]);
            Assert.Equal(new[] { "Website", "Project budget" }, Rows(screens[2]));
            Assert.Contains("label: /alex.demo@example.com\n", screens[3]);
            Assert.Contains("Meeting notes", Rows(screens[3]));
            Assert.DoesNotContain("Old draft", screens[3]);
        }

        [Fact]
        public void ThumbnailsShowTheSameFilesAsTheList()
        {
            var output = Demo("tap Thumbnails", "screen", "tap List", "screen");
            var screens = output.Split("page: ");
            Assert.Contains("button: List", screens[1]);
            Assert.Contains("  row: i_doc.png | gdrive_color.png | Meeting notes\n", screens[1]);
            Assert.Contains("button: Thumbnails", screens[2]);
            Assert.Equal(Rows(screens[2]), screens[1].Split('\n').Where(l => l.StartsWith("  row: ")).Select(l => l.Split(" | ")[2]));
        }

        [Fact]
        public void SortByNameTypeAndProfileTurnsOnEachTap()
        {
            var output = Demo("tap Name", "screen", "tap Name", "screen", "tap Type", "screen", "tap Profile", "screen");
            var screens = output.Split("page: ").Skip(1).ToArray();
            var byName = Rows(screens[0]);
            Assert.Equal(new[] { "Family", "Projects" }, byName.Take(2));
            Assert.Equal(byName.Skip(2).OrderBy(n => n), byName.Skip(2));
            Assert.Equal(new[] { "Projects", "Family" }, Rows(screens[1]).Take(2));
            Assert.Equal(byName.Skip(2).Reverse(), Rows(screens[1]).Skip(2));
            Assert.Equal("Archive 2023.zip", Rows(screens[2])[2]);
            Assert.Equal(11, Rows(screens[3]).Length);
        }

        [Fact]
        public void SortDialogSortsByTheChosenDateInTheChosenOrder()
        {
            var output = Demo("tap By modified time", "tap Last viewed by me", "tap Descending", "tap OK", "screen",
                "tap By view date", "tap Last modified", "tap Ascending", "tap OK", "screen");
            var screens = output.Split("page: ").Skip(1).ToArray();
            Assert.Contains("label: By view date", screens[0]);
            Assert.Contains("label: By modified time", screens[1]);
            var viewed = FileDates(screens[0]);
            Assert.Equal(viewed.OrderByDescending(d => d), viewed);
            var modified = FileDates(screens[1]);
            Assert.Equal(modified.OrderBy(d => d), modified);
            Assert.NotEmpty(viewed);
        }

        /// <summary>
        /// The dates shown on the rows of files (folders come first, in their own order).
        /// </summary>
        static DateTime[] FileDates(string screen) =>
            screen.Split('\n').Where(l => l.StartsWith("  row: ") && !l.StartsWith("  row: folder.png"))
                .Select(l => DateTime.Parse(l.Split(" | ").Reverse().Skip(1).First(), System.Globalization.CultureInfo.InvariantCulture)).ToArray();

        [Fact]
        public void FiltersKeepTheOwnersAndTypesChosen()
        {
            var output = Demo("tap Filters", "tap Not me", "tap OK", "screen",
                "tap Filters", "tap Anyone", "tap All types", "tap PDF", "tap Video", "tap OK", "screen",
                "tap Filters", "tap All types", "tap OK", "screen");
            var screens = output.Split("page: ").Skip(1).ToArray();
            Assert.Equal(new[] { "Conference talk", "Recipes", "Team roadmap" }, Rows(screens[0]).OrderBy(n => n));
            Assert.Equal(new[] { "Contract.pdf", "Holiday video.mp4" }, Rows(screens[1]).OrderBy(n => n));
            Assert.Contains("label: /alex.demo@example.com\n", screens[2]);
            Assert.Equal(11, Rows(screens[2]).Length);
        }

        [Fact]
        public void SearchFindsFilesByTheirName()
        {
            var screen = Last(Demo("type Search Site", "screen"));
            Assert.Equal(new[] { "Site plan" }, Rows(screen));
        }

        [Fact]
        public void FileMenuShowsAccessAndViewsEditsRenamesAndTrashes()
        {
            var output = Demo("tap Meeting notes", "screen", "tap View", "screen", "back", "tap Edit", "tap Cancel",
                "tap Recipes", "tap View", "tap Sheet2", "screen", "back", "tap Cancel",
                "tap Quarterly review", "screen", "tap Rename", "type File name", "tap OK", "type File name Q1 review", "tap OK", "tap Cancel",
                "tap data.bin", "tap Move to trash", "tap Ok", "screen", "tap menu.png", "screen", "tap Trash", "screen");
            var screens = output.Split("page: ").Skip(1).ToArray();
            Assert.Contains("label: Access: public", screens[0]);
            Assert.Contains("web: Meeting notes This is the demo text of Meeting notes.", screens[1]);
            Assert.Contains("open https://docs.google.com/document/d/doc-notes/edit", output);
            Assert.Contains("web: Total 1500\n  button: Sheet1\n  button: Sheet2", screens[2]);
            Assert.Contains("label: Access: 1 user\n", screens[3]);
            Assert.Contains("Q1 review", Rows(screens[4]));
            Assert.DoesNotContain("Quarterly review", Rows(screens[4]));
            Assert.DoesNotContain("data.bin", Rows(screens[4]));
            Assert.Contains("label: 2 items", screens[5]);
            Assert.Contains("dialog: ThrashDialog", screens[6]);
            Assert.Contains("data.bin", screens[6].Substring(screens[6].IndexOf("ThrashDialog")));
        }

        [Fact]
        public void ChangeAccessGivesALinkAndInvitesAListedOrTypedPerson()
        {
            var output = Demo("tap Contract.pdf", "tap Change access", "tap Get shared link", "tap Tom Becker",
                "tap reader", "tap writer", "tap Send invite", "type Email or name ann@example.com", "tap Send invite", "screen");
            var screen = Last(output);
            Assert.DoesNotContain("button: Get shared link", screen);
            Assert.Contains("label: Tom Becker\n  label: tom.becker@example.com\n  label: writer", screen);
            Assert.Contains("label: ann@example.com\n  label: writer", screen);
        }

        [Fact]
        public void NewDocumentAndSpreadsheetJoinTheList()
        {
            var output = Demo("tap +", "tap New document", "type File name Plan", "tap New document",
                "tap +", "tap New spreadsheet", "type File name Costs", "tap New spreadsheet", "screen");
            var rows = Last(output).Split('\n').Where(l => l.StartsWith("  row: ")).ToArray();
            Assert.Contains(rows, r => r.StartsWith("  row: i_doc.png | gdrive_color.png | Plan |"));
            Assert.Contains(rows, r => r.StartsWith("  row: i_sheet.png | gdrive_color.png | Costs |"));
        }

        [Fact]
        public void GroupsAreCreatedFilledRenamedAndRemoved()
        {
            var output = phone.Run("tap Demo", "tap Close", "tap users.png", "tap +", "tap Create new group", "screen",
                "type Enter group name Trip", "tap Create new group", "tap Trip",
                "tap Add file", "tap Contract.pdf", "tap Close", "tap Add user", "tap Maria Lopez", "tap Close", "screen",
                "tap Contract.pdf", "tap Remove", "tap Maria Lopez", "tap Remove", "screen",
                "tap Rename", "type Trip Holiday", "tap Rename group", "screen", "tap Remove group", "tap Remove", "screen");
            var screens = output.Split("page: ").Skip(1).ToArray();
            Assert.Contains("dialog: FieldDialog", screens[0]);
            Assert.Contains("label: 1 documents", screens[1]);
            Assert.Contains("label: 1 users", screens[1]);
            Assert.Contains("Contract.pdf", screens[1]);
            Assert.Contains("label: 0 documents", screens[2]);
            Assert.Contains("label: 0 users", screens[2]);
            Assert.Contains("label: Holiday", screens[3]);
            Assert.Contains("page: MainPage", "page: " + screens[4]);
            Assert.DoesNotContain("Holiday", screens[4]);
            Assert.Contains("Website team", screens[4]);
        }

        [Fact]
        public void FamilySpaceOpensFromTheMenu()
        {
            var screen = Last(phone.Run("tap Demo", "tap Close", "tap menu.png", "tap Family Space", "screen"));
            Assert.Contains("page: GroupPage", screen);
            Assert.Contains("label: Family Space", screen);
        }

        [Fact]
        public void AChatShowsTheMessageSent()
        {
            var output = phone.Run("tap Demo", "tap Close", "tap messages.png", "screen", "tap Maria Lopez",
                "type Message Hi Maria", "tap Send", "screen");
            var screens = output.Split("page: ").Skip(1).ToArray();
            Assert.Contains("  row: maria.png | Maria Lopez | Could you look at the site plan today?", screens[0]);
            Assert.DoesNotContain("Alex Demo", screens[0]);
            Assert.Contains("label: Could you look at the site plan today?", screens[1]);
            Assert.Contains("label: Hi Maria", screens[1]);
        }

        [Fact]
        public void MenuShowsProfilesCacheTrashReportAndUsers()
        {
            var output = phone.Run("tap Demo", "tap Close", "tap menu.png", "screen", "tap Clear cache", "screen",
                "back", "tap alex.demo@example.com", "screen");
            output += phone.Run("tap Demo", "tap menu.png", "tap Share report", "tap Fix", "screen", "tap All public documents", "tap Remove public links",
                "tap menu.png", "tap Share report", "screen");
            var screens = output.Split("page: ").Skip(1).ToArray();
            Assert.Contains("label: Alex Demo\n  label: alex.demo@example.com", screens[0]);
            Assert.Contains("label: 1 item\n", screens[0]);
            Assert.Contains(screens[1].Split('\n'), l => l.StartsWith("  label: ") && l.EndsWith(" Kb"));
            Assert.Empty(Rows(screens[2]));
            Assert.Contains("page: PublicDocsPage", "page: " + screens[3]);
            Assert.Contains("Meeting notes", screens[3]);
            Assert.Contains("label: With public link: 0", screens[4]);
        }

        [Fact]
        public void UsersPageSortsOrdersAndShowsAPerson()
        {
            var output = phone.Run("tap Demo", "tap Close", "tap menu.png", "tap Users", "tap Sort", "tap Email", "tap Descending", "tap OK", "screen",
                "tap John Carter", "screen");
            var screens = output.Split("page: ").Skip(1).ToArray();
            var emails = screens[0].Split('\n').Where(l => l.StartsWith("  row: ")).Select(l => l.Split(" | ")[2]).ToArray();
            Assert.Equal(emails.OrderByDescending(e => e, StringComparer.Ordinal), emails);
            Assert.Contains("label: John Carter\n  label: john.carter@example.com\n  label: Documents: 3", screens[1].Substring(screens[1].IndexOf("dialog: UserInfoDialog")));
        }

        [Fact]
        public void LogoutAndAddingAccountsFromTheMenuAndTheAccountsDialog()
        {
            var output = phone.Run("tap Demo", "tap Close", "tap account.png", "screen", "tap Close",
                "tap menu.png", "tap Add account", "tap Google", "screen", "back", "tap menu.png", "tap exit.png", "screen");
            var screens = output.Split("page: ").Skip(1).ToArray();
            Assert.Contains("dialog: AccountsDialog", screens[0]);
            Assert.Contains("label: alex.demo@example.com", screens[0]);
            Assert.Contains("page: LoginPage", "page: " + screens[1]);
            Assert.Contains("page: StartPage", "page: " + screens[2]);
        }
    
        [Fact]
        public void AnAppLinkShowsItsAddressInAnAlert()
        {
            // The link comes from the phone's system, so the phone runs in this process to hand it on.
            System.Environment.SetEnvironmentVariable("XDG_DATA_HOME", phone.DataFolder);
            var host = new global::Phone.PhoneHost();
            host.Start();
            host.App.SendOnAppLinkRequestReceived(new Uri("goodocsorganizer://open/doc-notes"));
            Assert.Contains("alert: goodocsorganizer://open/doc-notes\n  goodocsorganizer://open/doc-notes\n  buttons: OK", host.Run("screen"));
        }
    }
}
