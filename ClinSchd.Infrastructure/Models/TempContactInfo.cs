/*
 * Extends a patient's contact info with start and end dates and an active flag. Each setter raises
 * a change notice through the base NotifyPropertyChanged, and setting Start also announces
 * MinEndDate.
 */
using System;
using ClinSchd.Infrastructure.Interfaces;

namespace ClinSchd.Infrastructure.Models
{
    /// <summary>
    /// A patient's temporary address and phone, with the dates it applies between.
    /// </summary>
    public class TempContactInfo : ContactInfo
    {
        private DateTime? _start;
        private DateTime? _end;
        private bool _isActive;

        public TempContactInfo(IDataAccessService dataAccessService, string patientIEN)
            : base(dataAccessService, patientIEN)
        {
        }

        public DateTime? Start
        {
            get { return _start; }
            set
            {
                _start = value;
                NotifyPropertyChanged("Start");
                // MinEndDate has no setter and is read from Start, so its notice must come from
                // here. Without it, bindings would keep the old lower bound for the end date.
                NotifyPropertyChanged("MinEndDate");
            }
        }

        public DateTime? End
        {
            get { return _end; }
            set
            {
                // No check against Start is made here; MinEndDate only exposes that bound for the
                // view.
                _end = value;
                NotifyPropertyChanged("End");
            }
        }

        /// <summary>The end date cannot come before the start date.</summary>
        public DateTime? MinEndDate => Start;

        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                _isActive = value;
                NotifyPropertyChanged("IsActive");
            }
        }
    }
}
