/*
 * Hosts the history list and binds it to a HistoryViewModel that is created with the view and held
 * in vm.
 */
using GooDocsOrganizer.Model;
using GooDocsOrganizer.Repositories;
using GooDocsOrganizer.Services;
using GooDocsOrganizer.ViewModel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GooDocsOrganizer.Views.ListPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HistoryListPage : ContentView
    {
        private HistoryViewModel vm = new HistoryViewModel();
        public HistoryListPage()
        {
            InitializeComponent();
            // Only HistoryList gets the view model as its binding context; the rest of the view
            // keeps its own.
            HistoryList.BindingContext = vm;
        }

        private void Filters_Clicked(object s, EventArgs e)
        {
        }
    }
}
