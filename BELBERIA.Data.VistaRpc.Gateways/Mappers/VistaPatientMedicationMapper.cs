using System.Collections.Generic;
using System.Linq;
using BELBERIA.Domain.Entities.Medication;

namespace BELBERIA.Data.VistaRpc.Mappers
{
    public static class VistaPatientMedicationMapper
    {
        /// <summary>
        /// The "ORQQPS LIST" reply has one medication per line:
        /// "ID^IN OR OUTPATIENT^NAME^STOP DATE^ROUTE^SCHEDULE/INFUSION RATE^REFILLS REMAINING".
        /// Blank lines are skipped; missing pieces stay empty.
        /// </summary>
        public static IEnumerable<VistaMedication> MapVistaPatientMedicationRpc(string[][] values)
        {
            return (values.FirstOrDefault() ?? new string[0])
                .Where(line => !string.IsNullOrWhiteSpace(line))
                .Select(line => line.Split('^').Concat(Enumerable.Repeat(string.Empty, 7)).ToArray())
                .Select(pieces => new VistaMedication
                {
                    MedicationId = pieces[0],
                    InOrOutpatient = pieces[1],
                    Name = pieces[2],
                    StopDate = pieces[3],
                    Route = pieces[4],
                    ScheduleInfusionRate = pieces[5],
                    RefillsRemaining = pieces[6]
                })
                .ToList();
        }
    }
}
