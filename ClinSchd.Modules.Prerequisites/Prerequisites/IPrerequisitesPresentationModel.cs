/*
 * Assigning AppointmentRequest is expected to fill Prerequisites, and View gives access to alerts
 * for the user.
 */
using ClinSchd.Infrastructure.Models;
using System.Collections.Generic;



namespace ClinSchd.Modules.Prerequisites.Prerequisites
{
	public interface IPrerequisitesPresentationModel
	{
        AppointmentRequest AppointmentRequest { get; set; }
        List<string> Prerequisites { get; set; }
		IPrerequisitesView View { get; }
        void OnClose();
        ValidationMessage ValidationMessage { get; set; }
        void OnPropertyChanged(string propertyName);
    }
}
