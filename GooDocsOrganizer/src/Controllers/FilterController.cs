/*
 * Narrows the loaded Drive files by owner and by type category, then sorts them with
 * SortDialog.Sort. The choices live in the static fields currentOwnerFilter and typeCheck, so
 * every instance and the static Filter overload see the same settings. Other code sets these
 * fields before filtering. Both Filter methods apply the steps in the same order: owner, then
 * type, then sort.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GooDocsOrganizer.Model;
using GooDocsOrganizer.Repositories;
using Xamarin.Essentials;

namespace GooDocsOrganizer.Controllers
{
    public class FilterController
    {
        /// <summary>
        /// The recognised values are "Me" and "Not me". Any other string, including the default,
        /// lets all files through. Comparisons are exact and case-sensitive.
        /// </summary>
        public static string currentOwnerFilter = "Anyone";

        /// <summary>
        /// FilterByDocType reads these keys by name, so removing or renaming one makes that lookup
        /// throw KeyNotFoundException.
        /// </summary>
        public static Dictionary<string, bool> typeCheck = new Dictionary<string, bool>()
            { { "doc", true },
            { "sheet", true },
            { "ppt", true },
            { "audio", true },
            { "video", true },
            { "photo" , true },
            { "pdf", true },
            { "archive", true },
            { "other", true }
        };

        /// <summary>
        /// True only when every category is enabled; a single false value returns false.
        /// </summary>
        public static bool IsAllChecked
        {
            get
            {
                foreach (var pair in typeCheck)
                    if (!pair.Value)
                        return false;

                return true;
            }
        }

        public List<DriveFile> FilterByOwner(List<DriveFile> list)
        {
            var filteredList = new List<DriveFile>();

            // Keeps the input order and leaves the input list unchanged.
            foreach (var file in list)
            {
                if (currentOwnerFilter == "Me")
                {
                    if (file.OwnedByMe)
                        filteredList.Add(file);
                }
                else if (currentOwnerFilter == "Not me")
                {
                    if (!file.OwnedByMe)
                        filteredList.Add(file);
                }
                else
                {
                    filteredList.Add(file);
                }
            }
          
            return filteredList;
        }
        /// <summary>
        /// A file is added once, under the first enabled category it matches. The first three
        /// tests are case-sensitive and the next four lower-case first. For example,
        /// "application/vnd.google-apps.document" matches only "document". A null MimeType throws.
        /// </summary>
        public List<DriveFile> FilterByDocType(List<DriveFile> list)
        {
            var filteredList = new List<DriveFile>();


            foreach (var file in list)
            {
                // A disabled category does not stop the chain. With video off, "video/mp4" goes on
                // to the image, audio, pdf, archive and other tests, and is dropped unless one of
                // those accepts it. Files that pass none of the tests are left out.
                if (file.MimeType.Contains("document") && typeCheck["doc"])
                    filteredList.Add(file);
                else if (file.MimeType.Contains("spreadsheet") && typeCheck["sheet"])
                    filteredList.Add(file);
                else if (file.MimeType.Contains("presentation") && typeCheck["ppt"])
                    filteredList.Add(file);
                else if (file.MimeType.ToLower().Contains("video") && typeCheck["video"])
                    filteredList.Add(file);
                else if (file.MimeType.ToLower().Contains("image") && typeCheck["photo"])
                    filteredList.Add(file);
                else if (file.MimeType.ToLower().Contains("audio") && typeCheck["audio"])
                    filteredList.Add(file);
                else if (file.MimeType.ToLower().Contains("pdf") && typeCheck["pdf"])
                    filteredList.Add(file);
                else if (file.isArchive(file.MimeType) && typeCheck["archive"])
                    filteredList.Add(file);
                else if (file.MimeImage.Contains("i_unknown") && typeCheck["other"])
                    filteredList.Add(file);
            }

            return filteredList;
        }

        public List<DriveFile> Filter()
        {
            // Reads the shared repository list, so LoadData must have set it before this is
            // called; a null list throws in FilterByOwner.
            List<DriveFile> list = DriveFilesRepository.FilesList;

            list = FilterByOwner(list);
            list = FilterByDocType(list);
            list = Views.Dialogs.SortDialog.Sort(list);

            return list;
        }

        /// <summary>
        /// The same owner, type and sort steps over the given list, e.g. the search results.
        /// </summary>
        public static List<DriveFile> Filter(List<DriveFile> list, SearchParams searchParams)
        {
            FilterController filterController = new FilterController();

            list = filterController.FilterByOwner(list);
            list = filterController.FilterByDocType(list);
            list = Views.Dialogs.SortDialog.Sort(list);

            return list;
        }

    }
}
