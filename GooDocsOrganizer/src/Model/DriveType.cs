/*
 * Storage providers; their names are sent as text in stats, e.g. "GOOGLE".
 */
namespace GooDocsOrganizer.Model
{
    public enum DriveType
    {
        GOOGLE,
        MS
    }
}
