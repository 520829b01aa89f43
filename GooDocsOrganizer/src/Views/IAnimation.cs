/*
 * Awaitable show and hide animations applied to a given Xamarin.Forms view.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace GooDocsOrganizer.Views
{
    public interface IAnimation
    {
        Task showAnim(View view);
        Task hideAnim(View view);
    }
}
