using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Regions;
using ClinSchd.Modules.Ribbon.Schedule;

namespace ClinSchd.Modules.Ribbon.Controllers
{
    /// <summary>
    /// Summary description for RibbonController.
    /// </summary>
    public class RibbonController : IRibbonController
    {
        private readonly IRegionManager _regionManager;
        private readonly ISchedulePresentationModel _schedulePresentationModel;
        private readonly IEventAggregator _eventAggregator;

        public RibbonController(IRegionManager regionManager, ISchedulePresentationModel schedulePresentationModel, IEventAggregator eventAggregator)
        {
            _regionManager = regionManager;
            _schedulePresentationModel = schedulePresentationModel;
            _eventAggregator = eventAggregator;
        }

        /// <summary>
        /// Places the toolbar view and the patient queue view into their named shell regions; both
        /// region names must already be registered, or the indexer lookup fails. Then reads the
        /// user's saved column settings of the request grid.
        /// </summary>
        public void Run()
        {
            _regionManager.Regions["MainToolBarRegion"].Add(_schedulePresentationModel.View);
            _regionManager.Regions["RequestQueueRegion"].Add(_schedulePresentationModel.PatientQueueView);
            _schedulePresentationModel.LoadUserPreferences();
        }
    }
}
