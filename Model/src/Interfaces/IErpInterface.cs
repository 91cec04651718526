using Helpers;
using Model.ERP;
using Model.Report;
using Model.Setup;
using Model.Smart;

namespace ErpInterface;

/// <summary>
/// Plug-in contract of the accounting system interface; the program creates it from AppConfig's ErpEngineAssembly
/// and ErpEngineTypeName, and hands it the login (ConnectionJson) and the period (SelectionJson) as JSON.
/// </summary>
public interface IErpInterface
{
    IProgress<FeedbackUpdateStatusDataModel> FeedbackProvider { get; set; }
    string ConnectionJson { get; set; }
    string SelectionJson { get; set; }

    Task<List<Customer>> GetCustomersAsync();
    Task<List<SalesPerson>> GetSalesPersonsAsync();
    Task<List<SmartFieldLocation>> GetSmartFieldsAsync();
    Task<ErpData> GetDataAsync(SetupData setup);
    Task CreatePaymentsAsync(Calculation calculation, Options options, List<SalesPerson> salesPersons, DateTime paymentDate);
}
