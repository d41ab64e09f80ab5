/*
 * Listens for a launch event carrying an appointment request and shows that request's
 * prerequisites in a modeless window. Run subscribes once. Each event then resolves a fresh
 * presentation model, whose AppointmentRequest setter loads the list. The handler then shows an
 * error alert, opens a new window, or closes open windows. The static
 * Keys.PrerequisiteWindowRequestIen marker, shared with the window's Closing handler, stops a
 * second window opening for the request already on screen.
 */
using System.Linq;
using ClinSchd.Infrastructure.Events;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.Prerequisites.Prerequisites;
using ClinSchd.Modules.Prerequisites.Services;
using Microsoft.Practices.Composite.Events;
using Unity;
using ClinSchd.Infrastructure;

using System.Windows;
using Microsoft.Practices.Composite.Presentation.Events;



namespace ClinSchd.Modules.Prerequisites.Controllers
{
	public class PrerequisitesController : IPrerequisitesController
	{
		private readonly IPrerequisitesService _PrerequisitesService;
        private readonly IEventAggregator _eventAggregator;
        private readonly IUnityContainer _container;


        public PrerequisitesController(
            IUnityContainer container,IPrerequisitesService PrerequisitesService, IEventAggregator eventAggregator)
		{
			_PrerequisitesService = PrerequisitesService;
            _eventAggregator = eventAggregator;
            _container = container;
        }

		public void Run()
		{
            // The handler runs on the UI thread because it creates a Window, and the final true
            // keeps a strong reference to this subscriber.
            _eventAggregator
                .GetEvent<LaunchPrerequisitesDialogEvent>()
                .Subscribe(LaunchPrerequisitesDialog, ThreadOption.UIThread, true);
        }
        public void LaunchPrerequisitesDialog( AppointmentRequest appointmentRequest)
        {
            // Each resolve builds a new model and, through its constructor, a container-made view;
            // Prerequisites is only filled after the AppointmentRequest assignment below.
            var model = _container.Resolve<IPrerequisitesPresentationModel>();
            model.AppointmentRequest = appointmentRequest;
            
            
            
            if (model.Prerequisites != null && model.Prerequisites.Count > 0)
            {
                // A first entry of "-1" means retrieval failed; the alert goes through model.View,
                // not the window created below.
                if (model.Prerequisites.First() == "-1")
                {
                    model.View.AlertUser("There was an error retrieving the prerequisites for this Appointment Request.  Please contact you system administrator.", "Error");
                }
                else if (Keys.PrerequisiteWindowRequestIen != appointmentRequest.ApptRequestIen)
                {
                    //same, so just return...do nothing
                    //different, so close the window
                    Keys.closePrerequisitesWindows();
                    // Set before Show so a repeat event for the same request opens nothing; the
                    // window's Closing handler clears it.
                    Keys.PrerequisiteWindowRequestIen = appointmentRequest.ApptRequestIen;
                    // Binding the model as DataContext lets this window's XAML read Prerequisites.
                    var view = new PrerequisitesView();
                    view.DataContext = model;
                    view.HorizontalAlignment = HorizontalAlignment.Left;
                    view.Show();
                }               
            }
            else
                Keys.closePrerequisitesWindows();
        }
    }
}
