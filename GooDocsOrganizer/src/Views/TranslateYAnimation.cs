using System.Threading.Tasks;
using Xamarin.Forms;

namespace GooDocsOrganizer.Views
{
    /// <summary>
    /// Slides the view up from below its own height, and back down to hide it.
    /// </summary>
    public class TranslateYAnimation : IAnimation
    {
        public async Task showAnim(View view)
        {
            if (view == null)
                return;
            view.TranslationY = view.Height;
            await view.TranslateTo(0, 0, 250, Easing.CubicOut);
        }

        public async Task hideAnim(View view)
        {
            if (view == null)
                return;
            await view.TranslateTo(0, view.Height, 250, Easing.CubicIn);
        }
    }
}
