/*
 * Declares the model that the demographics editor binds to. It loads a patient by identifier,
 * offers lists and selections for marital status, ethnicity, religion, race and country, saves the
 * data, and publishes demographic and patient-updated events. The view in this program relies on
 * SavePatientData, PublishDemographicEvent and PublishPatientUpdatedEvent to finish a session.
 */
using System.Collections.Generic;
using Microsoft.Practices.Composite.Events;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Infrastructure;
using ClinSchd.Infrastructure.Events;
using System.Security;
using BELBERIA.Presentation.Infrastructure.Views;
using ClinSchd.Modules.PatientSelection.PatientSelection.ChildModules.PatientDemographics;
using BELBERIA.Domain.Entities.ClinicAppointment.Requests;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Infrastructure;
using BELBERIA.Presentation.Infrastructure.Resources;

namespace ClinSchd.Modules.PatientSelection.PatientSelection
{
    public interface IPatientInformationPresentationModel
    {
        void SetPatient(string patientIEN);
        /// <summary>
        /// The editor view passes "OK" or "CANCEL" here, and only when IsFromCheckinWindow is true.
        /// </summary>
        void PublishDemographicEvent(string action);
        void PublishPatientUpdatedEvent();
        Patient SelectedPatient { get; }
        IPatientInformation View { get; }
        string Command { get; set; }
        void OnClose();
        /// <summary>
        /// When true, every close path of the editor view publishes one demographic event.
        /// </summary>
        bool IsFromCheckinWindow { get; set; }
        MaritalStatus SelectedMaritalStatus { get; set; }
        IList<MaritalStatus> MaritalStatusList { get; }
        string Gender { get; }
        bool IsBadAddress { get; set; }
        bool BadAddressEnabled { get; }
        string PriorityGrouping { get; }

        IList<Ethnicity> EthnicityList { get; }
        Ethnicity SelectedEthnicity { get; set; }

        IList<Religion> ReligionList { get; }
        Religion SelectedReligion { get; set; }

        Race SelectedRace { get; set; }
        IList<Country> CountryList { get; }

        bool DialogResult { get; }
        /// <summary>
        /// Returns whether saving succeeded; the view closes only on true and otherwise stays open.
        /// </summary>
        bool SavePatientData();
        /// <summary>
        /// Both methods take a zip code as text, one for the primary contact and one for the
        /// temporary contact.
        /// </summary>
        void UpdatePrimaryContactLinkedInfo(string zipcode);
        void UpdateTemporaryContactLinkedInfo(string zipcode);
        void InitializeStateValues();
    }
}
