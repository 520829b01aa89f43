/*
 * Shows a single-entry text prompt with a caption, placeholder and initial value. Confirming with
 * non-empty text closes the dialog and passes the text to the OnOk callback.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GooDocsOrganizer.Views.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FieldDialog : BaseDialog
    {
        /// <summary>
        /// Optional callback. It receives the entry text after OK is pressed.
        /// </summary>
        public Action<string> OnOk;

        #region ctors
        public FieldDialog(string caption, string placeholder, string entryValue)
        {
            animation = new TranslateYAnimation();
            InitializeComponent();
            DialogView = Dialog;

            Caption.Text = caption;
            entry.Text = entryValue;
            entry.Placeholder = placeholder;
            // The OK button label reuses the caption text.
            ButtonLabel.Text = caption;
        }
        #endregion

        protected override void OkButton_Clicked(object sender, EventArgs e)
        {
            // Empty or null text leaves the dialog open and skips the callback.
            if(String.IsNullOrEmpty(entry.Text))
            {
                return;
            }

            // Close is async void, so OnOk runs while the hide animation is still playing.
            base.OkButton_Clicked(sender, e);
            if(OnOk != null)
            {
                OnOk(entry.Text);
            }
        }
    }
}
