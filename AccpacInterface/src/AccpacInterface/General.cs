using Helpers;
using System.Diagnostics;

namespace AccpacInterface
{
  /// <summary>
  /// Forwards status messages to the progress sink the host assigns. While FeedbackProvider is
  /// null, messages are dropped silently.
  /// </summary>
  internal class General
  {
    public static IProgress<FeedbackUpdateStatusDataModel> FeedbackProvider { get; set; }

    public static void ProvideFeedback(string Message, bool WriteToLog = false, TraceEventType LogType = TraceEventType.Information)
    {
      FeedbackProvider?.Report(new FeedbackUpdateStatusDataModel() { Message = Message, WriteToLog = WriteToLog, LogType = LogType });
    }
  }
}
