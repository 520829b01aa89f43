/*
 * Shows the history list and opens a filter dialog for it over the main layout.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GooDocsOrganizer.Views.Dialogs;
using GooDocsOrganizer.ViewModel;

namespace GooDocsOrganizer.Views.Lists
{
    public partial class HistoryListView : BaseListView
    {
        public HistoryListView()
        {
            InitializeComponent();
        }

        protected override void Filters_Clicked(object sender, EventArgs e)
        {
            // The dialog gets this view's binding context as a HistoryViewModel, so its filters
            // act on that model.
            ActivitiesFilterDialog dialog = new ActivitiesFilterDialog(BindingContext as HistoryViewModel);
            App.MainLayout.Children.Add(dialog);
        }
    }
}
