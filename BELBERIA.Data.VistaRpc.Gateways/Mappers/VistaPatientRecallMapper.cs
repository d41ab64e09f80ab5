using System.Linq;
using BELBERIA.Domain.Entities.Patient;

namespace BELBERIA.Data.VistaRpc.Mappers
{
    public static class VistaPatientRecallMapper
    {
        /// <summary>
        /// The "ORWPT TOP" reply is one line, "DFN^NAME", of the patient last selected; an empty
        /// reply gives empty keys.
        /// </summary>
        public static VistaPatientKeys MapVistaPatientRecallRpc(string[][] values)
        {
            var pieces = (values.FirstOrDefault()?.FirstOrDefault() ?? string.Empty).Split('^');
            return new VistaPatientKeys
            {
                Ien = pieces[0],
                Name = pieces.Length > 1 ? pieces[1] : string.Empty
            };
        }
    }
}
