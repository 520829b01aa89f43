/*
 * Shows a ReportViewModel's document statistics as bars whose widths are each count's share of the
 * total, sized 100 ms after construction.
 */
using System;
using System.Threading.Tasks;
using GooDocsOrganizer.ViewModel;
using Xamarin.Forms;

namespace GooDocsOrganizer.Views.Dialogs
{
    public partial class ReportDialog : BaseDialog
    {
        public ReportViewModel vm = new ReportViewModel();
        public ReportDialog()
        {
            animation = new TranslateYAnimation();
            InitializeComponent();

            DialogView = Dialog;
            BindingContext = vm;
            Delay();
        }

        /// <summary>
        /// Waits before reading OwnBar.Width so the bars have been laid out, because before layout
        /// a Xamarin.Forms element's Width is not its drawn size.
        /// </summary>
        public async void Delay()
        {
            await Task.Delay(100);
            SetupBars();
        }

        public void SetupBars()
        {
            var barWidth = OwnBar.Width;
            // With no documents every bar is empty, rather than divided by zero.
            double docsCount = Math.Max(vm.DocsCount, 1);
            // Start alignment lets the requested width show instead of the bar filling its row.
            OwnBar.HorizontalOptions = LayoutOptions.Start;
            // For example, a 300-wide bar with 10 documents, 4 of them owned, gets 300 * 0.4 =
            // 120; docsCount is a double, so the division is not truncated.
            OwnBar.WidthRequest = barWidth * (vm.OwnDocs / docsCount);
            PrivateBar.WidthRequest = barWidth * (vm.PrivateCount / docsCount);
            SharedBar.WidthRequest = barWidth * (vm.SharedCount / docsCount);
            PublicLinksBar.WidthRequest = barWidth * (vm.HasPublicLink / docsCount);
            MeSharedBar.WidthRequest = barWidth * (vm.SharedToMeDocs / docsCount);
            EditBar.WidthRequest = barWidth * (vm.WriteCount / docsCount);
            CommentBar.WidthRequest = barWidth * (vm.CommentCount / docsCount);
            ViewBar.WidthRequest = barWidth * (vm.ReadCount / docsCount);
            App.appSettings.ReportShowed = true;
        }
        public void ShowUsers_Click(object s, EventArgs e)
        {
            App.navigation.PushAsync(new Views.Pages.UsersPage());
        }

        public void Fix_Clicked(object s, EventArgs e)
        {
            Close();
            App.appStats.Send("fix", "");
            App.navigation.PushAsync(new Views.Pages.PublicDocsPage());
        }
    }
}
