using System.ComponentModel;

namespace ClinSchd.Modules.PatientAppt.Group
{
    /// <summary>
    /// The appointment dialog as its presentation model sees it.
    /// </summary>
    public interface IGroupView
    {
        object DataContext { get; set; }
        bool ConfirmUser(string message, string caption);
        void AlertUser(string message, string caption);
        void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e);
    }
}
