/*
 * Data shapes passed to and from the TELDANO service and bound by the VAR windows: request list
 * items, full requests, messages, detail codes and the return envelope of each operation. The
 * request types form one chain, from list item to full request to the booked and not-booked forms,
 * so a single object can move from the list into processing and on to either outcome call. The
 * members are auto-properties with no logic.
 */
using System;
using System.Collections.Generic;

namespace TELDANO_VAR_Service
{
    /// <summary>
    /// One veteran appointment request as the request list shows it. The request service's
    /// requests are mapped into this form by VARWebServiceAPIService.
    /// </summary>
    public class APPOINTMENT_REQUEST_LIST_ITEM
    {
        public string APPOINTMENT_REQUEST_ID { get; set; }
        public string APPOINTMENT_TYPE { get; set; }
        /// <summary>
        /// Starts as an empty list, so readers can join it without a null check unless a caller
        /// assigns null.
        /// </summary>
        public List<string> BEST_TIME { get; set; } = new List<string>();
        /// <summary>
        /// Not nullable: an absent date stays DateTime.MinValue, which the item presentation model
        /// shows as empty and treats as an unknown wait time.
        /// </summary>
        public DateTime CREATED_DATE { get; set; }
        public DateTime DOB { get; set; }
        public string FACILITY_CODE { get; set; }
        public string FACILITY_NAME { get; set; }
        public string FIRST_NAME { get; set; }
        public string LAST_NAME { get; set; }
        /// <summary>
        /// Dates are kept as text; the item presentation model parses them for sorting and pairs
        /// each with the time field of the same number, read as AM or PM.
        /// </summary>
        public string OPTION_DATE_1 { get; set; }
        public string OPTION_DATE_2 { get; set; }
        public string OPTION_DATE_3 { get; set; }
        public string OPTION_TIME_1 { get; set; }
        public string OPTION_TIME_2 { get; set; }
        public string OPTION_TIME_3 { get; set; }
        public string OTHER_PURPOSE_OF_VISIT { get; set; }
        public string PATIENT_ID { get; set; }
        public string PHONE_NUMBER { get; set; }
        public string PROVIDER_ID { get; set; }
        public string PROVIDER_NAME { get; set; }
        public string PURPOSE_OF_VISIT { get; set; }
        public bool REQUESTED_PHONE_CALL { get; set; }
        public string SSN { get; set; }
        public string STATUS { get; set; }
        public string VISIT_TYPE { get; set; }
        /// <summary>
        /// Shown by the item presentation model as LockedByUser.
        /// </summary>
        public string BEING_PROCESSED_BY { get; set; }
        public bool HAS_VETERAN_NEW_MESSAGE { get; set; }
        public bool HAS_PROVIDER_NEW_MESSAGE { get; set; }
        public bool HAS_PROVIDER_READ_MESSAGE { get; set; }
    }

    /// <summary>
    /// A request being processed: the list item's values plus the booking the process dialog
    /// records (appointment, provider, detail code and the message to the veteran).
    /// </summary>
    public class APPOINTMENT_REQUEST : APPOINTMENT_REQUEST_LIST_ITEM
    {
        /// <summary>
        /// Nullable, so it can be left without a value, unlike the inherited dates.
        /// </summary>
        public DateTime? BOOKED_APPT_DATETIME { get; set; }
        public string APPOINTMENT_DATE { get; set; }
        public string APPOINTMENT_TIME { get; set; }
        public string NewMessage { get; set; }
        public DETAIL_CODE DetailCode { get; set; }
    }

    public class APPOINTMENT_REQUEST_MESSAGE
    {
        public string APPOINTMENT_REQUEST_ID { get; set; }
        public string MESSAGE_TEXT { get; set; }
        public string MESSAGE_DATE_TIME { get; set; }
        public string SENDER_ID { get; set; }
        public string MESSAGE_TYPE { get; set; }
    }

    public class DETAIL_CODE
    {
        public string DETAIL_CODE_ID { get; set; }
        public string DESCRIPTION { get; set; }
    }

    public class DETAIL_CODE_LIST_RETURN
    {
        public DETAIL_CODE[] DETAIL_CODES { get; set; }
    }

    public class STANDARD_RETURN
    {
        public bool SUCCESS { get; set; }
        public string MESSAGE { get; set; }
    }

    /// <summary>
    /// Adds nothing to APPOINTMENT_REQUEST; the separate type selects the BookAppointment operation
    /// on the client, as NOT_BOOKED_APPOINTMENT selects NotBookedAppointment.
    /// </summary>
    public class BOOKED_APPOINTMENT : APPOINTMENT_REQUEST { }

    public class NOT_BOOKED_APPOINTMENT : APPOINTMENT_REQUEST { }

    /// <summary>
    /// Carries only the request id that GetAppointmentRequest looks up.
    /// </summary>
    public class APPT_REQ_INPROCESS
    {
        public string APPOINTMENT_REQUEST_ID { get; set; }
    }

    public class APPOINTMENT_REQUEST_RETURN
    {
        public APPOINTMENT_REQUEST APPOINTMENT_REQUEST { get; set; }
    }

    public class APPOINTMENT_REQUEST_COUNT_RETURN
    {
        public int COUNT { get; set; }
    }

    public class APPOINTMENT_REQUEST_LIST_RETURN
    {
        public APPOINTMENT_REQUEST_LIST_ITEM[] APPOINTMENT_REQUESTS { get; set; }
    }
}
