using System;
using ClinSchd.Infrastructure.TraceLogLibrary.Classes;

namespace ClinSchd.Infrastructure
{
    /// <summary>
    /// The trace log as the rest of the program calls it: forwards to the trace-log library.
    /// </summary>
    public static class TraceLog
    {
        public static void LogException(string className, string methodName, Exception exception)
        {
            TraceLogBase.LogException(className, methodName, exception);
        }

        public static void LogInfo(string classText, string typeText, string messageText)
        {
            TraceLogBase.LogInfo(classText, typeText, messageText);
        }
    }
}
