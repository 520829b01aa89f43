/*
 * Checks, in process and without servers, how the app turns a fixed Drive file listing into
 * DriveFile objects and what it derives from them: parents, roles, sharing, icons, filters,
 * sorting, the people list and the database round trip. Each test gets a fresh parse of the
 * listing. The filter, sort and profile settings are static and shared, so Dispose puts them back
 * after every test. Tests run one after another across the assembly, so no two tests change that
 * static state at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GooDocsOrganizer.Controllers;
using GooDocsOrganizer.Converters.DatabaseConverters;
using GooDocsOrganizer.Model;
using GooDocsOrganizer.Repositories;
using GooDocsOrganizer.Services;
using GooDocsOrganizer.Views.Dialogs;
using Xunit;

namespace GooDocsOrganizer.Tests
{
    /// <summary>
    /// The rules the file jobs rest on, over files as the Drive API lists them.
    /// </summary>
    public class RulesTests : IDisposable
    {
        /// <summary>
        /// The signed-in profile the files are parsed for. Its email decides ownership in the
        /// permissions, and its DBId becomes the files' ProfileId. It is static, so a test that
        /// changes its token must set it back.
        /// </summary>
        static readonly UserProfile Me = new UserProfile { UserInfo = new UserInfo { email = "me@example.com", name = "Me" }, Token = new AccessToken(), DBId = 3 };

        /// <summary>
        /// Holds five files. A folder whose parent is not in the listing, and a document inside it
        /// with owner, anyone and commenter permissions. A trashed spreadsheet owned by someone
        /// else, on which the profile is a writer. An archive whose parent is not listed, and an
        /// untyped file with no parents.
        /// </summary>
        const string Json = @"{""files"":[
            {""id"":""root1"",""name"":""Work"",""mimeType"":""application/vnd.google-apps.folder"",""parents"":[""0AROOT""],""ownedByMe"":true},
            {""id"":""d1"",""name"":""Plan"",""mimeType"":""application/vnd.google-apps.document"",""parents"":[""root1""],""ownedByMe"":true,
             ""modifiedTime"":""2024-03-01T10:00:00Z"",""viewedByMeTime"":""2024-01-01T10:00:00Z"",
             ""permissions"":[{""id"":""p1"",""type"":""user"",""role"":""owner"",""emailAddress"":""me@example.com""},
                              {""id"":""p2"",""type"":""anyone"",""role"":""reader""},
                              {""id"":""p3"",""type"":""user"",""role"":""commenter"",""emailAddress"":""ann@example.com"",""displayName"":""Ann""}]},
            {""id"":""s1"",""name"":""Costs"",""mimeType"":""application/vnd.google-apps.spreadsheet"",""ownedByMe"":false,""explicitlyTrashed"":true,
             ""modifiedTime"":""2024-02-01T10:00:00Z"",""owners"":[{""displayName"":""Ann"",""emailAddress"":""ann@example.com"",""photoLink"":""ann.png""}],
             ""permissions"":[{""id"":""p4"",""type"":""user"",""role"":""owner"",""emailAddress"":""ann@example.com""},
                              {""id"":""p5"",""type"":""user"",""role"":""writer"",""emailAddress"":""me@example.com""}]},
            {""id"":""z1"",""name"":""All.zip"",""mimeType"":""application/zip"",""parents"":[""elsewhere""],""ownedByMe"":false,""modifiedTime"":""2024-04-01T10:00:00Z""},
            {""id"":""u1"",""name"":""blob"",""mimeType"":""application/octet-stream"",""ownedByMe"":true,""modifiedTime"":""2023-04-01T10:00:00Z""}]}";

        readonly List<DriveFile> files = GoogleDriveService.ToDriveFiles(Json, Me);

        /// <summary>
        /// Restores these values so each test starts from them, whatever an earlier test changed.
        /// </summary>
        public void Dispose()
        {
            FilterController.currentOwnerFilter = "Anyone";
            foreach (var key in FilterController.typeCheck.Keys.ToList())
                FilterController.typeCheck[key] = true;
            SortDialog.sortType = SortType.MODIFIED_TIME;
            SortDialog.order = SortOrder.ASC;
            ProfilesRepository.profiles.Clear();
        }

        /// <summary>
        /// Single throws unless exactly one file has the id.
        /// </summary>
        DriveFile File(string id) => files.Single(f => f.Id == id);

        [Fact]
        public void FilesSitInTheirParentFolderOrTheAccountsFolder()
        {
            // A parent missing from the listing, or no parent at all, becomes the account's email,
            // which acts as the account's top folder.
            Assert.Equal("me@example.com", File("root1").Parent);
            Assert.Equal("root1", File("d1").Parent);
            Assert.Equal("me@example.com", File("z1").Parent);
            DriveFilesRepository.FilesList = files;
            Assert.Equal(new[] { "d1" }, DriveFilesRepository.GetFilesInFolder("root1").Select(f => f.Id));
            // Results keep the listing's order.
            Assert.Equal(new[] { "root1", "s1", "z1", "u1" }, DriveFilesRepository.GetFilesInFolder("me@example.com").Select(f => f.Id));
            // The third argument supplies already known files, so a parent found among them is
            // kept.
            Assert.Equal("z1", GoogleDriveService.ToDriveFiles(@"{""files"":[{""id"":""y"",""parents"":[""z1""]}]}", Me, files)[0].Parent);
        }

        [Fact]
        public void RoleSharingAndIconsFollowThePermissionsAndType()
        {
            // Owner comes from an owner permission with the profile's email, and writer from a
            // writer permission. The archive has no permissions and is not owned, so it falls to
            // read and cannot be edited.
            Assert.Equal(Role.OWNER, File("d1").Role);
            Assert.Equal(Role.WRITE, File("s1").Role);
            Assert.True(File("s1").CanEdit);
            Assert.Equal(Role.READ, File("z1").Role);
            Assert.False(File("z1").CanEdit);
            // The anyone permission makes the document public, and other people's permissions make
            // it shared.
            Assert.True(File("d1").isPublic);
            Assert.True(File("d1").IsShared);
            Assert.False(File("z1").IsShared);
            // Icons follow the MIME type; the octet-stream type gets the fallback icon.
            Assert.Equal(new[] { "folder.png", "i_doc.png", "i_sheet.png", "i_archive.png", "i_unknown.png" }, files.Select(f => f.MimeImage));
            Assert.Equal("i_sheet.png", new DriveFile { MimeType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" }.MimeImage);
            Assert.True(File("root1").IsFolder);
        }

        [Fact]
        public void FiltersKeepTheChosenOwnerAndTypesAndSort()
        {
            FilterController.currentOwnerFilter = "Not me";
            // The folder is absent from every Filter result in this test, so Filter drops it
            // whatever the owner setting.
            Assert.Equal(new[] { "s1", "z1" }, FilterController.Filter(files, new SearchParams()).Select(f => f.Id));

            FilterController.currentOwnerFilter = "Me";
            FilterController.typeCheck["doc"] = false;
            // Once the doc type is unchecked, only the untyped file is left of the owned files.
            Assert.Equal(new[] { "u1" }, FilterController.Filter(files, new SearchParams()).Select(f => f.Id));

            FilterController.currentOwnerFilter = "Anyone";
            FilterController.typeCheck["doc"] = true;
            SortDialog.order = SortOrder.DESC;
            // Descending by modified time gives the archive first as the newest, then the
            // document, the spreadsheet and the untyped file; the trashed spreadsheet is still
            // kept.
            Assert.Equal(new[] { "z1", "d1", "s1", "u1" }, FilterController.Filter(files, new SearchParams()).Select(f => f.Id));
        }

        [Fact]
        public void SortUsesTheChosenDateFallingBackToTheModifiedTime()
        {
            SortDialog.sortType = SortType.VIEW_DATE;
            // The document sorts by its view time, which is older than its modified time, and the
            // others fall back to modified time. The folder has neither and comes first, giving
            // folder, untyped file, document, spreadsheet, archive.
            Assert.Equal(new[] { "root1", "u1", "d1", "s1", "z1" }, SortDialog.Sort(files).Select(f => f.Id));
            SortDialog.sortType = SortType.TITLE;
            SortDialog.order = SortOrder.DESC;
            // The lowercase name sits between Costs and All.zip, so the title compare does not put
            // lowercase letters after capitals as an ordinal compare would.
            Assert.Equal(new[] { "Work", "Plan", "Costs", "blob", "All.zip" }, SortDialog.Sort(files).Select(f => f.Name));
        }

        [Fact]
        public void PeopleComeFromThePermissionsOfTheFiles()
        {
            ProfilesRepository.profiles.Add(Me);
            DriveFilesRepository.FilesList = files;
            // Builds the people list from the permissions of FilesList for the profiles in
            // ProfilesRepository.
            App.filesManager.GetUsers();

            // People appear in first-seen order, and the anyone permission, having no email, adds
            // nobody.
            Assert.Equal(new[] { "me@example.com", "ann@example.com" }, UsersRepository.UsersList.Select(u => u.Email));
            Assert.Equal(new[] { "d1", "s1" }, UsersRepository.GetUser("ann@example.com").AllDocs.Select(f => f.Id));
            // Of the two people, only the other one is returned; the profile's own entry is not.
            Assert.Equal(new[] { "ann@example.com" }, UsersRepository.GetUsersWithMyDocsAccess().Select(u => u.Email));
        }

        [Fact]
        public void TheCacheKeepsEveryFieldOfAFile()
        {
            var stored = DriveFileConverter.ToDriveFile(DriveFileConverter.ToDatabaseFile(File("s1")));
            // The time is compared after ToUniversalTime, so a stored local time still matches the
            // UTC value from the listing.
            Assert.Equal(("s1", "Costs", "me@example.com", true, false, new DateTime(2024, 2, 1, 10, 0, 0)),
                (stored.Id, stored.Name, stored.Parent, stored.ExplicitlyTrashed, stored.OwnedByMe, stored.ModifiedTime.ToUniversalTime()));
            // ProfileId comes from the profile's DBId.
            Assert.Equal(3, DriveFileConverter.ToDatabaseFile(File("s1")).ProfileId);
            Me.Token.DriveType = DriveType.MS;
            Assert.Equal((int)DriveType.MS, Me.ToDatabaseProfile().DriveType);
            // Set back because Me is static and Dispose does not reset it.
            Me.Token.DriveType = DriveType.GOOGLE;
        }
    }
}
