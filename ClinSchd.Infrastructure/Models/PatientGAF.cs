/*
 * Holds a GAF entry as five strings that can be read or written together as one '|'-separated
 * string through All.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ClinSchd.Infrastructure.Models
{
    public class PatientGAF
    {
        /// <summary>
        /// Starts every field empty so the source constructor leaves unparsed fields empty rather
        /// than null.
        /// </summary>
        public PatientGAF()
        {
            Text = string.Empty;
            Score = string.Empty;
            Date = string.Empty;
            DiagnosisByIEN = string.Empty;
            DiagnosisByName = string.Empty;
        }

        public PatientGAF(string source) : this()
        {
            All = source;
        }

        public string All
        {
            get
            {
                List<string> tempList = new List<string>
                {
                    this.Text,
                    this.Score,
                    this.Date,
                    this.DiagnosisByIEN,
                    this.DiagnosisByName
                };

                string temp = string.Join("|", tempList.ToArray());

                // Four separators alone mean all five fields are empty, which reads back as an
                // empty string.
                if (temp == "||||")
                    return string.Empty;

                return temp;
            }
            set
            {
                string[] temp = value.Split('|');

                // Three or four parts set only Text, Score and Date; exactly five also set the
                // diagnosis fields, so 'x|55|d' keeps earlier diagnosis values, and fewer than
                // three parts change nothing.
                if (temp.Length > 2)
                {
                    Text = temp[0];
                    Score = temp[1];
                    Date = temp[2];
                }

                if (temp.Length == 5)
                {
                    DiagnosisByIEN = temp[3];
                    DiagnosisByName = temp[4];
                }
            }
        }
        public string Text { get; set; }
        public string Score { get; set; }
        public string Date { get; set; }

        // only assigned when Date exists
        public string DiagnosisByIEN { get; set; }
        public string DiagnosisByName { get; set; }
    }
}
