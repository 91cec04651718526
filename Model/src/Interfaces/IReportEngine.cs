using Helpers;
using Model.Report;

namespace ReportEngineInterface;

/// <summary>
/// Plug-in contract of a report engine; the program creates it from AppConfig's ReportEngineAssembly and
/// ReportEngineTypeName.
/// </summary>
public interface IReportEngine
{
    IProgress<FeedbackUpdateStatusDataModel> FeedbackProvider { get; set; }
    Task ReportAsync(Calculation reportData, string outputFileOrFolder);
}
