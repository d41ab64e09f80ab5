using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Controls;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Interfaces;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.Navigation.Controllers;
using Microsoft.Practices.Composite.Events;

namespace ClinSchd.Modules.Navigation.Group
{
    /// <summary>
    /// The navigator's model: looks up clinics, providers and clinic groups as the user types, and
    /// tells the scheduler which day, provider or group to show.
    /// </summary>
    public class GroupPresentationModel : IGroupPresentationModel, INotifyPropertyChanged
    {
        private readonly IDataAccessService _dataAccessService;
        private readonly IEventAggregator _eventAggregator;
        private IList<SchdResource> _resources = new List<SchdResource>();
        private IList<Provider> _providers = new List<Provider>();
        private IList<SchdResourceGroup> _resourceGroups = new List<SchdResourceGroup>();
        private DateTime? _selectedDate = DateTime.Today;
        private Provider _provider;

        /// <summary>
        /// Setting View.Model makes this object the view's DataContext, so the view's bindings
        /// read this model.
        /// </summary>
        public GroupPresentationModel(IGroupView view, IDataAccessService dataAccessService, IEventAggregator eventAggregator)
        {
            _dataAccessService = dataAccessService;
            _eventAggregator = eventAggregator;
            View = view;
            View.Model = this;
        }

        #region Properties

        public IGroupView View { get; }

        public INavigationController Controller { get; set; }

        /// <summary>The clinics found for the text typed in the clinic box.</summary>
        public IList<SchdResource> Resources
        {
            get => _resources;
            set
            {
                _resources = value;
                OnPropertyChanged("Resources");
            }
        }

        /// <summary>The providers found for the text typed in the provider box.</summary>
        public IList<Provider> Providers
        {
            get => _providers;
            set
            {
                _providers = value;
                OnPropertyChanged("Providers");
            }
        }

        /// <summary>The clinic groups whose name starts with the text typed in the group box.</summary>
        public IList<SchdResourceGroup> ResourceGroups
        {
            get => _resourceGroups;
            set
            {
                _resourceGroups = value;
                OnPropertyChanged("ResourceGroups");
            }
        }

        /// <summary>The calendar's date.</summary>
        public DateTime? SelectedDate
        {
            get => _selectedDate;
            set
            {
                if (value == _selectedDate) return;
                _selectedDate = value;
                OnPropertyChanged("SelectedDate");
            }
        }

        /// <summary>The provider chosen in the provider box.</summary>
        public Provider Provider
        {
            get => _provider;
            set
            {
                _provider = value;
                OnPropertyChanged("Provider");
            }
        }

        #endregion

        #region Calendar

        public void ViewDayRange(DateTime date)
        {
            _eventAggregator.GetEvent<SchedulerViewDateEvent>().Publish(new SchedulerViewDateEventArgs("Navigation", date));
        }

        #endregion

        #region Searches

        /// <summary>
        /// Text shorter than ClinicHResourceSearchCharMin starts no lookup; the list opens when
        /// clinics are found.
        /// </summary>
        public void ResourceStringChanged(string searchText)
        {
            if (string.IsNullOrEmpty(searchText) || searchText.Length < Keys.ClinicHResourceSearchCharMin) return;

            Resources = _dataAccessService.SearchSdecHResources(searchText, null);
            View.SetResourceComboBoxOpen(Resources.Count > 0);
        }

        public void ProviderStringChanged(string searchText)
        {
            if (string.IsNullOrEmpty(searchText) || searchText.Length < Keys.ProviderSearchCharMin) return;

            Providers = _dataAccessService.GetProviders(searchText);
            View.SetProviderComboBoxOpen(Providers.Count > 0);
        }

        /// <summary>
        /// Near the end of the list, adds the providers found for the text that are not listed yet,
        /// and keeps the list where the user scrolled.
        /// </summary>
        public void ProvidersScrollChanged(string searchText, ScrollViewer scrollViewer)
        {
            var offset = scrollViewer.VerticalOffset;
            var more = _dataAccessService.GetProviders(searchText).Where(p => Providers.All(known => known.IEN != p.IEN)).ToList();
            if (more.Count == 0) return;

            Providers = Providers.Concat(more).ToList();
            scrollViewer.ScrollToVerticalOffset(offset);
        }

        /// <summary>
        /// The groups come from the loaded group list (Keys.Tables.ResourceGroupListData, the name
        /// in its first column); with none loaded, none is found.
        /// </summary>
        public void ResourceGroupStringChanged(string searchText)
        {
            if (string.IsNullOrEmpty(searchText)) return;

            var groups = Keys.Tables.ResourceGroupListData;
            ResourceGroups = groups == null
                ? new List<SchdResourceGroup>()
                : groups.Rows.Cast<DataRow>().Select(row => row[0].ToString())
                    .Where(name => name.StartsWith(searchText, StringComparison.OrdinalIgnoreCase))
                    .Select(name => new SchdResourceGroup { Name = name }).ToList();
            View.SetResourceGroupComboBoxOpen(ResourceGroups.Count > 0);
        }

        #endregion

        #region Commands

        public void ExecuteSchedulerDisplayProviderCommand(Provider provider)
        {
            _eventAggregator.GetEvent<SchedulerDisplayProviderEvent>().Publish(provider);
        }

        public void ExecuteSchedulerDisplayGroupCommand(SchdResourceGroup resourceGroup)
        {
            _eventAggregator.GetEvent<SchedulerDisplayGroupEvent>().Publish(resourceGroup);
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
