using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;
using ClinSchd.Modules.Navigation.Data;

namespace ClinSchd.Modules.Navigation.ViewModels
{
    /// <inheritdoc cref="ClinSchd.Infrastructure.Models.BaseViewModel" />
    // ReSharper disable once RedundantExtendsListEntry
    public class ClinicGroupSortViewModel : ClinSchd.Infrastructure.Models.BaseViewModel
    {

        #region -- Properties --

#if DEBUG
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        #endif
        private ObservableCollection<ClinicSortItem> _clinics;

        /// <summary>
        /// Holds the list of clinics the user has chosen
        /// </summary>
        public ObservableCollection<ClinicSortItem> Clinics
        {
            get => _clinics;
            set
            {
                if (Equals(value, _clinics))
                    return;
                _clinics = value;
                NotifyPropertyChanged(nameof(Clinics));
            }
        }

        /// <summary>
        /// Represents the original list the user gave us
        /// </summary>
        public List<ClinicSortItem> OriginalClinics { get; set; }

        public Action<List<ClinicSortItem>> FinishedCallback { get; set; }

        #endregion

        /// <summary>
        /// Creates a new instance of <see cref="ClinicGroupSortViewModel"/>
        /// </summary>
        public ClinicGroupSortViewModel(List<ClinicSortItem> payload)
        {
            OriginalClinics = payload;
            Clinics = new ObservableCollection<ClinicSortItem>(payload);
        }

        public bool IsClosing { get; private set; }

        #region -- Commands --

        public ICommand CloseCommand => GetCommand("CloseCommand", e =>
        {
            IsClosing = true;
            FinishedCallback(null);
        });

        public ICommand SaveCommand => GetCommand("SaveCommand", e =>
        {
            IsClosing = true;
            FinishedCallback(Clinics.ToList());
        });

        public ICommand ResetCommand => GetCommand("ResetCommand", e => { Clinics = new ObservableCollection<ClinicSortItem>(OriginalClinics); });
        
        #endregion
    }
}
