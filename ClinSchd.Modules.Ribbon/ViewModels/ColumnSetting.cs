/*
 * Holds one column's saved settings as bindable properties; each setter stores its value and
 * raises PropertyChanged under the property's name. Name is fixed at construction, and Choices is
 * untyped, so it holds whatever the caller supplies. Only FilterInfo carries a second
 * notification, the FilterChangedEvent that passes the column itself to listeners.
 */
using System;
using ClinSchd.Infrastructure.Interfaces;
using ClinSchd.Infrastructure.Models;

namespace ClinSchd.Modules.Ribbon.ViewModels
{
    /// <summary>
    /// One column of the request grid in the user preferences: its name, the choices its filter
    /// offers, the filter and the sort order. Setting FilterInfo raises FilterChangedEvent;
    /// SetFilterInfo changes the filter without it.
    /// </summary>
    public class ColumnSetting : BaseViewModel
    {
        private readonly IDataAccessService _dataAccessService;

        public event Action<ColumnSetting> FilterChangedEvent;

        /// <summary>
        /// The backing fields are written directly, so no PropertyChanged or FilterChangedEvent
        /// fires for the initial values.
        /// </summary>
        public ColumnSetting(IDataAccessService dataAccessService, string name, object choices, bool isFiltered, string filterInfo, bool isServiceList, string sortOrder)
        {
            _dataAccessService = dataAccessService;
            Name = name;
            _choices = choices;
            _isFiltered = isFiltered;
            _filterInfo = filterInfo;
            _isServiceList = isServiceList;
            _sortOrder = sortOrder;
        }

        public string Name { get; private set; }

        private object _choices;
        public object Choices
        {
            get { return _choices; }
            set { _choices = value; NotifyPropertyChanged("Choices"); }
        }

        private bool _isFiltered;
        public bool IsFiltered
        {
            get { return _isFiltered; }
            set { _isFiltered = value; NotifyPropertyChanged("IsFiltered"); }
        }

        private string _filterInfo;
        public string FilterInfo
        {
            get { return _filterInfo; }
            set
            {
                SetFilterInfo(value);
                // Raised after PropertyChanged, even when the value has not changed; with no
                // subscribers, nothing happens.
                FilterChangedEvent?.Invoke(this);
            }
        }

        public void SetFilterInfo(string filterInfo)
        {
            _filterInfo = filterInfo;
            NotifyPropertyChanged("FilterInfo");
        }

        private bool _isServiceList;
        public bool IsServiceList
        {
            get { return _isServiceList; }
            set { _isServiceList = value; NotifyPropertyChanged("IsServiceList"); }
        }

        private string _sortOrder;
        public string SortOrder
        {
            get { return _sortOrder; }
            set { _sortOrder = value; NotifyPropertyChanged("SortOrder"); }
        }
    }
}
