/*
 * Sort keys and sort direction; ASC is 0 and DESC is 1.
 */
namespace GooDocsOrganizer.Views.Dialogs
{
    public enum SortType
    {
        VIEW_DATE, MY_CHANGES_DATE, MODIFIED_TIME, TITLE, PROFILE, TYPE
    }

    public enum SortOrder
    {  
        ASC,DESC
    }
}
