/*
 * Base for view models that tell WPF bindings about changes by raising PropertyChanged with a
 * property's name.
 */
using System.ComponentModel;

namespace BELBERIA.Presentation.Infrastructure.MVVM
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null and nothing is raised.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
