/*
 * Content view for a message: the second constructor makes the given Message the binding context
 * for the view's XAML bindings.
 */
using GooDocsOrganizer.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GooDocsOrganizer.Views.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ToMessageView : ContentView
    {
        /// <summary>
        /// Without a message, the binding context is inherited from the parent element.
        /// </summary>
        public ToMessageView()
        {
            InitializeComponent();
        }
        public ToMessageView(Message message)
        {
            InitializeComponent();
            BindingContext = message;
        }
    }
}
