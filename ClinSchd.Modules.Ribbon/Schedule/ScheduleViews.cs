/*
 * Defines the contracts linking the schedule presentation model to its two views, the schedule
 * view and the patient queue view. The model exposes both views through read-only properties,
 * while each view holds a settable reference back to the concrete SchedulePresentationModel, so
 * model and views point at each other. Each view declares its own confirm and alert prompts and
 * its own key handler.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Telerik.Windows.Controls;
using System.Windows;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.DataAccess;
using ClinSchd.Modules.DataAccess.Views;
using BELBERIA.Presentation.PatientSelection.Views;
using ClinSchd.Infrastructure.Events;
using System.Windows.Controls;
using System.Windows.Input;


namespace ClinSchd.Modules.Ribbon.Schedule
{
    /// <summary>
    /// Both views are exposed with getters only, so callers cannot replace them through this
    /// interface.
    /// </summary>
    public interface ISchedulePresentationModel
    {
        IScheduleView View { get; }
        IPatientQueueView PatientQueueView { get; }
        bool IsManagerUser { get; set; }
        string Title { get; set; }
        void LoadUserPreferences();
    }

	public interface IPatientQueueView
	{
        void UnlockAppointmentRequest();
		/// <summary>
		/// Typed as the concrete model rather than ISchedulePresentationModel, so implementers can
		/// reach members beyond that interface.
		/// </summary>
		SchedulePresentationModel Model { get; set; }
        bool ConfirmUser(string message, string caption);
        void AlertUser(string message, string caption);
        RadGridView PatientQueueRadGridView { get; }
        RadDataPager AdmittedPatientsDataPager { get; }
        void UpdateWaitTimeValue(string value);
        void HotKeyHandler(Key k);
        bool IsRefreshOrClear { get; set; }
        void ScrollSelectedRowIntoView();
        void HandleVAOSRequestFound(VAR_RequestLookupEventPayload payload);
	}
	
	public interface IScheduleView
	{
        SchedulePresentationModel Model { get; set; }

        void FocusPatientSearch();
        void UpdatePatientSearchText(string patientName);
        void UpdateFutureAppointments(ObservableCollection<FuturePatientAppointment> futurePatientAppointments);
        void UpdatePatientFlags(Patient patient);
        void UpdateSpecialNeedsRibbon(List<string> preferences);

        bool ConfirmUser(string message, string caption);
        void AlertUser(string message, string caption, MessageBoxImage? icon = null);
        void UpdateFutureAppointmentsOnly(Patient patient);
        void OpenNewRequestForPatient(Patient patient);
        /// <summary>
        /// Callers that omit requestType pass the string APPT.
        /// </summary>
        void OpenNewRequestForPatient(Patient patient, DateTime desiredDateTime, string resourceIEN, string resourceName, string requestType = "APPT");
        void UpdateSpecialNeedsFutureAppointmentsAndDemoInfo(Patient patient);
        void RibbonBarHotKeysHandler(Key k);
        /// <summary>
        /// Every parameter after patient is optional, so a call with only a patient passes a null
        /// date, empty strings and false for each flag.
        /// </summary>
        void PatientChanged(Patient patient, DateTime? desiredDateTime = null, string resourceIEN = "", string resourceName = "", string requestType = "", bool loadingFromSchedule = false, bool isFollowUp = false, bool fromNewReqBtn = false);
        void ChangeViewMode(string viewMode);
        void ClearPatientContext();
        void ClearPatient();
        void Set508PatientInfo(Patient selectedPatient);
        void ShowPatientEligability(Patient selectedPatient);
		PatientPrompt PatientFlags { get; }
        void InjectVARButton(UserControl button);
        /// <summary>
        /// Callers that omit the optional arguments pass false and a null payload.
        /// </summary>
        void SelectPatient(Patient patient, bool isVARRequest = false, VAR_PatientLookupEventPayload payload = null);
	}

}
