/*
 * Base for sliding dialog overlays. A subclass sets DialogView after InitializeComponent. On the
 * first layout with a real height, the base attaches the swipe recognizer and plays the show
 * animation. Closing plays the hide animation, then removes the dialog from its parent Grid.
 */
using Xamarin.Forms;

namespace GooDocsOrganizer.Views.Dialogs
{
    public class BaseDialog : ContentView
    {
        /// <summary>
        /// Must be assigned by subclasses; while it is null the dialog is never animated in.
        /// </summary>
        protected View DialogView;
        protected IAnimation animation = new TranslateYAnimation();
        protected SwipeGestureRecognizer swipeGesture = new SwipeGestureRecognizer() { Direction = SwipeDirection.Down };
        /// <summary>
        /// Guards the one-time setup in OnSizeAllocated.
        /// </summary>
        bool shown;

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Waits for a real height, since the slide-in animation needs the laid-out size, and
            // runs once, so a later layout neither adds the recognizer again nor replays it.
            if (DialogView != null && (DialogView.Height > 0) && !shown)
            {
                shown = true;
                if (swipeGesture != null)
                {
                    swipeGesture.Swiped += SwipeGesture_Swiped;
                    DialogView.GestureRecognizers.Add(swipeGesture);
                }
                
                animation.showAnim(DialogView);
            }
        }

        /// <summary>
        /// A swipe down, left or right closes the dialog; a swipe up is ignored.
        /// </summary>
        protected void SwipeGesture_Swiped(object sender, SwipedEventArgs e)
        {
            if (e.Direction == SwipeDirection.Down || e.Direction == SwipeDirection.Left || e.Direction == SwipeDirection.Right)
            {
                Close();
            }
        }

        /// <summary>
        /// Removal waits for the hide animation, so the slide-out is visible. The dialog is
        /// expected to sit directly in a Grid.
        /// </summary>
        public async void Close()
        {
            await animation.hideAnim(DialogView);
            (this.Parent as Grid).Children.Remove(this);
        }
        /// <summary>
        /// The button handlers are virtual so a subclass can check input before closing, as
        /// FieldDialog does.
        /// </summary>
        protected virtual void CancelButton_Clicked(object sender, System.EventArgs e)
        {
            Close();
        }
        protected virtual void OkButton_Clicked(object sender, System.EventArgs e)
        {
            Close();
        }
        protected virtual void BackButton_Clicked(object sender, System.EventArgs e)
        {
            Close();
        }
    }
}
