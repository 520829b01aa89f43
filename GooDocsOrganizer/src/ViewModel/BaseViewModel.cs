/*
 * Base for view models. It raises PropertyChanged for bindings and registers each new instance
 * with ViewModelsHolder, so the newest one of each type can be found.
 */
using System.ComponentModel;

namespace GooDocsOrganizer.ViewModel
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public BaseViewModel()
        {
            ViewModelsHolder.Register(this);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
