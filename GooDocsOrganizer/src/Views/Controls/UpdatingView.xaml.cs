/*
 * Spinning loading indicator: the constructor starts an endless main-thread loop that awaits one
 * full rotation of the image, then resets it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;

namespace GooDocsOrganizer.Views.Controls
{
    public partial class UpdatingView : StackLayout
    {
        public UpdatingView()
        {        
            InitializeComponent();

        Device.BeginInvokeOnMainThread(async() =>{
                while (true)
                {
                    await Animate();
                }
            });
        }

        public async Task Animate()
        {
            await loadingImg.RotateTo(360, 1000);
            // Resetting to 0 lets the next RotateTo(360) turn the image fully again; otherwise it
            // would already sit at 360 and not move.
            loadingImg.Rotation = 0;
        }
    }
}
