/*
 * Collects the fields needed to create a walk-in appointment, all as strings, so no date, length
 * or flag parsing happens here. The parameterless constructor lets a model binder or serializer
 * fill it one property at a time.
 */
using System.ComponentModel.DataAnnotations;

namespace BELBERIA.Domain.Entities.Appointment.Requests
{
    public class CreateWalkInRequestData
    {
        public CreateWalkInRequestData() { }

        [Required]
        public string StartDate { get; set; }
        [Required]
        public string EndDate { get; set; }
        [Required]
        public string PatientDfn { get; set; }
        [Required]
        public string Pid { get; set; }
        [Required]
        public string InstitutionName { get; set; }
        [Required]
        public string ClinicIen { get; set; }
        /// <summary>
        /// AllowEmptyStrings lets the scheduling note be empty but still fails on null, while the
        /// other Required strings fail on null, empty or whitespace.
        /// </summary>
        [Required(AllowEmptyStrings = true)]
        public string AppointmentSchedulingNote { get; set; }
        [Required]
        public string AppointmentType { get; set; }
        [Required]
        public string PatientStatus { get; set; }
        [Required]
        public string AppointmentLength { get; set; }
        /// <summary>
        /// ServiceConnectedFlag, ServiceConnectedPercentage, Overbook and PriorityGroup carry no
        /// Required, so they may stay null.
        /// </summary>
        public string ServiceConnectedFlag { get; set; }
        public string ServiceConnectedPercentage { get; set; }
        [Required]
        public string PatientEligibility { get; set; }
        public string Overbook { get; set; }
        public string PriorityGroup { get; set; }
    }
}
