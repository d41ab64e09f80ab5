/*
 * Carries the single identifier needed to look up a prerequisite; the constructor sets it, and the
 * Required attribute flags it when missing.
 */
using System.ComponentModel.DataAnnotations;

namespace BELBERIA.Domain.Entities.Prerequisite.Requests
{
    public class GetPrerequisiteRequestData
    {

        [Required]
        public string PrerequisiteIEN { get; set; }

        public GetPrerequisiteRequestData(string prerequisiteIEN)
        {
            PrerequisiteIEN = prerequisiteIEN;
        }
    }
}
