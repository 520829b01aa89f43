/*
 * Platform-side contract for setting a badge number to the given count.
 */
namespace GooDocsOrganizer.DependencyServices
{
    public interface INativeFunctions
    {
        void SetBadgeNumber(int num);
    }
}
