/*
 * A bar button: a square-cornered button plus an indicator whose color shows whether it is active.
 */
using Xamarin.Forms;

namespace GooDocsOrganizer.Views.Controls
{
    public partial class BarButton : ContentView
    {
        public Button button => btn;

        public BarButton()
        {
            InitializeComponent();
            
            // This must follow InitializeComponent, which creates btn.
            btn.CornerRadius = 0;
        }

        /// <summary>
        /// Mark button as active.
        /// </summary>
        public void Activate()
        {
            boxView.BackgroundColor = Color.Blue;
            btn.BackgroundColor = Color.White;
        }
        /// <summary>
        /// Mark button as inactive.
        /// </summary>
        public void Deactivate()
        {
            boxView.BackgroundColor = Color.White;
            // The button stays white in both states; only the indicator color differs.
            btn.BackgroundColor = Color.White;
        }
    }
}
