// Stand-in for Sharpnado.Shadows: a ContentView that holds its shades (nothing renders here).
using System.Collections.Generic;
using Xamarin.Forms;

namespace Sharpnado.Shades
{
    public class Shade : BindableObject
    {
        public double BlurRadius { get; set; }
        public double Opacity { get; set; }
        public Point Offset { get; set; }
    }

    public class ImmutableShades : List<Shade>
    {
    }

    public class Shadows : ContentView
    {
        public double CornerRadius { get; set; }
        public IEnumerable<Shade> Shades { get; set; }
    }
}
