/*
 * Holds one contact attempt made to a patient, with who entered it and when; PatientContact reads
 * its date, sequence number and type to decide whether contact rules are met.
 */
using System;
using System.Collections.Generic;

namespace ClinSchd.Infrastructure.Models
{
    public class ContactAttempt
    {
        public DateTime ContactAttemptDateTime { get; set; }
        public int SequenceNumber { get; set; }
        public ContactAttemptType ContactAttemptType { get; set; }
        public string EnteredByUserIen { get; set; }
        public string EnteredByUserName { get; set; }
        public DateTime EnteredDateTime { get; set; }
        public string Comments { get; set; }
        public string LeftMessage { get; set; }
        public List<string> ValidationErrors { get; set; }
        public bool ValidForCurrentRequest { get; internal set; }
    }
}
