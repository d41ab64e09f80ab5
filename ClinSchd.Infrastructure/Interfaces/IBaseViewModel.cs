/*
 * Two view-model contracts built on INotifyPropertyChanged: one carries a title and a parent
 * object, and the generic one carries a typed model and lets callers raise a change notice by
 * property name.
 */
using System.ComponentModel;

namespace ClinSchd.Infrastructure.Interfaces
{
    /// <summary>
    /// Interface for BaseViewModel
    /// </summary>
    public interface IBaseViewModel : INotifyPropertyChanged
    {
        string Title
        {
            get;
            set;
        }
        object Parent
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Interface for BaseViewModel
    /// </summary>
    public interface IBaseViewModel<TModel> : INotifyPropertyChanged
    {
        TModel Model
        {
            get;
            set;
        }
        void NotifyPropertyChanged(string propertyName);
    }
}
