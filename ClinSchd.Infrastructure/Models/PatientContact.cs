/*
 * Holds a patient's contact record and, whenever a new non-null attempt list is assigned, computes
 * two flags saying whether contact requirements are met. Both flags need attempts of at least two
 * distinct types counted from MainSequence on, and a second-earliest attempt more than 14 days
 * old; the mental health flag also needs at least four counted attempts, with later attempts on at
 * least two distinct days.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ClinSchd.Infrastructure.Models
{
    public class PatientContact
    {
        public string PatientIen { get; set; }
        public string ClinicIen { get; set; }
        public DateTime CidPreferredDate { get; set; }
        public string RequestType { get; set; }
        public int MainSequence { get; set; }
        public string PatientContactFileIen { get; set; }
        public bool IsNonMentalHealthContactsSatisfied { get; set; } = false;
        public bool IsMentalHealthContactsSatisfied { get; set; } = false;

        private List<ContactAttempt> contactAttempts;
        public List<ContactAttempt> ContactAttempts
        {
            get { return contactAttempts; }
            set
            {
                // Reassigning the same list, or changing it in place, does not rerun the checks;
                // flags are only ever set to true, so a true value survives later assignments.
                if (value == contactAttempts)
                    return;

                contactAttempts = value;

                if (value == null)
                    return;

                determineMentalHealthContactsSatisfiedStatus();
                determineNonMentalHealthContactsSatisfiedStatus();
            }
        }

        public List<string> ValidationErrors { get; set; }

        private void determineMentalHealthContactsSatisfiedStatus()
        {
            if (getContactAttemptModalityCount() >= 2 && 
                hasValidMentalHealthContactAttempts() &&
                hasContactAttemptTimeExpired())
                IsMentalHealthContactsSatisfied = true;
        }
        private void determineNonMentalHealthContactsSatisfiedStatus()
        {
            if (getContactAttemptModalityCount() >= 2 && 
                hasContactAttemptTimeExpired())
                IsNonMentalHealthContactsSatisfied = true;
        }
        private bool hasContactAttemptTimeExpired()
        {
            // Orders all attempts by time, ignoring MainSequence, and checks that the second one
            // lies more than 14 days before now.
            return ContactAttempts != null &&
                    ContactAttempts.Count >= 2 &&
                    ContactAttempts.OrderBy(contact => contact.ContactAttemptDateTime).ToArray()[1]
                    .ContactAttemptDateTime < DateTime.Now.AddDays(-14);
        }
        
        private int getContactAttemptModalityCount()
        {
            // Attempts below MainSequence are left out; three counted attempts of two types give
            // 2.
            return ContactAttempts == null ? 0
                                           : ContactAttempts.Where(c => c.SequenceNumber >= MainSequence)
                                                            .GroupBy(item => item.ContactAttemptType).Count();
        }
        private bool hasValidMentalHealthContactAttempts()
        {
            var filteredContactAttempts = getContactAttemptsWithValidSequenceNumbers();
            bool validContacts = false;
            // With counted attempts on days 1, 2, 5 and 9, the second is day 2, and days 5 and 9
            // lie after it, giving 2 distinct days, which passes.
            if(filteredContactAttempts.Count() >= 4)
            {
                var secondContactAttempt = filteredContactAttempts[1];
                var numberOfDifferentContactAttempts = (filteredContactAttempts.Where(ca => ca.ContactAttemptDateTime.Date > secondContactAttempt.ContactAttemptDateTime.Date)
                                                        .GroupBy(ca => ca.ContactAttemptDateTime.Date)).Count();
                validContacts = numberOfDifferentContactAttempts >= 2;
            }

            return validContacts;

        }
        private ContactAttempt[] getContactAttemptsWithValidSequenceNumbers()
        {
            return ContactAttempts?.Where(c => c.SequenceNumber >= MainSequence)
                                    .OrderBy(c => c.ContactAttemptDateTime)
                                    .ToArray() ?? new ContactAttempt[] { };
        }
    }
}
