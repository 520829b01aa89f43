using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace GooDocsOrganizer.Model
{
    /// <summary>
    /// A file of a drive as the Drive API's files list gives it (the JSON names match the
    /// properties), with the account it came from.
    /// </summary>
    public class DriveFile : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public string Id { get; set; }
        public string Name { get; set; }
        public string MimeType { get; set; }
        public List<string> Parents { get; set; }
        public bool OwnedByMe { get; set; }
        public bool ExplicitlyTrashed { get; set; }
        public DateTime CreatedTime { get; set; }
        public DateTime ModifiedTime { get; set; }
        public DateTime ViewedByMeTime { get; set; }
        public DateTime ModifiedByMeTime { get; set; }
        public List<User> Owners { get; set; } = new List<User>();
        public List<Permission> Permissions { get; set; } = new List<Permission>();

        /// <summary>
        /// The parent's id; files whose parent is not among the account's files sit in the
        /// account's folder, whose id is the account's email.
        /// </summary>
        public string Parent { get; set; }
        public bool IsProfileFolder { get; set; }
        public UserProfile UserProfile { get; set; }
        public int DBId { get; set; }

        string mimeImage;
        /// <summary>
        /// Icon of the file's type; a profile folder sets its picture instead.
        /// </summary>
        public string MimeImage
        {
            get
            {
                if (mimeImage != null)
                    return mimeImage;
                var mime = MimeType ?? "";
                if (IsFolder) return "folder.png";
                if (mime.Contains("spreadsheet") || mime.Contains("excel")) return "i_sheet.png";
                if (mime.Contains("presentation") || mime.Contains("powerpoint")) return "i_ppt.png";
                if (mime.Contains("document") || mime.Contains("msword")) return "i_doc.png";
                if (mime.ToLower().Contains("video")) return "i_video.png";
                if (mime.ToLower().Contains("image") || mime.ToLower().Contains("photo")) return "i_photo.png";
                if (mime.ToLower().Contains("audio")) return "i_audio.png";
                if (mime.ToLower().Contains("pdf")) return "i_pdf.png";
                if (isArchive(mime)) return "i_archive.png";
                return "i_unknown.png";
            }
            set { mimeImage = value; }
        }

        public bool IsFolder => MimeType == "folder" || MimeType == Model.MimeType.Folder;

        public bool isArchive(string mime)
        {
            return mime.Contains("zip") || mime.Contains("rar") || mime.Contains("7z") || mime.Contains("tar") || mime.Contains("compressed");
        }

        /// <summary>
        /// Role of the signed-in account: owner, else the role its permission gives, else read.
        /// </summary>
        public Role Role
        {
            get
            {
                if (OwnedByMe)
                    return Role.OWNER;
                var mine = Permissions?.FirstOrDefault(p => UserProfile != null && p.EmailAddress == UserProfile.Email);
                switch (mine?.Role)
                {
                    case "owner": return Role.OWNER;
                    case "writer": return Role.WRITE;
                    case "commenter": return Role.COMMENT;
                    default: return Role.READ;
                }
            }
        }

        public bool CanEdit => Role == Role.OWNER || Role == Role.WRITE;

        public int SharedCount => Permissions?.Count ?? 0;

        public bool IsShared => SharedCount > 1;

        public bool isPublic => hasPublicLink();

        public bool hasPublicLink()
        {
            return Permissions != null && Permissions.Any(p => p.Type == "anyone");
        }

        public DriveType DriveType => UserProfile?.Token?.DriveType ?? DriveType.GOOGLE;

        public string DriveImageColor => UserProfile?.Token?.DriveImage ?? "gdrive_color.png";

        public Services.BaseDriveService driveService => UserProfile.Token.service;

        public DateTime PresentedTime => new ViewModel.DriveFileViewModel(this).PresentedTime;

        public void UpdateModel()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Name"));
        }
    }
}
