/*
 * Google Drive's own MIME type strings. Each one is the shared "application/vnd.google-apps."
 * prefix plus a kind, e.g. Folder is "application/vnd.google-apps.folder". Because they are const,
 * the values are copied into calling code at compile time, so a change here needs the callers
 * rebuilt.
 */
namespace GooDocsOrganizer.Model
{
    public static class MimeType
    {
        // Constants
        const string MimeLink = "application/vnd.google-apps.";
        public const string Audio = MimeLink + "audio";
        public const string Document = MimeLink + "document";
        public const string DriveSdk = MimeLink + "drive-sdk";
        public const string Drawing = MimeLink + "drawing";
        public const string File = MimeLink + "file";
        public const string Folder = MimeLink + "folder";
        public const string Form = MimeLink + "form";
        public const string FusionTable = MimeLink + "fusiontable";
        public const string Map = MimeLink + "map";
        public const string Photo = MimeLink + "photo";
        public const string Presentation = MimeLink + "presentation";
        public const string Script = MimeLink + "script";
        public const string ShortCut = MimeLink + "shortcut";
        public const string Site = MimeLink + "site";
        public const string SpreadSheet = MimeLink + "spreadsheet";
        public const string Unknown = MimeLink + "unknown";
        public const string Video = MimeLink + "video";
    }
}
