using Model.ERP;
using Model.Report;
using Model.Setup;

namespace CalcEngineInterface;

/// <summary>
/// Plug-in contract of a calculation engine; the program creates it from AppConfig's CalcEngineAssembly and
/// CalcEngineTypeName.
/// </summary>
public interface ICalcEngine
{
    Calculation Calculate(SetupData setupData, ErpData erpData);
}
