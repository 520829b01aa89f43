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
            // Not awaited; the 100 ms wait lets layout give OwnBar a real width before it is read.
            Delay();
        }

        public async void Delay()
        {
            await Task.Delay(100);
            SetupBars();
        }

        public void SetupBars()
        {
            // Each bar is the full OwnBar width times its share of DocsCount: with width 300 and
            // 12 of 40 documents private, PrivateBar is 90 wide.
            var barWidth = OwnBar.Width;
            // Start alignment makes OwnBar take its narrower WidthRequest instead of filling the
            // row.
            OwnBar.HorizontalOptions = LayoutOptions.Start;
            OwnBar.WidthRequest = barWidth * ((double)vm.OwnDocs / (double)vm.DocsCount);
            PrivateBar.WidthRequest = barWidth * ((double)vm.PrivateCount / (double)vm.DocsCount);
            SharedBar.WidthRequest = barWidth * ((double)vm.SharedCount / (double)vm.DocsCount);
            PublicLinksBar.WidthRequest = barWidth * ((double)vm.HasPublicLink / (double)vm.DocsCount);
            MeSharedBar.WidthRequest = barWidth * ((double)vm.SharedToMeDocs / (double)vm.DocsCount);
            EditBar.WidthRequest = barWidth * ((double)vm.WriteCount / (double)vm.DocsCount);
            CommentBar.WidthRequest = barWidth * ((double)vm.CommentCount / (double)vm.DocsCount);
            ViewBar.WidthRequest = barWidth * ((double)vm.ReadCount / (double)vm.DocsCount);
            // The flag is set only once the bars have been sized.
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
