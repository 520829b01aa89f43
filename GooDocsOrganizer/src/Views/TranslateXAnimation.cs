using System.Threading.Tasks;
using Xamarin.Forms;

namespace GooDocsOrganizer.Views
{
    /// <summary>
    /// Slides the view in from the left edge, and back out to the left to hide it.
    /// </summary>
    public class TranslateXAnimation : IAnimation
    {
        public async Task showAnim(View view)
        {
            if (view == null)
                return;
            view.TranslationX = -view.Width;
            await view.TranslateTo(0, 0, 250, Easing.CubicOut);
        }

        public async Task hideAnim(View view)
        {
            if (view == null)
                return;
            await view.TranslateTo(-view.Width, 0, 250, Easing.CubicIn);
        }
    }
}
