/*
 * Holds a contact's names and email for a dialog and raises change notifications so bindings
 * refresh. It reports the dialog's outcome through a callback: the close command passes false and
 * the save command passes true.
 */
using System;
using System.Windows.Input;
using BELBERIA.Presentation.Infrastructure.MVVM;

namespace BELBERIA.Presentation.VideoVisit.ViewModels
{
    public class PersonContactViewModel : ViewModelBase
    {
        private string _lastName;
        public string LastName
        {
            get => _lastName;
            set
            {
                if (value == _lastName) return;
                
                _lastName = value;
                OnPropertyChanged(nameof(LastName));
                // FormattedName has no setter of its own, so each name setter announces it as
                // well.
                OnPropertyChanged(nameof(FormattedName));
            }
        }
        private string _firstName;
        public string FirstName
        {
            get => _firstName;
            set
            {
                if (value == _firstName) return;

                _firstName = value;
                OnPropertyChanged(nameof(FirstName));
                OnPropertyChanged(nameof(FormattedName));
            }
        }

        /// <summary>
        /// The comma appears only when both names are non-empty; e.g. last " Smith " and first
        /// "Ann" give "Smith, Ann", while a missing first name gives just "Smith".
        /// </summary>
        public string FormattedName => LastName?.Trim() + (string.IsNullOrEmpty(FirstName) || string.IsNullOrEmpty(LastName) ? string.Empty : ", ") + FirstName?.Trim();

        private string _emailAddress;
        public string EmailAddress
        {
            get => _emailAddress;
            set
            {
                if (value == _emailAddress) return;
                
                _emailAddress = value;
                OnPropertyChanged(nameof(EmailAddress));
            }
        }

        /// <summary>
        /// Must be assigned before either command runs, since both invoke it directly.
        /// </summary>
        public Action<bool> FinishedCallback { get; set; }

        public ICommand CloseCommand => new DelegateCommand(obj =>
        {
            FinishedCallback.Invoke(false);
        }, null);

        public ICommand SaveCommand => new DelegateCommand(obj =>
        {
            FinishedCallback.Invoke(true);
        }, null);
    }
}
