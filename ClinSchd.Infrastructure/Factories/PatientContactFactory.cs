/*
 * Builds a PatientContact from one "^"-delimited RPC reply, returning null when the reply has
 * neither 6 nor 8 pieces. The string is split, the piece count checked, then pieces 0 to 5 are
 * copied onto a new object in order, with piece 3 passed through ConvertFromFilemanDateTime and
 * piece 5 through IntParser.
 */
using ClinSchd.Infrastructure.Models;

namespace ClinSchd.Infrastructure.Factories
{
    public class PatientContactFactory
    {
        public static PatientContact CreatePatientContact(string sdecDisplayRpc)
        {
            var rpcPieces = getRpcPieces(sdecDisplayRpc);

            // Replies with 6 or 8 pieces are accepted; only the first 6 are used
            if (rpcPieces.Length != 6 && rpcPieces.Length != 8)
                return null;

            return createPatientContact(rpcPieces);
        }

        private static string[] getRpcPieces(string rpcString)
        {
            // Null or blank input gives zero pieces, which fails the count check so the caller
            // gets null.
            if (string.IsNullOrWhiteSpace(rpcString))
                return new string[0];

            return rpcString.Split('^');
        }

        private static PatientContact createPatientContact(string[] rpcPieces)
        {
            var patientContact = new PatientContact();

            return mapPatientContact(patientContact, rpcPieces);
        }

        private static PatientContact mapPatientContact(PatientContact patientContact, string[] rpcPieces)
        {
            patientContact.PatientContactFileIen = rpcPieces[0];
            patientContact.PatientIen = rpcPieces[1];
            patientContact.ClinicIen = rpcPieces[2];
            patientContact.CidPreferredDate = rpcPieces[3].ConvertFromFilemanDateTime();
            patientContact.RequestType = rpcPieces[4];
            // A non-numeric sequence becomes 0.
            patientContact.MainSequence = FactoryUtilities.IntParser(rpcPieces[5]);

            return patientContact;
        }
    }
}
