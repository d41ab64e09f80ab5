using System;
using System.Collections.Generic;
using Microsoft.Practices.Composite.Presentation.Commands;
using TELDANO_VAR_Service;
using ClinSchd.Infrastructure.Models;
using ClinSchd.Modules.VAR.Rest.Models;
using AppointmentRequest = ClinSchd.Infrastructure.Models.AppointmentRequest;

namespace ClinSchd.Modules.VAR.VAR
{
    /// <summary>
    /// Bindable wrapper around one request. The UPPER_CASE members mirror service fields, and the
    /// *Formatted and *Sortable members are strings derived for display and sorting.
    /// </summary>
    public interface IAppointmentRequestItemPresentationModel
    {
        DelegateCommand<string> CloseCommand { get; }
        APPOINTMENT_REQUEST Request { get; set; }
        string APPOINTMENT_REQUEST_ID { get; }
        string APPOINTMENT_TYPE { get; }
        IList<string> BEST_TIME { get; }
        string BestTimesFormatted { get; }
        DateTime CREATED_DATE { get; }
        string CREATED_DATEFormatted { get; }
        string CREATED_DATEShortStringSortable { get; }
        DateTime DOB { get; }
        string DOBFormatted { get; }
        string DOBShortStringSortable { get; }
        string FACILITY_CODE { get; }
        string FACILITY_NAME { get; }
        string FIRST_NAME { get; }
        string LAST_NAME { get; }
        string LastMessage { get; }
        string LockedByUser { get; }
        string MessageToVeteran { get; set; }
        bool HasVeteranNewMessage { get; }
        APPOINTMENT_REQUEST_LIST_ITEM Model { get; }
        string Option_1_DateTime { get; }
        string Option_1_DateTimeSortable { get; }
        string Option_2_DateTime { get; }
        string Option_2_DateTimeSortable { get; }
        string Option_3_DateTime { get; }
        string Option_3_DateTimeSortable { get; }
        string OPTION_DATE_1 { get; }
        string OPTION_DATE_2 { get; }
        string OPTION_DATE_3 { get; }
        string OPTION_TIME_1 { get; }
        string OPTION_TIME_2 { get; }
        string OPTION_TIME_3 { get; }
        string OTHER_PURPOSE_OF_VISIT { get; }
        string PATIENT_ID { get; }
        string PatientName { get; }
        string PHONE_NUMBER { get; }
        string PROVIDER_ID { get; }
        string PROVIDER_NAME { get; }
        string ProviderFormatted { get; }
        string PURPOSE_OF_VISIT { get; }
        string PurposeOfVisitFormatted { get; }
        bool REQUESTED_PHONE_CALL { get; }
        string SSN { get; }
        string Title { get; }
        IVARDetailView View { get; set; }
        string VISIT_TYPE { get; }
        /// <summary>
        /// Nullable so that an unknown wait time can be told apart from a wait of zero.
        /// </summary>
        int? WaitTime { get; }
        string WaitTimeFormatted { get; }
        /// <summary>
        /// Typed as object, so the owning model has to be cast back by whoever uses it.
        /// </summary>
        object Parent { get; set; }

        void OnClose();
        ValidationMessage ValidationMessage { get; set; }
        /// <summary>
        /// Passing false detaches the handlers, so a model that is hidden or cloned does not keep
        /// reacting to events.
        /// </summary>
        void EnableEventHandlers(bool enable);

        /// <summary>
        /// Gets the appointment data.
        /// </summary>
        /// <value>
        /// The appointment data.
        /// </value>
        AppointmentData AppointmentData { get; }


        /// <summary>
        /// Gets a value indicating whether this instance is locked.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is locked; otherwise, <c>false</c>.
        /// </value>
        bool IsLocked { get; set; }




        /// <summary>
        /// Gets a value indicating whether this instance has provider new message.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has provider new message; otherwise, <c>false</c>.
        /// </value>
        bool HasProviderNewMessage { get; }


        /// <summary>
        /// Gets a value indicating whether this instance has provider read message.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has provider read message; otherwise, <c>false</c>.
        /// </value>
        bool HasProviderReadMessage { get; }


        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>
        /// The status.
        /// </value>
        string Status { get; set; }



        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns></returns>
        IAppointmentRequestItemPresentationModel Clone();




        /// <summary>
        /// Heartbeats the initialize.
        /// </summary>
        void HeartBeat_Initialize();


        /// <summary>
        /// Heartbeats the dispose.
        /// </summary>
        void HeartBeat_Dispose();


        /// <summary>
        /// Gets or sets the veteran request.
        /// </summary>
        /// <value>
        /// The veteran request.
        /// </value>
        AppointmentRequest Veteran_Request { get; set; }

    }
}
