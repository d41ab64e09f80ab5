using System.Collections.Generic;
using ClinSchd.Infrastructure.Models;

namespace ClinSchd.Infrastructure.Factories
{
    public class ContactAttemptFactory
    {
        /// <summary>
        /// Never returns null: an empty or whitespace reply gives an empty list, and malformed
        /// records are dropped rather than failing the whole list.
        /// </summary>
        public static List<ContactAttempt> CreateContactAttempts(PatientContact patientContact, string sdecMultiDisplayRpc)
        {
            // sdecMultiDisplayRpc holds the recorded contact attempts; multiple records are separated by ";".
            //
            //     Each record has nine "^"-separated pieces:
            //
            //     1st piece is the record ID
            //     2nd piece is the one-letter code for contact attempt type (C, T, L, E, S)
            //     3rd piece is a text comment pertaining to the attempt
            //     4th piece is not used
            //     5th piece is the sequence number of the contact attempt
            //     6th piece is the IEN of the user who created the contact attempt
            //     7th piece is the filemanDateTime of the entered date
            //     8th piece is the name of the user
            //     9th piece is the filemanDateTime of the contact attempt date
            //
            var rpcRecords = getRpcRecords(sdecMultiDisplayRpc);

            if (rpcRecords.Length == 0)
                return new List<ContactAttempt>();

            return createContactAttemptsList(patientContact, rpcRecords);
        }

        private static string[] getRpcRecords(string rpcString)
        {
            if (string.IsNullOrWhiteSpace(rpcString))
                return new string[0];

            return rpcString.Split(';');
        }

        private static List<ContactAttempt> createContactAttemptsList(PatientContact patientContact, string[] rpcRecords)
        {
            var list = new List<ContactAttempt>();

            foreach (var record in rpcRecords)
                list.Add(createContactAttempt(patientContact, record));

            // remove possible nulls in list, resulting from malformed data
            list.RemoveAll(item => item == null);

            return list;
        }

        private static ContactAttempt createContactAttempt(PatientContact patientContact, string record)
        {
            var rpcPieces = getRpcStringPieces(record);

            // A record whose piece count is anything other than nine is treated as malformed and
            // skipped, so added or missing pieces silently lose the record.
            if (rpcPieces.Length != 9)
                return null;

            return mapContactAttempt(patientContact, rpcPieces);
        }

        private static string[] getRpcStringPieces(string rpcRecord)
        {
            if (string.IsNullOrWhiteSpace(rpcRecord))
                return new string[0];

            return rpcRecord.Split('^');
        }

        private static ContactAttempt mapContactAttempt(PatientContact patientContact, string[] rpcPieces)
        {
            var contactAttempt = new ContactAttempt();

            // Unknown type codes map to NA instead of throwing, so a new server code still
            // produces an attempt.
            switch (rpcPieces[1])
            {
                case "C":
                    contactAttempt.ContactAttemptType = ContactAttemptType.Call;
                    break;

                case "L":
                    contactAttempt.ContactAttemptType = ContactAttemptType.Letter;
                    break;

                case "T":
                    contactAttempt.ContactAttemptType = ContactAttemptType.Text;
                    break;

                case "S":
                    contactAttempt.ContactAttemptType = ContactAttemptType.SecureMessaging;
                    break;

                case "E":
                    contactAttempt.ContactAttemptType = ContactAttemptType.Email;
                    break;

                default:
                    contactAttempt.ContactAttemptType = ContactAttemptType.NA;
                    break;
            }

            contactAttempt.Comments = rpcPieces[2];
            // Piece 4 is the fifth piece; a non-numeric sequence becomes 0, which then counts as
            // valid only when MainSequence is 0 or less.
            contactAttempt.SequenceNumber = FactoryUtilities.IntParser(rpcPieces[4]);
            contactAttempt.EnteredByUserIen = rpcPieces[5];
            contactAttempt.EnteredDateTime = rpcPieces[6].ConvertFromFilemanDateTime();
            contactAttempt.EnteredByUserName = rpcPieces[7];
            contactAttempt.ContactAttemptDateTime = rpcPieces[8].ConvertFromFilemanDateTime();
            // Attempts recorded at or after the contact's main sequence belong to the current
            // request; for example, MainSequence 3 marks sequences 3 and 4 valid and 2 not.
            contactAttempt.ValidForCurrentRequest = contactAttempt.SequenceNumber >= patientContact.MainSequence;

            return contactAttempt;
        }
    }
}
