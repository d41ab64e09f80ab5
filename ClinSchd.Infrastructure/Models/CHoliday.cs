/*
 * Pairs a holiday date with its name as plain settable properties.
 */
using System;

namespace ClinSchd.Infrastructure.Models
{
    public class CHoliday
    {
        public DateTime Date { get; set; }
        public string Name { get; set; }
        public CHoliday()
        {

        }
    }
}
