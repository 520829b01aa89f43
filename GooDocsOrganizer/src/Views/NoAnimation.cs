/*
 * An IAnimation whose show and hide do nothing and return completed tasks, so callers that await
 * them go on at once.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace GooDocsOrganizer.Views
{
    /// <summary>
    /// Shows and hides at once.
    /// </summary>
    public class NoAnimation : IAnimation
    {
        public Task showAnim(View view)
        {
            return Task.CompletedTask;
        }

        public Task hideAnim(View view)
        {
            return Task.CompletedTask;
        }
    }
}
