/*
 * Holds a contact's first name, last name and email address for a form. Each setter returns early
 * when the value is unchanged and otherwise raises a change notification. The name setters also
 * raise one for FormattedName so bound views recompute it. Both commands report to the owner
 * through FinishedCallback, passing true for save and false for close.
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
            get { return _lastName; }
            set
            {
                if (value == _lastName) return;

                _lastName = value;
                OnPropertyChanged("LastName");
                // FormattedName has no field of its own, so this notification is the only thing
                // that tells bindings to read it again.
                OnPropertyChanged("FormattedName");
            }
        }

        private string _firstName;
        public string FirstName
        {
            get { return _firstName; }
            set
            {
                if (value == _firstName) return;

                _firstName = value;
                OnPropertyChanged("FirstName");
                OnPropertyChanged("FormattedName");
            }
        }

        public string FormattedName
        {
            get
            {
                // The comma is added only when both names are non-empty, so "Smith" and "Ann" give
                // "Smith, Ann", while "Ann" alone gives "Ann".
                return LastName?.Trim() + (!(string.IsNullOrEmpty(FirstName) || string.IsNullOrEmpty(LastName)) ? ", " : string.Empty) + FirstName?.Trim();
            }
        }

        private string _emailAddress;
        public string EmailAddress
        {
            get { return _emailAddress; }
            set
            {
                if (value == _emailAddress) return;

                _emailAddress = value;
                OnPropertyChanged("EmailAddress");
            }
        }

        /// <summary>
        /// This must be assigned before either command runs, because both commands invoke it
        /// directly.
        /// </summary>
        public Action<bool> FinishedCallback { get; set; }

        public ICommand CloseCommand
        {
            get
            {
                // Each read of the property builds a new DelegateCommand.
                return new DelegateCommand(obj =>
                {
                    FinishedCallback(false);
                }, null);
            }
        }

        public ICommand SaveCommand
        {
            get
            {
                return new DelegateCommand(obj =>
                {
                    FinishedCallback(true);
                }, null);
            }
        }
    }
}
