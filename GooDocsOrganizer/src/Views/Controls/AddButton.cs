/*
 * A fixed-size round "+" button whose presses are forwarded as the parameterless Click event.
 */
using System;
using Xamarin.Forms;

namespace GooDocsOrganizer.Views.Controls
{
    /// <summary>
    /// Round "+" button floating over a list; Click is raised on every press.
    /// </summary>
    public class AddButton : ContentView
    {
        public event Action Click;

        public AddButton()
        {
            // CornerRadius 28 is half of the 56 width and height, which makes the button a circle.
            var button = new Button
            {
                Text = "+",
                FontSize = 28,
                TextColor = Color.White,
                BackgroundColor = Color.FromHex("#4F8EF5"),
                CornerRadius = 28,
                WidthRequest = 56,
                HeightRequest = 56
            };
            // With no subscriber, a press does nothing.
            button.Clicked += (s, e) => Click?.Invoke();
            Margin = new Thickness(0, 0, 16, 16);
            Content = button;
        }
    }
}
