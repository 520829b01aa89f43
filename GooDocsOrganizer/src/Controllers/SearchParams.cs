namespace GooDocsOrganizer.Controllers
{
    /// <summary>
    /// What the search box holds; the owner and type filters come from FilterController.
    /// </summary>
    public class SearchParams
    {
        public string searchString;
    }
}
