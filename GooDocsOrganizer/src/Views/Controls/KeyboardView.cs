/*
 * Grid subclass whose empty constructor adds nothing beyond the base Grid layout.
 */
using Xamarin.Forms;

namespace GooDocsOrganizer.Views.Controls
{
    public class KeyboardView : Grid
    {
        public KeyboardView()
        {
        }
    }
}
