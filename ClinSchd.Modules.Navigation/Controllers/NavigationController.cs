using System;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Events;
using ClinSchd.Modules.Navigation.Group;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Composite.Regions;
using Unity;

namespace ClinSchd.Modules.Navigation.Controllers
{
    /// <summary>
    /// Puts the navigator into the shell's NavigatorRegion and applies the other modules' requests
    /// to clear its clinic and to move its calendar.
    /// </summary>
    public class NavigationController : INavigationController
    {
        private readonly IUnityContainer _container;
        private readonly IRegionManager _regionManager;
        private readonly IEventAggregator _eventAggregator;
        private IGroupPresentationModel _groupModel;

        public NavigationController(IUnityContainer container, IRegionManager regionManager, IEventAggregator eventAggregator)
        {
            _container = container;
            _regionManager = regionManager;
            _eventAggregator = eventAggregator;
        }

        public void Run()
        {
            _groupModel = _container.Resolve<IGroupPresentationModel>();
            _groupModel.Controller = this;
            _regionManager.Regions[RegionNames.NavigatorRegion].Add(_groupModel.View);

            _eventAggregator.GetEvent<UnselectClinicEvent>().Subscribe(UnselectClinic, ThreadOption.UIThread, true);
            _eventAggregator.GetEvent<ResetCalendarEvent>().Subscribe(ResetCalendar, ThreadOption.UIThread, true);
        }

        public void UnselectClinic(string command)
        {
            _groupModel.View.UnselectClinic(command);
        }

        /// <summary>
        /// Moves the calendar without reloading the schedule: its selection handler is detached
        /// while the date is set.
        /// </summary>
        public void ResetCalendar(DateTime date)
        {
            _groupModel.View.Use_Calendar_SelectionChanged(false);
            _groupModel.View.Model.SelectedDate = date;
            _groupModel.View.Use_Calendar_SelectionChanged(true);
        }
    }
}
