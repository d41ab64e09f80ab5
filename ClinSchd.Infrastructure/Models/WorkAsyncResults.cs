/*
 * Carries a task's outcome: success flag, any caught exception, result objects, and messages,
 * which default to null.
 */
using System;
using System.Collections.Generic;

namespace ClinSchd.Infrastructure.Models
{
    public class WorkAsyncResults
    {
        public bool Success { get; set; } = false;
        public Exception Error { get; set; } = null;
        public List<object> List = new List<object>();
        public List<string> Messages { get; set; } = null;
    }

}
