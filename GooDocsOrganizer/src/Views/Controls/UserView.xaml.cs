/*
 * Reusable Xamarin.Forms view whose ProfileName string is stored as a bindable property, so XAML
 * bindings can supply it.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GooDocsOrganizer.Views.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserView : ContentView
    {
        public string ProfileName
        {
            // Reads and writes go through the bindable property store, so values set by bindings
            // appear here too.
            get { return (string)GetValue(ProfileNameProperty); }
            set { SetValue(ProfileNameProperty, value); }
        }

        /// <summary>
        /// OneWay mode lets values flow only from the binding source into the view; unset, it reads
        /// as an empty string.
        /// </summary>
        public static readonly BindableProperty ProfileNameProperty =
                   BindableProperty.Create("ProfileName",
                                            typeof(string),
                                            typeof(UserView),
                                            string.Empty,
                                            BindingMode.OneWay);

        public UserView()
        {
            InitializeComponent();
        }
    }
}
