/*
 * Holds one process-wide progress sink and packs a message, log flag and log level into a status
 * report on it; while no sink is set, feedback is silently dropped.
 */
using Helpers;
using System;
using System.Diagnostics;

namespace ReportEngineDefault
{
    internal class General
    {
        public static IProgress<FeedbackUpdateStatusDataModel> FeedbackProvider { get; set; }

        public static void ProvideFeedback(string Message, bool WriteToLog = false, TraceEventType LogType = TraceEventType.Information)
        {
            FeedbackProvider?.Report(new FeedbackUpdateStatusDataModel 
            { 
                Message = Message, 
                WriteToLog = WriteToLog, 
                LogType = LogType 
            });
        }
    }
}
